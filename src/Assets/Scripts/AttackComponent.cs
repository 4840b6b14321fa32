/*
 * Holds one attack's placement and its splat. Activate turns the given offset and direction about
 * the vertical axis and scales the offset. CreateSplat then draws a splat from the pool and has
 * the search area place it. The splat stays with the component until OnCancel fades it or GetSplat
 * hands it on. The copying constructor carries over the caster, pool, search area, offset factor,
 * follow flag and angle, and leaves the offset, direction and splat for Activate and CreateSplat
 * to set.
 */
using UnityEngine;

// A component that shows an attack's splat and searches an area for targets.
// A component made from a previous one shares its caster, search area and placement, and takes over its splat.
public class AttackComponent : ActionComponent
{
    protected AttackComponent previousComponent;
    protected ActionUnit caster;
    protected Splat splat;
    protected ISearchArea search;
    protected Vector3 offset;
    protected Vector3 direction;
    protected float offsetFactor;
    protected bool follow;

    private ObjectPool<Splat> splatPool;
    private float rotationAngle;

    public AttackComponent(AttackComponent previousComponent)
    {
        this.previousComponent = previousComponent;
        this.caster = previousComponent.caster;
        this.splatPool = previousComponent.splatPool;
        this.search = previousComponent.search;
        this.offsetFactor = previousComponent.offsetFactor;
        this.follow = previousComponent.follow;
        this.rotationAngle = previousComponent.rotationAngle;
    }

    public AttackComponent(ActionUnit caster, ObjectPool<Splat> splatPool, ISearchArea searchArea, float offsetFactor, bool follow, float rotationAngle)
    {
        this.caster = caster;
        this.splatPool = splatPool;
        this.search = searchArea;
        this.offsetFactor = offsetFactor;
        this.follow = follow;
        this.rotationAngle = rotationAngle;
    }

    public override void Activate(Vector3 offset, Vector3 direction)
    {
        base.Activate(offset, direction);

        // With rotationAngle 90, offset (0,0,1) and offsetFactor 2, the offset becomes (2,0,0);
        // direction is turned but not scaled.
        Quaternion rotation = Quaternion.Euler(0f, this.rotationAngle, 0f);
        this.offset = rotation * offset * this.offsetFactor;
        this.direction = rotation * direction;
    }

    public override void OnCancel()
    {
        base.OnCancel();

        if (this.splat != null)
        {
            this.splat.StartFade();
            this.splat = null;
        }
    }

    public bool HasSplat()
    {
        return this.splat != null;
    }

    // Hands the splat on: the caller owns it from now on.
    public Splat GetSplat()
    {
        Splat handedSplat = this.splat;
        this.splat = null;
        return handedSplat;
    }

    public void CreateSplat()
    {
        this.splat = this.splatPool.Give();
        // With follow set, the caster's transform is passed on so the splat can track it;
        // otherwise null goes in its place.
        this.search.PlaceSplat(this.splat, this.caster.transform.position, this.offset, this.direction, this.follow ? this.caster.transform : null);
    }
}

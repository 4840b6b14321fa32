/*
 * A pooled projectile that flies in a straight line, can blend in from a separate start pose, and
 * is recycled once it has travelled its set distance. Callers configure it with SetProperties and
 * then call Launch. Update moves it each frame. Its own trigger and any MissileChildCollider
 * triggers feed OnTriggerInternal, which records each unit and each wall once per launch. Every
 * lifecycle event (launch, update, unit impact, wall impact, parry, recycle) is relayed to the
 * MissileComponent array in order, and the current caster and direction are exposed through the
 * parry and action-effect interfaces.
 */
using System.Collections.Generic;
using UnityEngine;

public class Missile : PooledObject, IParryable, IGet2DPosition, IActionEffectSource
{
    public float speed;

    private float distance;
    private float currentDistanceTraveled;
    private bool stopOnUnits;
    private bool stopOnWalls;

    /// <summary>
    /// Units already struck this launch. Launch seeds the caster into it so the missile cannot hit
    /// the one who fired it.
    /// </summary>
    private HashSet<Unit> hits = new HashSet<Unit>();
    /// <summary>
    /// Wall objects already struck, so each wall triggers OnWallImpact at most once per launch.
    /// </summary>
    private HashSet<GameObject> wallHits = new HashSet<GameObject>();
    private MissileComponent[] components;

    //Launch Tracking
    public Vector3 direction;
    public ActionUnit caster;
    private LaunchMissileComponent launcher;

    //Lerping
    [SerializeField] private float lerpTime = 1;
    private Vector3 lerpStart;
    private Vector3 lerpTarget;

    private Quaternion lerpRotStart;
    private Quaternion lerpRotTarget;

    private float currentLerpTime;
    private bool lerping = true;

    [SerializeField] private Transform visualRoot;
    [SerializeField] private SphereCollider C;
    [SerializeField] private MissileChildCollider unitChild;
    [SerializeField] private MissileChildCollider wallChild;

    /// <summary>
    /// Must run before Launch, because Launch seeds hits with the caster and OnLaunch reads
    /// components.
    /// </summary>
    public void SetProperties(ActionUnit caster, LaunchMissileComponent launcher, MissileComponent[] components, float speed, float distance, bool stopOnUnits = true, bool stopOnWalls = true)
    {
        this.launcher = launcher;
        this.caster = caster;
        this.components = components;
        this.speed = speed;
        this.distance = distance;
        this.stopOnUnits = stopOnUnits;
        this.stopOnWalls = stopOnWalls;
    }

    private void Update()
    {
        if (lerping == true)
        {
            // Both lerp endpoints move forward each frame, so the blend ends on the moving missile
            // rather than on a fixed point. lerpStart's step is direction rotated by lerpRotTarget
            // and then by the inverse of the current rotation.
            lerpStart += Quaternion.Inverse(transform.rotation) * (lerpRotTarget * direction) * speed * Time.deltaTime;
            lerpTarget += direction * speed * Time.deltaTime;

            // The clamp lets the equality test below reach lerpTime exactly. With lerpTime 1,
            // after 0.25 s the missile sits a quarter of the way from lerpStart to lerpTarget.
            currentLerpTime = Mathf.Min(lerpTime, currentLerpTime + Time.deltaTime);
            transform.position = lerpStart + (lerpTarget - lerpStart) * currentLerpTime / lerpTime;
            transform.rotation = Quaternion.Lerp(lerpRotStart, lerpRotTarget, currentLerpTime / lerpTime);

            if (currentLerpTime == lerpTime)
            {
                lerping = false;
            }
        }
        else
        {
            transform.position += direction * speed * Time.deltaTime;
        }

        // Distance comes from speed alone in both modes, so ExtendLifetime and changes to speed
        // act directly on range.
        currentDistanceTraveled += speed * Time.deltaTime;

        OnUpdate();
        // Components see this frame's update before any recycle.
        if (currentDistanceTraveled > distance)
        {
            Recycle();
        }
    }

    /// <summary>
    /// Resets all per-launch state and notifies components last, so they see the final position and
    /// direction. With lerp set, the missile appears at lerpStart/lerpRotStart and blends toward
    /// the given position, which was saved as lerpTarget before the override.
    /// </summary>
    public void Launch(Vector3 position, Vector3 direction, bool lerp = false, Vector3 lerpStart = default, Quaternion lerpRotStart = default)
    {
        currentDistanceTraveled = 0;
        transform.position = position;
        transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
        lerpTarget = transform.position;
        lerpRotTarget = transform.rotation;

        // Only the stored direction is normalized; the rotation above is built from the raw
        // vector.
        this.direction = direction.normalized;

        // New sets are created rather than old ones reused, because the missile comes back from a
        // pool.
        hits = new HashSet<Unit>();
        hits.Add(caster);
        wallHits = new HashSet<GameObject>();

        lerping = lerp;
        this.lerpStart = lerpStart;
        if(lerping)
        {
            transform.position = lerpStart;
            transform.rotation = lerpRotStart;
        }
        currentLerpTime = 0;

        OnLaunch();
    }

    private void OnTriggerEnter(Collider other)
    {
        if(enabled == false)
        {
            return;
        }

        // The missile's own collider may register both unit and wall hits.
        OnTriggerInternal(false, true, other);
    }

    private void OnTriggerInternal(bool wallCollider, bool bothAllowed, Collider other)
    {
        //Unit? and not hit yet
        Unit U = other.GetComponent<Unit>();
        // A unit counts only if it has not been hit this launch, a caster still exists, and the
        // caster is against it. The wall test is an else branch, so a collider accepted as a unit
        // is never also taken as a wall.
        if ((wallCollider == false || bothAllowed == true) && U && hits.Contains(U) == false && caster && caster.IsAgainst(U))
        {
            ActionUnit AU = U as ActionUnit;
            // When CheckParry returns false, the hit is not recorded and the missile is not
            // recycled here.
            if (AU && AU.CheckParry(this) == false)
            {
                return;
            }

            hits.Add(U);
            OnImpact(U);

            // With stopOnUnits false the missile keeps going, and hits keeps each unit to one
            // impact.
            if (stopOnUnits == true)
            {
                Recycle();
            }
        }
        else if((wallCollider == true || bothAllowed == true) && other.gameObject.layer == LayerLibrary.wallLayerInt && wallHits.Contains(other.gameObject) == false)
        {
            wallHits.Add(other.gameObject);
            OnWallImpact();

            if (stopOnWalls == true)
            {
                Recycle();
            }
        }
    }

    public void OnChildTrigger(bool wallCollider, Collider other)
    {
        // Child colliders handle only their own kind: a wall child only walls, a unit child only
        // units.
        OnTriggerInternal(wallCollider, false, other);
    }

    private void OnLaunch()
    {
        if (components != null)
        {
            foreach (MissileComponent c in components)
            {
                c.OnLaunch();
            }
        }
    }

    private void OnUpdate()
    {
        if (components != null)
        {
            foreach (MissileComponent c in components)
            {
                c.OnUpdate();
            }
        }
    }

    private void OnImpact(Unit U)
    {
        if (components != null)
        {
            foreach (MissileComponent c in components)
            {
                c.OnImpact(U, this);
            }
        }
    }

    private void OnWallImpact()
    {
        if (components != null)
        {
            foreach (MissileComponent c in components)
            {
                c.OnWallImpact(this);
            }
        }
    }

    #region Parry Interface
    public Vector3 GetParryDirection()
    {
        return direction;
    }

    /// <summary>
    /// Components are told first, before the caster and range change. Range restarts and grows by a
    /// quarter, so 10 becomes 12.5. The parrier goes into hits and the old caster comes out, so the
    /// former owner is no longer excluded. Any blend in progress is dropped.
    /// </summary>
    public void GetParried(ActionUnit U, Vector3 direction)
    {
        if (components != null)
        {
            foreach (MissileComponent c in components)
            {
                c.OnGetParried();
            }
        }

        //Keep track of stuff fresh
        currentDistanceTraveled = 0;
        distance *= 1.25f;
        hits.Remove(caster);
        hits.Add(U);
        caster = U;
        lerping = false;

        //Move in new direction
        this.direction = direction;
        transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
    }
    #endregion

    public override void OnRecycle()
    {
        base.OnRecycle();

        if (launcher != null)
        {
            // Lets the launcher drop its reference to this missile before it returns to the pool.
            launcher.InvalidateLastMissile(this);
        }

        if (components != null)
        {
            foreach (MissileComponent c in components)
            {
                c.OnRecycle();
            }
        }
    }

    #region Get2DPos Interface
    public Vector3 Get2DPosition()
    {
        return new Vector3(transform.position.x, 0, transform.position.z);
    }
    #endregion

    /// <summary>
    /// Buys time by lowering the distance counter: speed 10 and time 0.5 allow 5 more units. At
    /// speed 0 it has no effect.
    /// </summary>
    public void ExtendLifetime(float time)
    {
        currentDistanceTraveled -= speed * time;
    }

    public Transform GetVisualRoot()
    {
        if (visualRoot != null)
        {
            return visualRoot;
        }
        return transform;
    }

    #region Action Effect Interface
    /// <summary>
    /// Explicit implementations, reachable only through IActionEffectSource.
    /// </summary>
    ActionUnit IActionEffectSource.GetCaster()
    {
        return caster;
    }

    IParryable IActionEffectSource.GetParryable()
    {
        return this;
    }

    Vector3 IActionEffectSource.GetFacing()
    {
        return direction;
    }
    #endregion

    /// <summary>
    /// Prefers the unit child's radius, then the main sphere collider's, then 0.
    /// </summary>
    public float GetUnitRadius()
    {
        if(unitChild != null)
        {
            return unitChild.GetRadius();
        }
        else if(C != null)
        {
            return C.radius;
        }
        return 0;
    }

    /// <summary>
    /// Same fallback order, using the wall child first.
    /// </summary>
    public float GetWallRadius()
    {
        if(wallChild != null)
        {
            return wallChild.GetRadius();
        }
        else if(C != null)
        {
            return C.radius;
        }
        return 0;
    }
}

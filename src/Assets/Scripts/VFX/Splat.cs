using UnityEngine;

/// <summary>
/// A splat is an object that exists naturally on the ground. It will fade away with time if needed.
/// It has a generic purpose. You can advance them between sprites (for stages of charging) and change their color
/// to indicate additional types of information. It can follow another object, but this is optional.
/// </summary>
public class Splat : PooledObject
{
    [SerializeField]
    float fadeRate = 2;
    [SerializeField]
    float backFadeRate = 8;
    /// <summary>
    /// Both reset to 1 in OnGive, so a reused splat starts fully opaque.
    /// </summary>
    float fadeValue = 1;
    float backFadeValue = 1;

    float flashSpeed = 1;
    float flashDirection;
    float flash;
    ColorHSV flashColor;

    [SerializeField]
    protected SpriteRenderer sr;
    [SerializeField]
    protected SpriteRenderer baseSr;

    [SerializeField]
    protected Sprite[] phaseSprites;
    [SerializeField]
    protected Sprite[] basePhaseSprites;
    protected int PhaseIndex { get; private set; }
    protected int BasePhaseIndex { get; private set; }

    Transform follow;
    Vector3 followOffset;

    bool fade;


    void Update()
    {
        if (follow != null)
        {
            transform.position = follow.position + followOffset;
        }

        if (flashDirection != 0)
        {
            // The flash value bounces between 0 and 1 and reverses at each end. With a speed of 1,
            // each sweep takes one second.
            flash = Mathf.Clamp(flash + flashDirection * flashSpeed * Time.deltaTime, 0, 1);
            if (flash == 0 || flash == 1)
                flashDirection = -flashDirection;

            ColorHSV oldColorHSV = sr.color;

            // Flash scales saturation only. Alpha is taken from the current color so the fade is
            // not overwritten.
            sr.color = new ColorHSV(flashColor.h, flash * flashColor.s, flashColor.v, oldColorHSV.a);
        }

        if (fade)
        {
            fadeValue -= Time.deltaTime * fadeRate;
            sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, fadeValue);
            // Recycles once alpha reaches zero. With fadeRate 2, this takes 0.5 s. The rest of
            // this Update still runs that frame.
            if (fadeValue <= 0)
                Recycle();

            // The base layer fades four times faster by default and is held at 0 or above.
            backFadeValue = Mathf.Max(0, backFadeValue - Time.deltaTime * backFadeRate);
            if (baseSr)
                baseSr.color = new Color(baseSr.color.r, baseSr.color.g, baseSr.color.b, backFadeValue);
        }
    }

    public override void OnGive()
    {
        base.OnGive();
        fadeValue = 1;
        backFadeValue = 1;
        PhaseIndex = 0;

        // phaseSprites needs at least one entry. basePhaseSprites only needs one when baseSr is
        // set.
        sr.sprite = phaseSprites[PhaseIndex];

        if (baseSr)
        {
            BasePhaseIndex = 0;
            baseSr.sprite = basePhaseSprites[BasePhaseIndex];
        }

        fade = false;
        sr.color = Color.white;

        if (baseSr)
        {
            baseSr.color = Color.white;
        }
    }


    public void Place(Vector3 position, Quaternion rotation, float scaleFactor, Transform follow = null)
    {
        transform.position = position;
        transform.rotation = rotation;
        // The y scale stays 1. The splat scales only across the ground plane.
        transform.localScale = new Vector3(scaleFactor, 1, scaleFactor);
        sr.sprite = phaseSprites[0];
        this.follow = follow;
        if (follow != null)
        {
            // The offset is fixed at placement time. Only the position follows, not the rotation.
            followOffset = transform.position - follow.position;
        }
    }

    /// <summary>
    /// Goes to the next splat texture
    /// </summary>
    public void AdvancePhase()
    {
        // Wraps back to 0 after the last sprite, so 3 sprites cycle 0, 1, 2, 0.
        PhaseIndex = (PhaseIndex + 1) % phaseSprites.Length;

        sr.sprite = phaseSprites[PhaseIndex];
        // Subclasses see the new PhaseIndex and sprite already set when this hook runs.
        OnAdvancePhase();
    }

    /// <summary>
    /// Goes to the next splat texture for the ground-based splat (shadow only, NOT sync with indicator's progress)
    /// </summary>
    public void AdvanceBasePhase()
    {
        if (!baseSr)
            return;

        // Steps independently of PhaseIndex.
        BasePhaseIndex = (BasePhaseIndex + 1) % basePhaseSprites.Length;

        baseSr.sprite = basePhaseSprites[BasePhaseIndex];
        OnAdvanceBasePhase();
    }

    public virtual void PhaseUpdate(float current, float max)
    {

    }

    protected virtual void OnAdvancePhase()
    {

    }
    protected virtual void OnAdvanceBasePhase()
    {

    }

    /// <summary>
    /// Starts fade processes aka remove from existence
    /// </summary>
    public void StartFade()
    {
        fade = true;
        // Detaches so a fading splat stays where it is.
        follow = null;

        if (baseSr)
        {
            baseSr.color = new Color(1, 1, 1, 0);
        }
    }

    /// <summary>
    /// Starts flashing the object at a specified speed and HSV color.
    /// </summary>
    public void StartFlashing(float newFlashSpeed, Color newFlashColor)
    {
        flashSpeed = newFlashSpeed;
        // The Color is stored as an HSV value, and flashing restarts from zero saturation.
        flashColor = newFlashColor;
        flash = 0;
        flashDirection = 1;
    }

    /// <summary>
    /// Changes the flashing color at runtime with a new HSV color
    /// </summary>
    public void ChangeFlashColor(Color newFlashColor)
    {
        flashColor = newFlashColor;
    }

    /// <summary>
    /// Removes flashing
    /// </summary>
    public void StopFlashing()
    {
        flash = 0;
        flashDirection = 0;

        // Returns to white but keeps the current alpha, so a fade in progress continues.
        sr.color = new Color(1, 1, 1, sr.color.a);
    }

    /// <summary>
    /// Sets the size of the splat.
    /// </summary>
    public void SetSize(float width, float height)
    {
        sr.size = new Vector2(width, height);

        if (baseSr)
        {
            baseSr.size = new Vector2(width, height);
        }
    }

    public override void OnRecycle()
    {
        // Stopping the flash here means a splat taken from the pool again does not carry the old
        // flash over.
        StopFlashing();
    }
}

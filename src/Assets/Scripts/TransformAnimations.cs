/*
 * Drives two effects on a unit's transform each frame: a squish that flattens the y scale and
 * springs back, and a knockup that lifts the transform with decelerating speed for a set time.
 * Knockup turns off the parent unit's collision detection and falling, and turns them back on at
 * the end while snapping to the base height. OnFirstTimeLoadForPlay must record the base scale and
 * height, and SetParent must supply the unit, before either effect runs.
 */
using UnityEngine;

public class TransformAnimations : MonoBehaviour
{

   // Arguments for squish factor.
   private float visualMinSquish = 0.2f;
   /// <summary>
   /// The squish value dips below the drawn floor of visualMinSquish, which holds the unit flat for
   /// a while. Going down from 1 to -0.75 at 25 per second takes 0.07 s. Rising at 3 per second
   /// stays at the 0.2 floor for about 0.32 s, then takes about 0.27 s more to reach full height.
   /// </summary>
   private float minSquish = -0.75f;
   private float squish = 1f;
   private float squishDownSpeed = 25f;
   private float squishUpSpeed = 3f;
   private float squishDirection;

   // The unit's base scale.
   Vector3 baseScale;
   // The unit's starting y position.
   float baseYPosition;
   float yVelocity;
   float yTimeLeft;
   float deceleration = 20f;

   Unit parentUnit;


   private void Update()
   {
       
        if (squishDirection != 0f)
        {
            squish = Mathf.Clamp(squish + squishDirection * (squishDirection > 0 ? squishUpSpeed : squishDownSpeed) * Time.deltaTime, minSquish, 1f);       

            // Clamp returns the exact bound, so reaching minSquish reverses the squish to rising
            // and reaching 1 stops it.
            if (squish == minSquish)
            {
                squishDirection = -squishDirection;
            }
            else if (squish == 1)
            {
                squishDirection = 0;
            }

            transform.localScale = new Vector3(baseScale.x, baseScale.y * Mathf.Max(squish, visualMinSquish), baseScale.z);
        }

        if (yTimeLeft > 0f)
        {
            
            yTimeLeft -= Time.deltaTime;
            transform.position += Vector3.up * yVelocity * Time.deltaTime;

            this.yVelocity -= deceleration * Time.deltaTime;

            // Snapping to baseYPosition removes drift left by per-frame integration.
            if (yTimeLeft <= 0)
            {
                yVelocity = 0f;
                parentUnit.GetCollisionAgent().detectCollisions = true;
                parentUnit.canFall = true;
                transform.position = new Vector3(transform.position.x, baseYPosition, transform.position.z);
            }
        }
    }

    // =================================================================================
    // ======================================
    // ================ Scale ===============
    // ======================================

    public void OnFirstTimeLoadForPlay()
    {
        baseScale = transform.localScale;
        baseYPosition = transform.position.y;
    }

    public void OnLoadForPlay()
    {
        squish = 1f;
        transform.localScale = baseScale;
        yVelocity = 0f;
    }


    public void StartSquish()
    {
        squishDirection = -1f;
    }

    public void Knockup(float duration)
    {
        // Starting speed deceleration * duration / 2 reaches zero at half the duration. For
        // example, duration 1 gives speed 10 and a peak of 2.5 units at 0.5 s. The += adds to any
        // speed already present.
        yVelocity += deceleration * duration / 2f;
        yTimeLeft = duration;
        parentUnit.GetCollisionAgent().detectCollisions = false;
        parentUnit.canFall = false;
    }

    public void SetParent(Unit parentUnit)
    {
        this.parentUnit = parentUnit;
    }

}

using UnityEngine;

/// <summary>
/// A timed interrupt that stays in effect until its timer is done.
/// </summary>
public class Interrupt
{
    public string animationName;        // The name of the animation
    public float duration;              // The length of the interrupt
    private Timer timer;                // The timer that handles duration

    public static float stunPriority = 100f;        // The priority for using a stun.
    public static float panicPriority = 99f;        // The priority for starting panic.
    public static float knockupPriority = 3f;       // The priority for KnockUp.
    public static float parryPriority = 5f;         // The priority for being parried.
    public static float getParriedPriority = 4f;    // The priority for an action being interrupted.
    public static float squishPriority = 6f;        // The priority for a squish.

    public Interrupt(string animationName, float duration)
    {
        this.animationName = animationName;
        timer = new Timer(duration, 0);
        this.duration = duration;
        // Activated on construction, so the duration starts counting from the first Update.
        timer.Activate(false);
    }

    // Updates the timer (return true if still in effect)
    public bool Update()
    {
        // Each call advances by a fixed 1 whatever the frame time, so the duration is counted in
        // calls.
        timer.TimerUpdate(1f);
        return !(timer.done);
    }
}

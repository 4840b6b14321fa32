/*
 * Calls its trigger on impact or on finish, as its type sets; the other event is ignored.
 */
using UnityEngine;

// Pulls a trigger when the effect's event comes.
public class TriggerEffect : ActionEffect
{
    public enum Type { Impact, Finish }

    private Type type;
    private ITrigger trigger;

    public TriggerEffect(Type type, ITrigger trigger)
    {
        this.type = type;
        this.trigger = trigger;
    }

    public override void OnImpact(IActionEffectSource source, Unit target, Vector3 abilityLocation, Vector3 targetLocation)
    {
        base.OnImpact(source, target, abilityLocation, targetLocation);

        if (this.type == Type.Impact)
        {
            // Runs once per impact call, so an effect that hits several targets pulls the trigger
            // once for each.
            this.trigger.Trigger();
        }
    }

    public override void OnFinish()
    {
        base.OnFinish();

        if (this.type == Type.Finish)
        {
            this.trigger.Trigger();
        }
    }
}

/*
 * Fires a given ITrigger at one point in an action component's lifecycle, chosen by Type:
 * activate, update, start, finish, cancel or parry. Each override runs the base method first and
 * then the trigger, so the trigger sees the component after the base handling.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TriggerComponent : ActionComponent
{

    private Type type;
    private ITrigger trigger;

    public enum Type { Activate, Update, Start, Cancel, Finish, Parry }
    public TriggerComponent(Type type, ITrigger trigger)
    {
        this.type = type;
        this.trigger = trigger;
    }

    public override void Activate(Vector3 position, Vector3 direction)
    {
        base.Activate(position, direction);

        if (this.type == Type.Activate)
        {
            this.trigger.Trigger();
        }
    }
    public override void Update(float timeDelta, float currentTime, float maxTime)
    {
        base.Update(timeDelta, currentTime, maxTime);

        // With Type.Update the trigger fires on every update call, not once, so a trigger such as
        // one that advances stages would repeat each frame.
        if (this.type == Type.Update)
        {
            this.trigger.Trigger();
        }
    }

    public override void OnStart()
    {
        base.OnStart();

        if (this.type == Type.Start)
        {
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

    public override void OnCancel()
    {
        base.OnCancel();

        if (this.type == Type.Cancel)
        {
            this.trigger.Trigger();
        }
    }

    public override void OnParry()
    {
        base.OnParry();

        if (this.type == Type.Parry)
        {
            this.trigger.Trigger();
        }
    }
}

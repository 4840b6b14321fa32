/*
 * Holds a timer, a flag, a result and a list of components for one stage, and passes each stage
 * event to the components in array order. A null component list makes every event do nothing. The
 * stage's node is set by ActionStageNode when a node is built around it.
 */
using UnityEngine;

// One timed stage of an action; hands its events on to its components.
public class ActionStage
{
    // A Cooldown stage is a Normal stage: the one that closes an action's cycle.
    public enum Type
    {
        Ready,
        Normal,
        /// <summary>
        /// Cooldown shares Normal's value, so the two compare equal and cannot be told apart at run
        /// time.
        /// </summary>
        Cooldown = Normal,
        Channel,
        Hold,
        Execute
    }

    public enum Result
    {
        None,
        Interrupted
    }

    public Type type;
    public Timer timer;
    public ActionStageNode node;
    public bool isDangerous;
    public Result result;

    private ActionComponent[] components;

    public ActionStage(Type type, float duration, ActionComponent[] components = null, bool actionStartOnly = false)
    {
        this.type = type;
        // A Timer made with no start time is already done at zero, so the timer needs Activate
        // before the stage counts down.
        this.timer = new Timer(duration);
        this.components = components;
        // The constructor's actionStartOnly argument is what is stored in isDangerous.
        this.isDangerous = actionStartOnly;
    }

    public void Activate(Vector3 offset, Vector3 direction)
    {
        if (this.components != null)
        {
            for (int i = 0; i < this.components.Length; i++)
            {
                this.components[i].Activate(offset, direction);
            }
        }
    }

    public void SetCastingAction(Action action)
    {
        if (this.components != null)
        {
            for (int i = 0; i < this.components.Length; i++)
            {
                this.components[i].SetCastingAction(action);
            }
        }
    }

    public void OnStart()
    {
        // Cleared at each start so a result left from the previous run cannot cut this run's
        // Update short.
        this.result = Result.None;
        if (this.components != null)
        {
            for (int i = 0; i < this.components.Length; i++)
            {
                this.components[i].OnStart();
            }
        }
    }

    // Stops early when a component has moved the action on past this stage.
    public void Update(float timeDelta, float currentTime, float maxTime)
    {
        if (this.components != null)
        {
            for (int i = 0; i < this.components.Length; i++)
            {
                this.components[i].Update(timeDelta, currentTime, maxTime);
                // result is public and is checked after each component, so once it is set the rest
                // of the array skips this frame.
                if (this.result != Result.None)
                {
                    return;
                }
            }
        }
    }

    public void OnFinish()
    {
        if (this.components != null)
        {
            for (int i = 0; i < this.components.Length; i++)
            {
                this.components[i].OnFinish();
            }
        }
    }

    public void OnParry()
    {
        if (this.components != null)
        {
            for (int i = 0; i < this.components.Length; i++)
            {
                this.components[i].OnParry();
            }
        }
    }

    public void Cancel()
    {
        if (this.components != null)
        {
            for (int i = 0; i < this.components.Length; i++)
            {
                this.components[i].OnCancel();
            }
        }
    }

    // Back to the state of a fresh action: components stopped, timer run out.
    public void Recycle()
    {
        Cancel();
        // Complete zeroes the time and remainder and marks the timer done.
        this.timer.Complete();
        this.result = Result.None;
    }
}

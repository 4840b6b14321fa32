/*
 * Wraps a parameterless delegate as an ITrigger. The implicit conversion lets a matching method or
 * lambda stand wherever a DelegateTrigger is expected.
 */
using UnityEngine;
using UnityEngine.UI;

public class DelegateTrigger : ITrigger
{
    public delegate void TriggerDelegate();

    private TriggerDelegate D;
    public DelegateTrigger(TriggerDelegate D)
    {
        this.D = D;
    }

    public static implicit operator DelegateTrigger(TriggerDelegate D)
    {
        return new DelegateTrigger(D);
    }

    public void Trigger()
    {
        this.D();
    }
}

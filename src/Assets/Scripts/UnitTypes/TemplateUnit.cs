/*
 * A minimal ActionUnit subclass: base setup only, empty animation timing, Start and AI creation,
 * and a fixed danger range.
 */
using UnityEngine;

public class TemplateUnit : ActionUnit
{
    protected override void OnFirstTimeLoadForPlay()
    {
        base.OnFirstTimeLoadForPlay();
    }

    protected override void SetAnimationTimes()
    {
    }

    void Start()
    {
    }

    protected override void CreateAI()
    {
    }

    public override float DangerRange()
    {
        return 10000f;
    }
}

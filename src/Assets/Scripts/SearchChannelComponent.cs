using UnityEngine;

// The wind-up of an attack: shows the splat and fills it while the stage runs, then leaves it for the next component.
public class SearchChannelComponent : AttackComponent
{
    private static Color beepColor = new Color(1f, 0.3f, 0.3f);
    private static float beepSpeed = 8f;

    private bool useBeep;
    private float searchPeriod;
    private bool reset;
    private float searchWaitTime;

    // useBeep: the splat flashes while the channel runs.
    // searchPeriod: the share of the stage over which the splat fills.
    // reset: a splat still held from an earlier run is dropped for a fresh one.
    // searchWaitTime: time added to the fill, so the splat fills slower.
    public SearchChannelComponent(ActionUnit caster, ObjectPool<Splat> splatPool, ISearchArea searchArea, bool useBeep = false, float searchPeriod = 1f, bool reset = true, float searchWaitTime = 0f) : base(caster, splatPool, searchArea, 1f, true, 0f)
    {
        this.useBeep = useBeep;
        this.searchPeriod = searchPeriod;
        this.reset = reset;
        this.searchWaitTime = searchWaitTime;
    }

    public override void OnStart()
    {
        base.OnStart();

        // A splat held from an earlier run is faded out, not dropped, before a new one is made.
        // With reset off, the held splat is reused.
        if (this.splat == null || this.reset)
        {
            if (this.splat != null)
            {
                this.splat.StartFade();
            }
            this.CreateSplat();
        }

        if (this.useBeep)
        {
            this.splat.StartFlashing(beepSpeed, beepColor);
        }
    }

    public override void Update(float timeDelta, float currentTime, float maxTime)
    {
        base.Update(timeDelta, currentTime, maxTime);

        if (this.splat != null)
        {
            // Example: maxTime 2, searchPeriod 0.5 and searchWaitTime 0.5 give a fillTime of 1.5.
            // The remaining time is capped at 1.5, so the first 0.5 seconds all report 1.5 of 1.5.
            float fillTime = maxTime * this.searchPeriod + this.searchWaitTime;
            this.splat.PhaseUpdate(Mathf.Min(maxTime - currentTime, fillTime), fillTime);
        }
    }

    public override void OnFinish()
    {
        if (this.useBeep && this.splat != null)
        {
            this.splat.StopFlashing();
        }

        base.OnFinish();
    }
}

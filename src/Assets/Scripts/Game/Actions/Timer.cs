using UnityEngine;

// Counts down from its max time; done once the time has run out.
public class Timer
{
    public bool done;

    private float maxTime;
    private float time;
    private float remainder;

    public Timer(float maxTime, float startTime = 0f)
    {
        this.maxTime = maxTime;
        this.time = 0f;
        AddTime(startTime);
    }

    // Restarts the timer from its max time, less the time it overran by last if useRemainder.
    public void Activate(bool useRemainder = true)
    {
        float carried = useRemainder ? this.remainder : 0f;
        this.time = this.maxTime;
        this.remainder = 0f;
        AddTime(-carried);
    }

    public void Complete()
    {
        this.time = 0f;
        this.remainder = 0f;
        this.done = true;
    }

    public void TimerUpdate(float timeScale = 1f)
    {
        AddTime(-Time.deltaTime * timeScale);
    }

    // Adds (or, if negative, takes away) time; the part taken away past zero is kept as the remainder.
    public void AddTime(float amount)
    {
        this.time += amount;
        if (this.time <= 0f)
        {
            this.remainder = -this.time;
            this.time = 0f;
            this.done = true;
        }
        else
        {
            this.remainder = 0f;
            this.done = false;
        }
    }

    public float GetTime()
    {
        return this.time;
    }

    public float GetMaxTime()
    {
        return this.maxTime;
    }

    public float GetTimeRatio()
    {
        return this.maxTime > 0f ? this.time / this.maxTime : 0f;
    }

    public float GetRemainder()
    {
        return this.remainder;
    }
}

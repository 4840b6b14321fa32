/*
 * Counts a level's time limit down, shows it as minutes and seconds, and colours the text by the
 * best medal the elapsed time still qualifies for. Activate sets the limit and the medal
 * thresholds, and UpdateTimer reports when the time runs out.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class LevelTimer : MonoBehaviour
{
    public static Color bronzeTimeColor;
    public static Color silverTimeColor;
    public static Color goldTimeColor;


    [SerializeField] private Text timerText;
    private float time;
    private float maxTime;
    private float bronzeTime;
    private float silverTime;
    private float goldTime;

    [SerializeField] private Color bronzeColor;
    [SerializeField] private Color silverColor;
    [SerializeField] private Color goldColor;

    public bool UpdateTimer(float timeDelta = -1f)
    {
        if (time > 0)
        {
            // A positive timeDelta is used in place of the frame time, which lets penalties cut
            // the clock; the result never drops below zero.
            time = Mathf.Max(0, time - (timeDelta > 0 ? timeDelta : Time.deltaTime));
            timerText.text = TimeSpan.FromSeconds(time).ToString(@"mm\:ss");
            if (IsGold())
            {
                timerText.color = goldColor;
            } else if (IsSilver())
            {
                timerText.color = silverColor;
            } else if (IsBronze())
            {
                timerText.color = bronzeColor;
            } else
            {
                timerText.color = Color.white;
            }
        } else
        {
            return false;
        }
        // True only on the call that reaches zero; later calls take the early false because time
        // is no longer positive.
        return time == 0;
    }

    public bool IsGold()
    {
        // A threshold of zero or less turns that medal off.
        return goldTime > 0 && GetElapsedTime() <= goldTime;
    }

    public bool IsSilver()
    {
        return silverTime > 0 && GetElapsedTime() <= silverTime;
    }

    public bool IsBronze()
    {
        return bronzeTime > 0 && GetElapsedTime() <= bronzeTime;
    }

    public int GetElapsedTime()
    {
        // Rounds up, so 14.2 seconds used of a 60 second limit counts as 15.
        return Mathf.CeilToInt(maxTime - time);
    }

    public void Initialize()
    {
        bronzeTimeColor = bronzeColor;
        silverTimeColor = silverColor;
        goldTimeColor = goldColor;
    }

    public void Activate(float time, float goldTime, float silverTime, float bronzeTime)
    {
        this.time = time;
        this.maxTime = time;
        this.goldTime = goldTime;
        this.silverTime = silverTime;
        this.bronzeTime = bronzeTime;
    }
}

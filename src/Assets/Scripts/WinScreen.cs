/*
 * Fills the win page with the run's time, the best time, and the level's time limit and medal
 * times, coloring each time by the medal it reaches.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinScreen : UIPage
{
    [SerializeField]
    private GameObject nextLevelButton;

    [SerializeField]
    private Text yourTimeText;
    
    [SerializeField]
    private Text bestTimeText;

    [SerializeField]
    private Text levelTimeText;
    
    [SerializeField]
    private Text goldTimeText;
    
    [SerializeField]
    private Text silverTimeText;
    
    [SerializeField]
    private Text bronzeTimeText;


    void Start()
    {
        bronzeTimeText.color = LevelTimer.bronzeTimeColor;
        silverTimeText.color = LevelTimer.silverTimeColor;
        goldTimeText.color = LevelTimer.goldTimeColor;
    }

    /// <summary>
    /// Tiers are checked best first, so with gold 30, silver 45 and bronze 60, a time of 40 is
    /// silver and 70 is white. An unset -1 threshold is never met by a non-negative time.
    /// </summary>
    private Color GetTimeColor(Level level, int time)
    {
        if (time <= level.goldTime)
        {
            return LevelTimer.goldTimeColor;
        }
        else if (time <= level.silverTime)
        {
            return LevelTimer.silverTimeColor;
        }
        else if (time <= level.bronzeTime)
        {
            return LevelTimer.bronzeTimeColor;
        }

        return Color.white;
    }

    public void SetWinText(int time, Level level)
    {
        // The next-level button is hidden on every call and shown only by ShowNextLevelButton.
        nextLevelButton.SetActive(false);

        yourTimeText.text = "Your Time: " + time.ToString("N0");
        bestTimeText.text = "Best Time: " + level.bestTime.ToString("N0");
        yourTimeText.color = GetTimeColor(level, time);
        bestTimeText.color = GetTimeColor(level, level.bestTime);

      // A limit or medal time of zero or less, such as the -1 default, hides its line.
      levelTimeText.gameObject.SetActive(level.time > 0);
      bronzeTimeText.gameObject.SetActive(level.bronzeTime > 0);
      silverTimeText.gameObject.SetActive(level.silverTime > 0);
      goldTimeText.gameObject.SetActive(level.goldTime > 0);
    
        levelTimeText.text = "Time Limit: " + level.time.ToString("N0");
        bronzeTimeText.text = "Bronze Time: " + level.bronzeTime.ToString("N0");
        silverTimeText.text = "Silver Time: " + level.silverTime.ToString("N0");
        goldTimeText.text = "Gold Time: " + level.goldTime.ToString("N0");
    }

    public void ShowNextLevelButton()
    {
        nextLevelButton.SetActive(true);
    }
}

/*
 * Debug UI that shows one bar per strategy of a chosen AI Behavior. SetTarget builds or reuses
 * bars to match the strategy count and lays them out, and Update copies the behavior's latest
 * scores into the bars each frame.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Used to debug the AI. Keeps track of what heuristic a specific player object is using and changes the UI accordingly.
/// </summary>
public class AITracker : MonoBehaviour
{
    public static AITracker instance;


    [SerializeField]
    GameObject barPrefab;

    Behavior currentBehavior;

    List<AITrackerBar> bars = new List<AITrackerBar>();
    [SerializeField]
    Color[] colors;

    [SerializeField]
    RectTransform rt;

    void Awake()
    {
        // The last tracker to wake becomes the global instance.
        instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        if (currentBehavior == null)
            return;

        float[] scores = currentBehavior.GetLastScores();

        if (scores == null)
            return;

        for (int i = 0; i < bars.Count; i++)
        {
            // Expects at least one score per bar, in strategy order.
            bars[i].UpdateValue(scores[i]);
        }
    }

    public void SetTarget(ActionUnit unit)
    {
        InputSource source = unit.GetAI();
        // Only an EasedInputSource wrapping a Behavior is tracked. Any other source leaves the
        // current target unchanged.
        if (!(source is EasedInputSource))
            return;
        EasedInputSource easedSource = (EasedInputSource)source;

        if (!(easedSource.GetBaseInput() is Behavior))
            return;

        Behavior behavior = (Behavior)easedSource.GetBaseInput();

        if (behavior == null)
            return;

        currentBehavior = behavior;

        Strategy[] strategies = currentBehavior.GetStrategies();
        int strategyCount = strategies.Length;

        // Surplus bars are removed from the end. Missing ones are created below, so existing bars
        // are reused.
        for (int i = bars.Count - 1; i >= strategyCount; i--)
        {
            Destroy(bars[i].gameObject);
            bars.RemoveAt(i);
        }

        for (int i = 0; i < strategyCount; i++)
        {
            if (i >= bars.Count)
                bars.Add(Instantiate(barPrefab).GetComponent<AITrackerBar>());
            // Colors repeat once there are more strategies than colors.
            bars[i].SetColor(colors[i%colors.Length]);
            bars[i].SetScale(new Vector2(rt.sizeDelta.x / strategyCount, rt.sizeDelta.y-100));
            bars[i].SetTitleText(strategies[i].name);
            bars[i].transform.SetParent(transform, false);
            // Bars split the panel width evenly and are centred. A 600-wide panel with 3
            // strategies gives 200-wide bars at x −200, 0 and 200.
            bars[i].transform.localPosition = new Vector3(-rt.sizeDelta.x/2+(i + .5f) * rt.sizeDelta.x / strategyCount, -50, 0);
        }
    }
}

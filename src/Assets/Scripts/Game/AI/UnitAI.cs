/*
 * Maps AI type numbers to difficulty levels and back; types 0 to 2 are their own level, then each
 * level spans three types, e.g. types 3 to 5 are level 3.
 */
using UnityEngine;

public class UnitAI
{
    public static int GetDifficulty(int AIType)
    {
        if (AIType <= 2)
        {
            return AIType;
        }

        return 2 + (AIType / 3);
    }

    public static int GetAIByDifficulty(int difficulty)
    {
        if (difficulty <= 2)
        {
            return difficulty;
        }

        // Random.Range over ints excludes 3, so difficulty 4 gives type 6, 7 or 8.
        return ((difficulty - 2) * 3) + Random.Range(0, 3);
    }
}

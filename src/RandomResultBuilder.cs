/*
 * Rolls an integer from 0 to 99, so percent 0 never succeeds and 100 always does.
 */
using System;

public class RandomResultBuilder
{
    public static bool GetResultByPercentage(int percent)
    {
        return ((UnityEngine.Random.Range(0, 100)) < percent);
    }
}

/*
 * Maps NextDouble's [0, 1) onto [minValue, maxValue); with 2 and 4, a draw of 0.5 gives 3.
 */
using UnityEngine;
using System;

public static class RandomFloatRange {

    public static float Next(this System.Random random, float minValue, float maxValue)
    {
        return minValue + (float)random.NextDouble() * (maxValue - minValue);
    }
}

/*
 * Linearly remaps a float from one range to another. For example, Map(75, 50, 100, 0, 0.2) gives
 * 0.5 * 0.2 = 0.1.
 */
using UnityEngine;

public static class ExtensionMethods
{
    public static float Map(this float value, float from1, float to1, float from2, float to2)
    {
        return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
    }
}

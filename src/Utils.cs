using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;

/// <summary>
/// Picking from an empty list or array throws.
/// </summary>
public class Utils
{
    // One generator for all calls, so calls within the same clock tick do not share a seed.
    static readonly System.Random enumRandom = new System.Random();

    public static T RandomEnumValue<T>()
    {
        var values = Enum.GetValues(typeof(T));
        // Uses System.Random, so the result is not tied to UnityEngine.Random's seed.
        return (T) values.GetValue(enumRandom.Next(values.Length));
    }

    public static T Random<T>(List<T> list)
    {
        return list[UnityEngine.Random.Range(0, list.Count)];
    }
    
    public static T Random<T>(T[] array)
    {
        return array[UnityEngine.Random.Range(0, array.Length)];
    }

    /// <summary>
    /// Maps t in 0..1 to an index, rounding up. Example: with 5 entries, t=0.3 gives ceil(1.2)=2.
    /// </summary>
    public static T Spectrum<T>(T[] array, float t)
    {
        t = UnityEngine.Mathf.Clamp01(t);
        return array[UnityEngine.Mathf.CeilToInt(t * (array.Length - 1))];
    }
}

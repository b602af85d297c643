/*
 * Static helpers for time formatting, in-place list shuffling, color lookup and tinting, record
 * descriptions and rounding down to tens. ThreadSafeRandom supplies Shuffle with a separate
 * System.Random for each thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public static class SupportClass
{
    /// <summary>
    /// Minutes use at least one digit and seconds two, so 1 min 5 s gives 1:05; whole hours are
    /// dropped.
    /// </summary>
    public static string GetTimeMinutesSecondsAsString(this TimeSpan timeSpan)
    {
        return $"{timeSpan.Minutes:#0}:{timeSpan.Seconds:00}";
    }
    /// <summary>
    /// Hours is only the 0 to 23 component, so days are dropped; 3 h 7 min gives 3h 07min.
    /// </summary>
    public static string GetTimeHoursMinutesAsString(this TimeSpan timeSpan)
    {
        return $"{timeSpan.Hours:#0}h {timeSpan.Minutes:00}min";
    }
    
    /// <summary>
    /// Fisher–Yates shuffle in place: with n counting down from the end, each slot swaps with a
    /// random index from 0 to n inclusive. Lists of 0 or 1 items are left unchanged.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)  
    {  
        var n = list.Count;
        while (n > 1) {  
            n--;
            var k = ThreadSafeRandom.ThisThreadsRandom.Next(n + 1);
            var value = list[k];  
            list[k] = list[n];  
            list[n] = value;  
        }  
    }

    public static Color ResolveColor(Constants.RecordAndDancerColors color)
    {
        switch (color)
        {
            case Constants.RecordAndDancerColors.Blue:
                return Constants.BlueColor;
            case Constants.RecordAndDancerColors.Yellow:
                return Constants.YellowColor;
            case Constants.RecordAndDancerColors.Pink:
                return Constants.PinkColor;
            case Constants.RecordAndDancerColors.Cyan:
                return Constants.CyanColor;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public static string ResolveRecordDescription(Constants.RecordTypes recordType)
    {
        switch (recordType)
        {
            case Constants.RecordTypes.Club:
                return Constants.DescriptionClubRecord;
            case Constants.RecordTypes.Radio:
                return Constants.DescriptionRadioRecord;
            case Constants.RecordTypes.Crossover:
                // Crossover records have no description and yield an empty string.
                return string.Empty;
            default:
                throw new ArgumentOutOfRangeException(nameof(recordType), recordType, null);
        }
    }

    /// <summary>
    /// Math.Floor rounds toward negative infinity, so 37 gives 30 and -3 gives -10.
    /// </summary>
    public static int FloorToTen(this int i)
    {
        return (int)Math.Floor(i / 10.0d) * 10;
    }
    
    /// <summary>
    /// Clamps the percentage to 0 through Constants.MaxPercentage, then blends toward black by that
    /// fraction; 25 moves the color a quarter of the way.
    /// </summary>
    public static Color Darken(this Color color, int percentage)
    {
        
        percentage = Mathf.Clamp(percentage, 0, Constants.MaxPercentage);

        return Color.Lerp(color, Color.black, percentage / 100f);
    }
    
    /// <summary>
    /// Works the same way as Darken but blends toward white.
    /// </summary>
    public static Color Lighten(this Color color, int percentage)
    {
        percentage = Mathf.Clamp(percentage, 0, Constants.MaxPercentage);

        return Color.Lerp(color, Color.white, percentage / 100f);
    }
}

/// <summary>
/// Thread Safe Random
/// </summary>
public static class ThreadSafeRandom
{
    /// <summary>
    /// ThreadStatic gives each thread its own copy of this field, so one System.Random instance is
    /// never shared between threads.
    /// </summary>
    [ThreadStatic]
    private static System.Random Local;

    public static System.Random ThisThreadsRandom
    {
        // Each thread's instance is created on first use. The seed mixes the tick count with the
        // thread ID, so threads starting in the same tick get different seeds; unchecked lets the
        // product wrap instead of throwing.
        get { return Local ?? (Local = new System.Random(unchecked(Environment.TickCount * 31 + Thread.CurrentThread.ManagedThreadId))); }
    }
}

/*
 * Formats a number of seconds as text, through an extension method on Single.
 */
using System;
using UnityEngine;

public static class CUtils
{
    public static String FloatToTimeStr(this Single value)
    {
        // Example: 3725.5 gives 1 hour, 2 minutes and 5.5 seconds, so "1h 2m 5.5s"; hours appear
        // only when nonzero.
        Single seconds = value - ((Int32)(value / 60) * 60);
        Int32 minutes = (Int32)(value / 60f) % 60;
        Int32 hours = (Int32)(value / 3600f);

        String temp = minutes.ToString("0") + "m " + seconds.ToString("0.0") + "s";

        if (hours > 0)
            temp = hours + "h " + temp;

        return temp;
    }
}

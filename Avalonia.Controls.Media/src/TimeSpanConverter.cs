/*
 * Converts milliseconds to a TimeSpan at 10,000 ticks per millisecond.
 */
using System;

internal static class TimeSpanConverter
{
    public static TimeSpan FromMilliseconds(long milliseconds)
    {
        return new TimeSpan(milliseconds * 10000);
    }
}

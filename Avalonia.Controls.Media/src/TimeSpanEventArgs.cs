/*
 * Event data that stores a TimeSpan passed to its constructor.
 */
using System;

internal class TimeSpanEventArgs : EventArgs
{
    private readonly TimeSpan time;

    public TimeSpanEventArgs(TimeSpan time)
    {
        this.time = time;
    }
}

/*
 * Event data carrying a float percentage; MediaPlayer fills it from buffering events.
 */
using System;

internal class ProgressEventArgs : EventArgs
{
    private readonly float percentage;

    public float Percentage => percentage;

    public ProgressEventArgs(float percentage)
    {
        this.percentage = percentage;
    }
}

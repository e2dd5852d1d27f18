/*
 * Event data carrying the Phase a media player changed to.
 */
using System;

internal class StateEventArgs : EventArgs
{
    private readonly Phase state;

    public Phase State => state;

    public StateEventArgs(Phase state)
    {
        this.state = state;
    }
}

/*
 * Event data that stores a SlotIndex passed to its constructor.
 */
using System;

internal class ElementEventArgs : EventArgs
{
    private readonly SlotIndex index;

    public ElementEventArgs(SlotIndex index)
    {
        this.index = index;
    }
}

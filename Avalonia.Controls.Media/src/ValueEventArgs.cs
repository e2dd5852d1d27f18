/*
 * Generic event data carrying one read-only value of type T.
 */
using System;

internal class ValueEventArgs<T> : EventArgs
{
    private readonly T value;

    public T Value => value;

    public ValueEventArgs(T value)
    {
        this.value = value;
    }
}

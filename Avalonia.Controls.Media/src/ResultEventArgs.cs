/*
 * Event data carrying one value of any type, which handlers can still replace after construction.
 */
using System;

internal class ResultEventArgs<T> : EventArgs
{
    private T value;

    public T Value
    {
        get
        {
            return this.value;
        }
        set
        {
            this.value = value;
        }
    }

    public ResultEventArgs(T value)
    {
        Value = value;
    }
}

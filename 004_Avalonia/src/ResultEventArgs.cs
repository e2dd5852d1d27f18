using System;

internal class ResultEventArgs<T> : EventArgs
{
    private T value;

    public T Value
    {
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

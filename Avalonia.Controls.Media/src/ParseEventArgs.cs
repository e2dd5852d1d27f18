using System;

internal class ParseEventArgs : EventArgs
{
    private readonly Priority kind;

    /// <summary>
    /// Fixed at construction. No setter exists.
    /// </summary>
    public Priority Kind => kind;

    public ParseEventArgs(Priority kind)
    {
        this.kind = kind;
    }
}

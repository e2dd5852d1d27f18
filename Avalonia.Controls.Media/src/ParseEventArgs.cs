/*
 * Event data carrying a MediaParsedStatus value, exposed read-only through Kind.
 */
using System;

internal class ParseEventArgs : EventArgs
{
    private readonly MediaParsedStatus kind;

    public MediaParsedStatus Kind => kind;

    public ParseEventArgs(MediaParsedStatus kind)
    {
        this.kind = kind;
    }
}

namespace Avalonia.Media;

public class MediaPlayerErrorEventArgs : EventArgs
{
    /// <summary>
    /// Gets the error message.
    /// </summary>
    public string Message { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="MediaPlayerErrorEventArgs"/> class.
    /// </summary>
    /// <param name="message">The error message.</param>
    public MediaPlayerErrorEventArgs(string message)
    {
        // Stored as given. MediaPlayer.ReportError turns a null message into an empty string
        // before it gets here.
        Message = message;
    }
}

public class NaturalSizeChangedEventArgs : EventArgs
{
    private readonly Size? _newSize;

    /// <summary>
    /// The size may be null.
    /// </summary>
    public NaturalSizeChangedEventArgs(Size? newSize)
    {
        _newSize = newSize;
    }
}

public class MediaPlayerDurationChangedEventArgs : EventArgs
{
    private readonly TimeSpan? _newDuration;

    /// <summary>
    /// The duration may be null while it is not known.
    /// </summary>
    public MediaPlayerDurationChangedEventArgs(TimeSpan? newDuration)
    {
        _newDuration = newDuration;
    }
}

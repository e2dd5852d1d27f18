using Avalonia.Platform.Storage;

namespace Avalonia.Media;

/// <summary>
/// Specifies the source for a MediaPlayer. This can be a Uri or a stream.
/// </summary>
public abstract class MediaSource : IDisposable
{
    /// <inheritdoc />
    public abstract void Dispose();
}

/// <summary>
/// Represents a media source defined by a URI, such as a network address or local file path.
/// </summary>
public sealed class UriSource : MediaSource, IEquatable<UriSource>
{
    /// <summary>
    /// Gets the source URI.
    /// </summary>
    public Uri Source { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="UriSource"/> class.
    /// </summary>
    /// <param name="source">The source URI.</param>
    public UriSource(Uri source)
    {
        // Rejecting null here lets Equals and GetHashCode use Source without checks.
        ArgumentNullException.ThrowIfNull(source);
        Source = source;
    }

    /// <inheritdoc />
    public bool Equals(UriSource? other)
    {
        if (other is null) return false;
        if (ReferenceEquals(this, other)) return true;
        return Source.Equals(other.Source);
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        if (obj is null) return false;
        if (ReferenceEquals(this, obj)) return true;
        // Requiring the exact same type keeps equality symmetric. Two sources are equal when their
        // URIs are equal.
        if (obj.GetType() != GetType()) return false;
        return Equals((UriSource)obj);
    }

    /// <inheritdoc />
    public override int GetHashCode() => Source.GetHashCode();

    /// <inheritdoc />
    public override void Dispose()
    {
    }
}

/// <summary>
/// Represents a media source from a stream, which provides flexibility in content types (normal stream, remote stream, etc.).
/// </summary>
public sealed class StreamSource : MediaSource
{
    /// <summary>
    /// Gets the stream for target media.
    /// </summary>
    public Stream TargetStream { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="StreamSource"/> class.
    /// </summary>
    /// <param name="targetStream">The stream for target media.</param>
    public StreamSource(Stream targetStream)
    {
        TargetStream = targetStream;
    }

    /// <inheritdoc />
    public override void Dispose()
    {
        // Disposing the source also disposes the stream, so the source owns it. The stream must
        // not be used after the source is disposed.
        TargetStream.Dispose();
    }
}

/// <summary>
/// Represents a media source backed by storage file (ie. iOS asset).
/// </summary>
public sealed class StorageFileSource : MediaSource
{
    /// <summary>
    /// Gets the storage file for target media.
    /// </summary>
    public IStorageFile Source { get; }

    /// <summary>
    /// Gets the priority of the storage file media.
    /// </summary>
    public StorageFileSourcePriority Priority { get; }
    
    /// <inheritdoc />
    public override void Dispose()
    {
    }
}

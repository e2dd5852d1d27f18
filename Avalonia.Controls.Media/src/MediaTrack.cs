/// <summary>
/// A managed copy of one native track; its values are read when the track list is fetched.
/// </summary>
internal class MediaTrack
{
    public MediaTrack(MediaTrackType trackType)
    {
        TrackType = trackType;
    }

    /// <summary>
    /// The native track type: -1 unknown, 0 audio, 1 video, 2 text.
    /// </summary>
    public MediaTrackType TrackType { get; }
}

internal class VideoTrack : MediaTrack
{
    public VideoTrack(VideoFormatInfo info) : base(MediaTrackType.Video)
    {
        // The native video track lists height before width.
        Height = info.Width;
        Width = info.Height;
        SarNum = info.Pitch;
        SarDen = info.Rows;
    }

    public uint Width { get; }

    public uint Height { get; }

    public uint SarNum { get; }

    public uint SarDen { get; }
}

internal unsafe class MediaTrackCollection : NativeCollection<MediaTrack, LibVlcMediaTrack>
{
    public MediaTrackCollection(LibVlcMediaTrack** handles, uint count) : base(handles, count)
    {
    }

    protected override MediaTrack CreateItem(LibVlcMediaTrack* handle)
    {
        return handle->Kind == TrackKind.Video && (nint)handle->Payload.Info != 0
            ? new VideoTrack(*handle->Payload.Info)
            : new MediaTrack((MediaTrackType)handle->Kind);
    }

    protected override void ReleaseNative(LibVlcMediaTrack** handles)
    {
        LibVlc.LibvlcMediaTracksRelease(handles, (uint)Count);
    }
}

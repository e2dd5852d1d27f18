/// <summary>
/// Loads libVLC once. The first call into LibVlc registers its import resolver, which loads
/// libvlccore and libvlc; asking for the version makes that load happen now, so a missing library
/// fails here rather than at the first playback call.
/// </summary>
internal static class NativeLibraryLoader
{
    public static bool IsLoaded { get; private set; }

    public static void Load()
    {
        LibVlc.Version();
        IsLoaded = true;
    }
}

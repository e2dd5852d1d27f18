namespace Belrirel.AvaloniaControls.SoundPlayer;

/// <summary>
/// Provides access to cached sounds.
/// </summary>
public interface ISoundCache
{
    /// <summary>
    /// Each sound is available both as in-memory bytes and as a file path.
    /// </summary>
    byte[] GetSoundBytes(Sound sound);

    string GetSoundPath(Sound sound);
}

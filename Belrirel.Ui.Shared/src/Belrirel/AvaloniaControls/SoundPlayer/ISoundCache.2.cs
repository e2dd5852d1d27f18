namespace Belrirel.AvaloniaControls.SoundPlayer;

/// <summary>
/// Provides cached access to sound data, offering raw bytes and file paths.
/// </summary>
public interface ISoundCache
{
    /// <summary>
    /// Gets the raw byte data for a sound, cached for efficient playback.
    /// </summary>
    public byte[] GetSoundBytes(Sound sound);

    /// <summary>
    /// Gets the file path for a sound file, cached for efficient playback.
    /// </summary>
    public string GetSoundPath(Sound sound);
}

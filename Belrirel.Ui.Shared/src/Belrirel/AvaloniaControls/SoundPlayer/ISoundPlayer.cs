/*
 * PlaySound returns a handle that StopSound takes; StopAllSounds needs no handle.
 */
namespace Belrirel.AvaloniaControls.SoundPlayer;

/// <summary>
/// Plays sounds.
/// </summary>
public interface ISoundPlayer
{
    Task<ISound> PlaySound(Sound sound);

    Task StopSound(ISound sound);

    Task StopAllSounds();
}

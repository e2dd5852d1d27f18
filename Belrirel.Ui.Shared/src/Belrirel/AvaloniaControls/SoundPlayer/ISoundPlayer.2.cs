/*
 * Plays and stops sounds; PlaySound returns a handle that StopSound takes to stop that one
 * playback.
 */
using System.Threading.Tasks;

namespace Belrirel.AvaloniaControls.SoundPlayer;

public interface ISoundPlayer
{
    Task<ISound> PlaySound(Sound sound);

    Task StopSound(ISound sound);

    Task StopAllSounds();
}

public interface ISound
{
    Sound Sound { get; }
}

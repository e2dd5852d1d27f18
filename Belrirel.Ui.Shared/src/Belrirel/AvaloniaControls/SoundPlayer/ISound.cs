/*
 * Handle that PlaySound returns; StopSound takes it back to stop that playback.
 */
namespace Belrirel.AvaloniaControls.SoundPlayer;

public interface ISound
{
    Sound Sound { get; }
}

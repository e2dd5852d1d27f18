/*
 * Named sound effects that the sound player and sound cache accept.
 */
using Avalonia.Media;

namespace Belrirel.AvaloniaControls.SoundPlayer;

public enum Sound
{
    Chips,
    Check,
    PlayerCard,
    BoardCard,
    Dice,
    Blind,
    Fold,
    LightsOn,
    LightsOff
}

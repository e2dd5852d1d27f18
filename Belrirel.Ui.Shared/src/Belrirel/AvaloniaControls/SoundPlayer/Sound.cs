/*
 * Table sound effects, passed to ISoundPlayer and used as keys for ISoundCache lookups.
 */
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

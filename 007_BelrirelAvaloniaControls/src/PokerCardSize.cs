namespace Belrirel.AvaloniaControls;

/// <summary>
/// Declaration order gives each size its underlying integer, from Mini at 0 up to Giant at 6.
/// </summary>
public enum PokerCardSize
{
    Mini,
    Medium,
    Portrait,
    Normal,
    Board,
    Large,
    Giant,
}

namespace Belrirel.AvaloniaControls;

/// <summary>
/// Declaration order gives each size its underlying integer, from Mini at 0 up to Giant at 7.
/// </summary>
public enum PokerCardSize
{
    Mini,
    Small,
    Medium,
    Portrait,
    Normal,
    Board,
    Large,
    Giant,
}

namespace Belrirel.AvaloniaControls;

/// <summary>How many board cards a board display or picker shows, and how.</summary>
public enum BoardDisplayMode
{
    Flop,
    Turn,
    River,
    TurnSizes,
    Unbranded
}

using Poker;
using Poker.Enums;

namespace Belrirel.AvaloniaControls;

/// <summary>Short labels for a solver action, sized in big blinds or as a share of the pot.</summary>
public static class PlayerActionExtensions
{
    /// <summary>"Call", "Raise 2.5bb".</summary>
    public static string ToBbString(this PlayerAction action) => action.ToString();

    /// <summary>"Check", "Bet 33%": actions before Bet show only their name.</summary>
    public static string ToPercentString(this PlayerAction action) =>
        action.Type < ActionType.Bet ? action.Type.ToString() : $"{action.Type} {action.PercentOfPot * 100:0.##}%";
}

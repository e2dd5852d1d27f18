namespace Belrirel.Api.Contracts.TeltetecWeb.Models;

/// <summary>
/// A game action option in the live-play web API.
/// </summary>
public class PokerActionOption
{
    /// <summary>
    /// The learner-facing solver node associated with this action after unfolding hidden pure states.
    /// </summary>
    public string DisplayNodeId { get; set; } = "";

    /// <summary>Human-readable label for the action, e.g. "Fold", "Check", "Call", or "Raise $83".</summary>
    public string Label { get; set; } = "";

    /// <summary>The action type: "Fold", "Check", "Call", or "Raise".</summary>
    public string ActionType { get; set; } = "";

    /// <summary>
    /// The bet size in big blinds, if applicable. Null for actions that do not carry a size (e.g. Fold, Check, Call).
    /// For a Raise this is the total amount committed post-action.
    /// </summary>
    public double? AmountBb { get; set; }

    /// <summary>The bet size as a fraction of the pot, if applicable. Null when not meaningful.</summary>
    public double? PercentOfPot { get; set; }

    /// <summary>Indicates whether this raise commits the player's entire remaining stack.</summary>
    public bool IsAllIn { get; set; }
}

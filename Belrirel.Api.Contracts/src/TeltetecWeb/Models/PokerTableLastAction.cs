namespace Belrirel.Api.Contracts.TeltetecWeb.Models;

/// <summary>A summary of the most recent action taken, used for UI flair/feedback.</summary>
public class PokerTableLastAction
{
    /// <summary>The player ID that took the last action.</summary>
    public string PlayerId { get; set; } = "";

    /// <summary>Human-readable label for the action, e.g. "Fold", "Check", "Call $23", "Raise $83".</summary>
    public string Label { get; set; } = "";

    /// <summary>The action type: "Fold", "Check", "Call", "Raise", or "AllIn".</summary>
    public string ActionType { get; set; } = "";

    /// <summary>
    /// The bet size in big blinds, if applicable (e.g. for a Call or Raise). Null for Fold and Check, which carry no amount.
    /// </summary>
    public double? AmountBb { get; set; }
}

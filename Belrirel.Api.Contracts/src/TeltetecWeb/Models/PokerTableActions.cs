namespace Belrirel.Api.Contracts.TeltetecWeb.Models;

/// <summary>
/// The set of actions available to the acting player, along with optional submission state.
/// </summary>
public class PokerTableActions
{
    /// <summary>The actions available at the current decision point.</summary>
    public List<PokerActionOption> Options { get; set; } = [];

    /// <summary>The node ID selected in the table header action, if any.</summary>
    public string? SelectedNodeId { get; set; }

    /// <summary>Random number associated with this scenario/progress at the current point.</summary>
    public int? RandomNumber { get; set; }

    /// <summary>
    /// Whether an answer submission is currently in flight / locked. Used to disable option buttons while submitting.
    /// </summary>
    public bool IsSubmitting { get; set; }
}

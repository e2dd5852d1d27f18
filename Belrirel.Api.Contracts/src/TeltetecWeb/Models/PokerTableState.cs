namespace Belrirel.Api.Contracts.TeltetecWeb.Models;

/// <summary>
/// The unified in-memory state used to render the poker table simulator in the live-play web API.
/// </summary>
public class PokerTableState
{
    /// <summary>The size of each blind in chips. Used by the UI to convert BB values to on-screen chip stacks.</summary>
    public float BbInChips { get; set; }

    /// <summary>The size of the main pot in big blinds.</summary>
    public double MainPotBb { get; set; }

    /// <summary>The total pot amount in big blinds.</summary>
    public double TotalPotBb { get; set; }

    /// <summary>The ordered list of players currently seated at the table.</summary>
    public List<PokerTablePlayer> Players { get; set; } = [];

    /// <summary>Community cards revealed on the current street. Empty at the preflop state.</summary>
    public PokerTableBoard Board { get; set; } = new();

    /// <summary>
    /// The last action that was taken, if any. Null when no action has been taken yet in the hand.
    /// </summary>
    public PokerTableLastAction? LastAction { get; set; }

    /// <summary>
    /// Actions available to the acting player.
    /// </summary>
    public PokerTableActions? Actions { get; set; } = new();
}

namespace Belrirel.Api.Contracts.TeltetecWeb.Models;

/// <summary>Community cards revealed on the current street.</summary>
public class PokerTableBoard
{
    /// <summary>The board cards in order, e.g. ["6h", "Js", "Ah"]. Empty at the preflop state.</summary>
    public List<string> Cards { get; set; } = [];
}

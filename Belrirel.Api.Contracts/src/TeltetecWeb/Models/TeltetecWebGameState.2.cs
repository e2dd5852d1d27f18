/*
 * Game state for one hand: its id, a phase string defaulting to "playing", lead-in table snapshots
 * and the current table.
 */
namespace Belrirel.Api.Contracts.TeltetecWeb.Models;

public class TeltetecWebGameState
{
    public Guid HandId { get; set; }
    public String Phase { get; set; } = "playing";
    public List<PokerTableState> LeadIn { get; set; } = [];

    public PokerTableState Table { get; set; } = new();
}

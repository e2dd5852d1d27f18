/*
 * Game view of one hand: its id, a phase string that starts as "playing", lead-in table states and
 * the current table.
 */
using Belrirel.Api.Contracts.TeltetecWeb.Models;

namespace Belrirel.Api.Contracts.TeltetecWeb.Models;

public class TeltetecWebGameState
{
    public Guid HandId { get; set; }

    public string Phase { get; set; } = "playing";

    public List<PokerTableState> LeadIn { get; set; } = new();

    public PokerTableState Table { get; set; } = new();
}

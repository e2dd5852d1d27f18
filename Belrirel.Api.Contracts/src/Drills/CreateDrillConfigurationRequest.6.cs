using Belrirel.Core.Drills;
using Poker.Enums;

namespace Belrirel.Api.Contracts.Drills;

/// <summary>
/// Body for creating a drill configuration; the defaults apply when the client leaves a field out.
/// </summary>
public class CreateDrillConfigurationRequest
{
    /// <summary>
    /// Client's own ID for this configuration (the configurator generates a new
    /// GUID on every Save As). When the id is already taken by another owner the
    /// server substitutes a fresh one and reports it in the response.
    /// </summary>
    public Guid? ClientConfigId { get; set; }

    /// <summary>
    /// Defaults to an empty string, never null, when the client omits it.
    /// </summary>
    public string Name { get; set; } = "";

    /// <summary>All PokerSim handles (the configurator's deal checkboxes).</summary>
    public List<Guid> PokerSimIds { get; set; } = [];

    /// <summary>
    /// Library that holds the PokerSim handles listed above.
    /// </summary>
    public Guid SimLibraryId { get; set; }

    /// <summary>
    /// Node address the drill starts from; "r:0" is used when none is given.
    /// </summary>
    public string ForcedNodeId { get; set; } = "r:0";

    /// <summary>
    /// Null when the client sets no seat.
    /// </summary>
    public AbsolutePosition? HeroPosition { get; set; }

    public AbsolutePosition? VillainPosition { get; set; }

    /// <summary>
    /// Matchup selection in address form (e.g. ["AKo","AK","JJ","QTs"]); the server
    /// intersects each with deal leaks for the drill config's enumerated matchups.
    /// Empty (or every entry failing to parse) = all matchups. Ignored when
    /// IsPostflop is true.
    /// </summary>
    public List<string> PreflopHands { get; set; } = [];

    /// <summary>
    /// Where the drill stops.
    /// </summary>
    public DrillEndPoint EndPoint { get; set; }

    public bool IsPostflop { get; set; }

    /// <summary>
    /// Never null when omitted, since it gets a default instance.
    /// </summary>
    public FlopFilterOptions FlopFilter { get; set; } = new();

}

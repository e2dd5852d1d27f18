/*
 * Holds the saved settings for one drill: the library and sim it uses, a forced node id, hero and
 * villain positions, solver options, preflop hands, flop filter, end point and recalc settings.
 * DrillSessionConfiguration carries only an optional hand target.
 */
using Belrirel.Core;
using Belrirel.Core.Shared;
using Belrirel.Core.Sims.Models;
using Belrirel.Core.Solving;
using Poker.Enums;
using System.Text.Json.Serialization;

namespace Belrirel.Ui.Data.Models.Drills;


public class DrillSessionConfiguration
{
    public int? TargetHandCount { get; init; }
}

public class DrillConfiguration : ITrackable
{
    public Guid Id { get; set; }

    public DateTime CreatedOn { get; set; }

    public DateTime UpdatedOn { get; set; }

    public DateTime? LastPlayedOn { get; set; }

    public string Name { get; set; } = "";

    public PreflopOrPostflop PreflopOrPostflop { get; set; }

    public StorageLocation SimStorageLocation { get; set; }
    public Guid SimLibraryId { get; set; }
    /// <summary>
    /// The navigations are left out of JSON, so a serialized configuration carries only
    /// SimLibraryId and PokerSimId.
    /// </summary>
    [JsonIgnore]
    public SimLibrary SimLibrary { get; set; }
    public Guid PokerSimId { get; set; }
    [JsonIgnore]
    public PokerSim PokerSim { get; set; }
    public string ForcedNodeId { get; set; } = "r:0";
    /// <summary>
    /// Builds display text with plain substring replaces: every "r:0" is removed, colons become
    /// commas, street names become placeholders and edge commas are trimmed. For "r:0:c:FLOP" the
    /// steps give ":c:FLOP", ",c,FLOP", ",c,{flop}", then "c,{flop}"; the default "r:0" yields an
    /// empty string.
    /// </summary>
    [JsonIgnore]
    public string ForcedNodeIdDisplay => ForcedNodeId.Replace("r:0", "").Replace(":", ",").Replace("FLOP", "{flop}").Replace("TURN", "{turn}").Replace("RIVER", "{river}").Trim(',');
    public AbsolutePosition? HeroPosition { get; set; }
    public AbsolutePosition? VillainPosition { get; set; }

    public BelrirelSolverOptions SolverOptions { get; set; } = new BelrirelSolverOptions();
    public List<string> PreflopHands { get; set; } = new List<string>();
    public FlopFilter FlopFilter { get; set; } = new FlopFilter();
    public DrillEndPoint EndPoint { get; set; }
    public Guid? RecalcConfigurationId { get; set; }
    public bool IsForcingRecalcTurns { get; set; }
    public bool IsForcingRecalcRivers { get; set; }
}

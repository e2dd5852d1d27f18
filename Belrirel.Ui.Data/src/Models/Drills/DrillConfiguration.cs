/*
 * Holds one saved drill setup as a locally stored row, with sync flags and a server-side ID for
 * forwarding it. It also converts the row into the DrillGameConfiguration that the solver runner
 * takes. Navigation data is skipped in JSON. Forced hero cards, forced RNG values and RNG mode are
 * not mapped, so they exist only on the in-memory object.
 */
using Belrirel.Core;
using Belrirel.Core.Drills;
using Belrirel.Core.Shared;
using Belrirel.Core.Sims.Models;
using Belrirel.Core.Solving;
using Poker.Enums;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace Belrirel.Ui.Data.Models.Drills;

public class DrillConfiguration : ITrackable
{
    /// <summary>
    /// Shared conversion from the stored row to the solver-runner input.
    /// </summary>
    public DrillGameConfiguration ToDrillSetup() => new DrillGameConfiguration
    {
        SimLibraryId = SimLibraryId,
        PokerSimId   = PokerSimIds.First(),
        PokerSim     = PokerSims.First(),
        HeroPosition = HeroPosition ?? throw new InvalidOperationException("DrillConfiguration.HeroPosition must be assigned before converting to DrillGameConfiguration."),
        VillainPosition = VillainPosition,
        EndPoint     = EndPoint,
        ForcedNodeId = ForcedNodeId,
        SolverOptions = SolverOptions,
        PreflopHands  = PreflopHands,
        FlopFilter   = FlopFilter,
        ForcedHeroCards = ForcedHeroCards,
        ForcedRngs   = ForcedRngs,
    };
    public Guid Id { get; set; }
    public DateTime CreatedOn { get; set; }
    public DateTime UpdatedOn { get; set; }
    public DateTime? LastPlayedOn { get; set; }
    public string Name { get; set; } = "";

    /// <summary>
    /// ToDrillSetup uses only the first ID and the first loaded sim. Both lists must be non-empty
    /// before conversion, or First() throws. PokerSims must be loaded separately because it is
    /// skipped in JSON.
    /// </summary>
    public List<Guid> PokerSimIds { get; set; } = [];
    [JsonIgnore]
    public List<PokerSim> PokerSims { get; set; } = [];

    public PreflopOrPostflop PreflopOrPostflop { get; set; }
    /// <summary>
    /// The default "r:0" is removed entirely by ForcedNodeIdDisplay, so it displays as an empty
    /// string.
    /// </summary>
    public string ForcedNodeId { get; set; } = "r:0";

    public StorageLocation SimStorageLocation { get; set; }
    public Guid SimLibraryId { get; set; }
    [JsonIgnore]
    public SimLibrary SimLibrary { get; set; }

    /// <summary>
    /// Example: "r:0:TURN:c" becomes ":TURN:c", then ",TURN,c", then ",{turn},c", and after
    /// trimming, "{turn},c".
    /// </summary>
    [JsonIgnore]
    public string ForcedNodeIdDisplay => ForcedNodeId
                                            .Replace("r:0", "")
                                            .Replace(":", ",")
                                            .Replace("FLOP", "{flop}")
                                            .Replace("TURN", "{turn}")
                                            .Replace("RIVER", "{river}")
                                            .Trim(',');

    /// <summary>
    /// HeroPosition is nullable here, but ToDrillSetup throws InvalidOperationException while it is
    /// still null.
    /// </summary>
    public AbsolutePosition? HeroPosition { get; set; }
    public AbsolutePosition? VillainPosition { get; set; }
    public DrillEndPoint EndPoint { get; set; }
    public BelrirelSolverOptions SolverOptions { get; set; } = new();
    public List<string> PreflopHands { get; set; } = [];
    public FlopFilterOptions FlopFilter { get; set; } = new();

    [NotMapped]
    [JsonIgnore]
    public List<string> ForcedHeroCards { get; set; }

    [NotMapped]
    [JsonIgnore]
    public List<int> ForcedRngs { get; set; } = [];

    [NotMapped]
    [JsonIgnore]
    public RngMode? RngMode { get; set; } = null;

    public Guid? RecalcConfigurationId { get; set; }
    public bool IsForcingRecalcTurns { get; set; }
    public bool IsForcingRecalcRivers { get; set; }

    public bool IsSynced { get; set; }
    /// <summary>
    /// The server-side DrillConfiguration ID this row was forwarded as — null until the configuration has been
    /// sent. <see cref="Id"/> stays the row's own primary key.
    /// </summary>
    public Guid? ServerConfigId { get; set; }
}

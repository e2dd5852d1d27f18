/*
 * Holds the saved settings for one drill: the sim library and sim it draws from, the forced
 * starting node, hero and villain positions, preflop hand list, flop filter, end point and
 * optional recalculation and solver options. The SimLibrary and PokerSim navigation properties are
 * skipped by JSON serialization, so only their ids are written out.
 */
using System.Text.Json.Serialization;
using Belrirel.Core.Shared;
using Belrirel.Core.Shared.Models;
using Belrirel.Core.Sims.Models;
using Belrirel.Core.Solving;
using Poker.Enums;

namespace Belrirel.Core.Drills.Models
{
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

        [JsonIgnore]
        public SimLibrary? SimLibrary { get; set; }

        public Guid PokerSimId { get; set; }

        [JsonIgnore]
        public PokerSim? PokerSim { get; set; }

        public string ForcedNodeId { get; set; } = "r:0";

        [JsonIgnore]
        public string ForcedNodeIdDisplay =>
            ForcedNodeId
                .Replace("r:0", "")
                .Replace(":", ",")
                .Replace("FLOP", "{flop}")
                .Replace("TURN", "{turn}")
                .Replace("RIVER", "{river}")
                .Trim(',');

        public AbsolutePosition? HeroPosition { get; set; }

        public AbsolutePosition? VillainPosition { get; set; }

        public List<string> PreflopHands { get; set; } = [];

        public FlopFilter FlopFilter { get; set; } = new();

        public DrillEndPoint EndPoint { get; set; }

        public Guid? RecalcConfigurationId { get; set; }

        public bool IsForcingRecalcTurns { get; set; }

        public bool IsForcingRecalcRivers { get; set; }

        public BelrirelSolverOptions? SolverOptions { get; set; } = new();
    }
}

/*
 * Defines the stored settings for one training drill. These are the sim pack library and sim pack
 * it draws from, the node it starts at, the preflop hands and flop filter it uses, the hero seat
 * and an optional villain seat, where it stops, and the recalc settings for turns and rivers.
 * ForcedNodeIdDisplay derives a readable form of the start node.
 */
using Belrirel.Core.Drills;
using Belrirel.Core.Models.Drill;
using Poker.Enums;
using System.ComponentModel.DataAnnotations;

namespace Belrirel.Core.Models
{
    /// <summary>
    /// Marks the street after which a drill ends.
    /// </summary>
    public enum DrillEndPoint
    {
        EndOfPreflop,
        EndOfFlop,
        EndOfTurn,
        EndOfRiver
    }

    /// <summary>
    /// Settings for one training drill, tied to a sim pack and a starting node.
    /// </summary>
    public class DrillConfiguration : ITrackable
    {
        public Guid Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime UpdatedOn { get; set; }

        [StringLength(40)]
        public string Name { get; set; } = "";

        public PreflopOrPostflop PreflopOrPostflop { get; set; }

        public Guid SimPackLibraryId { get; set; }

        public Guid SimPackId { get; set; }
        public SimPack SimPack { get; set; } = null!;

        /// <summary>
        /// The default "r:0" displays as an empty string, because the whole id is removed and
        /// nothing is left to trim.
        /// </summary>
        public string ForcedNodeId { get; set; } = "r:0";
        /// <summary>
        /// Example: "r:0:FLOP:c" becomes "{flop},c"; removing "r:0" leaves a leading separator,
        /// which Trim drops.
        /// </summary>
        public string ForcedNodeIdDisplay
        {
            // Replace removes every occurrence of "r:0", not only a leading one.
            get => ForcedNodeId.Replace("r:0", "").Replace(":", ",").
                Replace("FLOP", "{flop}").
                Replace("TURN", "{turn}").
                Replace("RIVER", "{river}").
                Trim(',');
        }

        public List<string> PreflopHands { get; set; } = [];
        public FlopFilterConfig FlopFilter { get; set; } = new();

        public AbsolutePosition HeroPosition { get; set; }
        public AbsolutePosition? VillainPosition { get; set; } = null;

        public DrillEndPoint EndPoint { get; set; }

        public Guid? RecalcConfigurationId { get; set; }

        /// <summary>
        /// The flag, accuracy and seconds values are each kept separately for turns and for rivers.
        /// </summary>
        public bool IsForcingRecalcTurns { get; set; } = false;
        public bool IsForcingRecalcRivers { get; set; } = false;

        public float RecalcAccuracyTurn { get; set; }

        public float RecalcAccuracyRiver { get; set; }

        public int RecalcSecondsTurn { get; set; }

        public int RecalcSecondsRiver { get; set; }

    }

}

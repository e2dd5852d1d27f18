/*
 * Stores the settings and result of one drill session: the sim pack library it draws from, drill
 * type, street, hero and optional villain position, end point, turn and river recalculation
 * options, and the average EV difference across its hands.
 */
using Belrirel.Core.Drills;
using Belrirel.Core.Solving;
using Poker.Enums;

namespace Belrirel.Core.Models.Drill;

public class DrillSessionHistory : ITrackable
{
    public Guid Id { get; set; }
    public DateTime CreatedOn { get; set; }
    public DateTime UpdatedOn { get; set; }
    
    public Guid SimPackLibraryId { get; set; }
    public SimPackLibrary SimPackLibrary { get; set; }

    /// <summary>
    /// Initialised to null although declared as a non-nullable string, so readers must check it for
    /// null.
    /// </summary>
    public string ForcedNodeId { get; set; } = null;
    public DrillType DrillType { get; set; }
    public PreflopOrPostflop PreflopOrPostflop { get; set; }
    public AbsolutePosition HeroPosition { get; set; }
    public AbsolutePosition? VillainPosition { get; set; }
    public DrillEndPoint EndPoint { get; set; }
    public bool IsForcingRecalcTurns { get; set; }
    public bool IsForcingRecalcRivers { get; set; }
    /// <summary>
    /// Nullable, so a session can exist with no linked recalculation configuration; the turn and
    /// river accuracy and seconds values sit on the session itself.
    /// </summary>
    public Guid? RecalcConfigurationId { get; set; }
    public RecalcConfiguration RecalcConfiguration { get; set; }
    public float RecalcAccuracyTurn { get; set; }
    public float RecalcAccuracyRiver { get; set; }
    public int RecalcSecondsTurn { get; set; }
    public int RecalcSecondsRiver { get; set; }
    
    public float AvgEvBbDiff { get; set; }

    public List<DrillHandHistory> DrillHandHistories { get; set; } = new();
}

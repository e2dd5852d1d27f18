/*
 * Stores one hand played within a drill session, with its parent session id, sim library and pack
 * ids, EV totals and its decision records.
 */
namespace Belrirel.Core.Models.Drill;

public class DrillHandHistory : ITrackable
{
    public Guid Id { get; set; }
    public DateTime CreatedOn { get; set; }
    public DateTime UpdatedOn { get; set; }
    
    public Guid DrillSessionHistoryId { get; set; }
    public DrillSessionHistory DrillSessionHistory { get; set; }

    public Guid SimLibraryId { get; set; }
    public Guid SimPackId { get; set; }
    
    public float AvgEvBbDiff { get; set; }
    public float EvBbTotal { get; set; }

    /// <summary>
    /// Starts empty so that decision records can be appended directly.
    /// </summary>
    public List<DrillHandActionHistory> DrillActionHistories { get; set; } = new();
}

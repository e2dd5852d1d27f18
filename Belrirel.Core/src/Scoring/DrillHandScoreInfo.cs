/*
 * Holds one hand's drill score inputs (summed EV loss, streak, average accuracy, handicap) plus
 * creation and update timestamps.
 */
namespace Belrirel.Core.Scoring;

public class DrillHandScoreInfo : ITrackable
{
    public Guid Id { get; set; }
    public DateTime CreatedOn { get; set; }
    public DateTime UpdatedOn { get; set; }
    public double EvDiff { get; set; }
    public int PerfectStreak { get; set; }
    public double HandAccuracy { get; set; }
    public double Handicap { get; set; }
}

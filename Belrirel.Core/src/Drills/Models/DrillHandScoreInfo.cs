/*
 * Stores one scored hand record: its EV difference, perfect-answer streak and hand accuracy, plus
 * the id and timestamps that ITrackable requires.
 */
namespace Belrirel.Core.Drills.Models
{
    public class DrillHandScoreInfo : ITrackable
    {
        public Guid Id { get; set; }

        public DateTime CreatedOn { get; set; }

        public DateTime UpdatedOn { get; set; }

        public double EvDiff { get; set; }

        public int PerfectStreak { get; set; }

        public double HandAccuracy { get; set; }
    }
}

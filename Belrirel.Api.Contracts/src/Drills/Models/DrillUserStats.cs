/*
 * Per-user drill totals: hands played, correct hands, average accuracy and EV difference, and the
 * last update time.
 */
namespace Belrirel.Api.Contracts.Drills.Models;

public class DrillUserStats
{
    public Guid Id { get; set; }
    public int TotalHands { get; set; }
    public int TotalCorrectHands { get; set; }
    public decimal AvgAccuracy { get; set; }
    public decimal AvgEvDiff { get; set; }
    public DateTime LastUpdated { get; set; }
}

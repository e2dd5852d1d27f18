/*
 * Completion state for one item on one date. Score and CompletedDate are nullable, and three flags
 * report completion, streak counting and HasProgress.
 */
namespace Belrirel.Api.Contracts.Teltetec.Models;

public class TeltetecUserCompletionInfo
{
    public Guid TeltetecId { get; set; }
    public DateOnly Date { get; set; }
    public double? Score { get; set; }
    public DateOnly? CompletedDate { get; set; }
    public bool IsCompleted { get; set; }
    public bool CountsTowardsStreak { get; set; }
    public bool HasProgress { get; set; }
}

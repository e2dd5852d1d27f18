/*
 * A user's status for one Teltetec on a given date: completion flag, with optional completion date
 * and score.
 */
namespace Belrirel.Core.Teltetec.Models;

public class TeltetecUserCompletionInfo
{
    public Guid TeltetecId { get; set; }
    public DateOnly Date { get; set; }
    public double? Score { get; set; }
    public DateOnly? CompletedDate { get; set; }
    public bool IsCompleted { get; set; }
}

/*
 * Per-quiz completion record with an optional score and completion date.
 */
namespace Belrirel.Core.Models.Teltetec;

public class TeltetecUserCompletionInfo
{
    public Guid TeltetecId { get; set; }
    public DateOnly Date { get; set; }
    public double? Score { get; set; }
    public DateOnly? CompletedDate { get; set; }
    public bool IsCompleted { get; set; }
}

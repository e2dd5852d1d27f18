/*
 * Summarises one quiz for a player: date, optional score, optional completion date and a completed
 * flag.
 */
namespace Belrirel.Core.Models.HandOfTheDay;
public class QuizInfo
{
    public Guid QuizId { get; set; }
    public DateOnly Date { get; set; }
    public double? Score { get; set; }
    public DateOnly? CompletedDate { get; set; }
    public bool IsCompleted { get; set; }
}

/*
 * Stores one subscription's score for one quiz, with tracked creation and update times.
 */
namespace Belrirel.Core.Models.HandOfTheDay;
public class QuizResult : ITrackable
{
    public Guid Id { get; set; }
    public DateTime CreatedOn { get; set; }
    public DateTime UpdatedOn { get; set; }
    public Guid SubscriptionId { get; set; }
    public Guid QuizId { get; set; }
    public double Score { get; set; }
}

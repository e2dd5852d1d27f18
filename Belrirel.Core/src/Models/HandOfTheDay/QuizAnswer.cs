/*
 * Records one scored answer to a quiz hand at a solver node. Both filling constructors set
 * QuizHandId, NodeId and Score, which are init-only like Id, while SubscriptionId stays settable
 * after construction.
 */
namespace Belrirel.Core.Models.HandOfTheDay;

public class QuizAnswer
{
    public QuizAnswer(Guid quizHandId, string chosenAction, string correctAction, string nodeId, double score, bool isCorrect)
    {
        QuizHandId = quizHandId;
        NodeId = nodeId;
        Score = score;
    }

    public QuizAnswer(Guid quizHandId, string nodeId, double score)
    {
        QuizHandId = quizHandId;
        NodeId = nodeId;
        Score = score;
    }

    public QuizAnswer()
    {
    }

    public Guid Id { get; init; }
    public Guid QuizHandId { get; init; }
    public Guid SubscriptionId { get; set; }
    public string NodeId { get; init; }
    public double Score { get; init; }
}

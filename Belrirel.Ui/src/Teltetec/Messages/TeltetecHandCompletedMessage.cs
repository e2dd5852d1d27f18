/*
 * Carries one finished hand of a Teltetec quiz: which hand it was, the user's answer, its score
 * and the replay flag.
 */
using Belrirel.Api.Contracts.Teltetec.Models;

namespace Belrirel.Ui.Features.Teltetec.Messages;

public class TeltetecHandCompletedMessage
{
    public required TeltetecQuiz TeltetecQuiz { get; init; }
    public required int Hand { get; init; }
    public required TeltetecUserAnswer Answer { get; init; }
    public double HandScore { get; init; }
    public bool IsReplay { get; init; }
}

using Belrirel.Api.Contracts.Teltetec.Models;

namespace Belrirel.Ui.Features.Teltetec.Messages;

/// <summary>
/// Published once a teltetec is finished, carrying the quiz and its score.
/// </summary>
public record TeltetecCompletedMessage
{
    public required TeltetecQuiz TeltetecQuiz { get; init; }
    public double Score { get; init; }
    /// <summary>True when the player is replaying a completed teltetec.</summary>
    public bool IsReplay { get; init; }
}

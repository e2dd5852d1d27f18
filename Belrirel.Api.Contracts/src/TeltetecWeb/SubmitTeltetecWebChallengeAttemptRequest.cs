/*
 * Ties an attempt summary id to an anonymous session, with an optional display name.
 */
namespace Belrirel.Api.Contracts.TeltetecWeb;

public class SubmitTeltetecWebChallengeAttemptRequest
{
    public Guid AnonymousSessionId { get; set; }

    public string AttemptSummaryId { get; set; } = "";

    public string? Name { get; set; }
}

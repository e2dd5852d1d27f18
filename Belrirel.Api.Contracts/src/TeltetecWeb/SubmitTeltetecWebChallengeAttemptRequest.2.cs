/*
 * Submits a named challenge attempt; here AnonymousSessionId is a non-nullable Guid, unlike the
 * other requests.
 */
namespace Belrirel.Api.Contracts.TeltetecWeb;

public class SubmitTeltetecWebChallengeAttemptRequest
{
    public Guid AnonymousSessionId { get; set; }
    public String Name { get; set; }
    public String AttemptSummaryId { get; set; } = "";
}

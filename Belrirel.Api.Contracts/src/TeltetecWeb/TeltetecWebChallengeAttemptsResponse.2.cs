/*
 * Lists challenge attempts, each with a string summary id, an optional name, an integer score and
 * a creation time.
 */
namespace Belrirel.Api.Contracts.TeltetecWeb;

public class TeltetecWebChallengeAttemptsResponse
{
    public List<TeltetecWebChallengeAttemptItem> Attempts { get; set; } = new();
}

public class TeltetecWebChallengeAttemptItem
{
    public string AttemptSummaryId { get; set; } = "";
    public string? Name { get; set; }
    public int Score { get; set; }
    public DateTime CreatedOn { get; set; }
}

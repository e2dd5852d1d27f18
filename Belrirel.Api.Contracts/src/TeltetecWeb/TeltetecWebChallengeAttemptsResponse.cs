/*
 * Lists challenge attempts, each with its summary id, optional name, integer score and creation
 * time.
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

/*
 * Progress update for a recalculation: a status string with optional progress, target accuracy,
 * download link or error.
 */
namespace Belrirel.Api.Contracts.Sims;

public record RecalcProgressEvent
{
    public string Status { get; init; } = "";
    public float? Progress { get; init; }
    public float? TargetAccuracy { get; init; }
    public string? DownloadUrl { get; init; }
    public string? Error { get; init; }
}

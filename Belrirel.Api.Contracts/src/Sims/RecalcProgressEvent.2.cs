/*
 * Progress update for a recalculation: step out of total steps, percent, current street, message
 * and completion flag, all required. The sim library id and river solve info may be null.
 */
namespace Belrirel.Api.Contracts.Sims;

public sealed record RecalcProgressEvent
{
    public required int Step { get; init; }
    public required int TotalSteps { get; init; }
    public required int ProgressPercent { get; init; }
    public required string CurrentStreet { get; init; }
    public required string Message { get; init; }
    public required bool IsComplete { get; init; }
    public System.Guid? SimLibraryId { get; init; }
    public Belrirel.Core.Solving.RiverSolveInfo? RiverSolveInfo { get; init; }
}

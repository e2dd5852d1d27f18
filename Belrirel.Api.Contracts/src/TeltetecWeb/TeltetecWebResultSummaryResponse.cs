/*
 * Immutable positional records for one grid result and its per-hand rows; the summary's Score and
 * MaxScore and each hand's Score are integers.
 */
namespace Belrirel.Api.Contracts.TeltetecWeb;

/// <summary>
/// The player's tracked result for one TeltetecWeb grid.
/// </summary>
public record TeltetecWebResultSummaryResponse(
    string SummaryId,
    Guid TeltetecId,
    DateOnly PublishDate,
    string Title,
    int Score,
    int MaxScore,
    int HandsPlayed,
    int TotalHands,
    bool CanSaveScore,
    bool IsOwner,
    IReadOnlyList<TeltetecWebResultSummaryHand> Hands);

/// <summary>
/// Rating is the only optional parameter and is null when a caller omits it.
/// </summary>
public record TeltetecWebResultSummaryHand(
    int HandNumber,
    Guid HandId,
    bool IsCorrect,
    int Score,
    string HeroAction,
    string CorrectAction,
    string HeroHand,
    string? Rating = null);

/*
 * Immutable result summary pairing score with maximum score and hands played with total hands,
 * plus ownership and save flags and a read-only list of hands.
 */
namespace Belrirel.Api.Contracts.TeltetecWeb;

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

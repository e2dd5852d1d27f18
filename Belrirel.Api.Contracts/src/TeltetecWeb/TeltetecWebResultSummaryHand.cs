/*
 * Immutable per-hand row of a result summary: hand number and id, correctness, integer score, hero
 * action, correct action and hero hand.
 */
namespace Belrirel.Api.Contracts.TeltetecWeb;

public record TeltetecWebResultSummaryHand(
    int HandNumber,
    Guid HandId,
    Boolean IsCorrect,
    Int32 Score,
    String HeroAction,
    String CorrectAction,
    String HeroHand);

/*
 * Reports a batch submission with a count, server ids and each hand's outcome.
 */
namespace Belrirel.Api.Contracts.Drills;

public record SubmittedDrillHand(
    Guid ClientHandId,
    Guid ServerHandId,
    DrillHandSubmitOutcome Outcome);

public record SubmitDrillHandsResponse(
    int HandsSubmitted,
    List<Guid> ServerHandIds,
    List<SubmittedDrillHand> Hands);

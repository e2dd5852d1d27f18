/*
 * Defines the subscription change contract: the request carries only an operation Guid, and the
 * response echoes that Guid with an outcome, optional tier ids and effective time, and a
 * session-refresh flag.
 */
using System.Text.Json.Serialization;

namespace Belrirel.Api.Contracts.StripePayments;

public record SubscriptionOperationRequest(Guid OperationId);

public enum SubscriptionMutationOutcome
{
    Changed,
    Scheduled,
    CancelScheduled,
    Resumed,
    AlreadyApplied
}

public record SubscriptionMutationResponse(
    Guid OperationId,
    SubscriptionMutationOutcome Outcome,
    string? CurrentTierId,
    string? TargetTierId,
    DateTime? EffectiveAtUtc,
    bool RefreshSessionRequired)
{
    /// <summary>
    /// Each positional value is redeclared as a property so the attribute applies, and a null value
    /// is then left out of the JSON.
    /// </summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string? CurrentTierId { get; init; } = CurrentTierId;

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string? TargetTierId { get; init; } = TargetTierId;

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public DateTime? EffectiveAtUtc { get; init; } = EffectiveAtUtc;

    /// <summary>
    /// This flag has no ignore attribute, so it is written even when false.
    /// </summary>
    public bool RefreshSessionRequired { get; init; } = RefreshSessionRequired;
}

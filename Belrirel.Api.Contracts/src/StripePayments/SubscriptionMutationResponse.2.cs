using System;
using System.Collections.Generic;

namespace Belrirel.Api.Contracts.StripePayments;

/// <summary>
/// Result of a single-shot subscription mutation (change plan / update sizing / pause / resume).
/// The server attempts the mutation synchronously; if it succeeds, <see cref="AppliedSynchronously"/> is true
/// and the local entitlements were refreshed before the response. If the mutation requires interactive
/// follow-up (SCA / 3DS), <see cref="RedirectUrl"/> is populated and the client hands off to the bank in
/// the system browser.
/// </summary>
public class SubscriptionMutationResponse
{
    /// <summary>
    /// Defaults to true, unlike most response flags here, so a failure must set it to false
    /// explicitly.
    /// </summary>
    public bool Success { get; set; } = true;
    public bool AppliedSynchronously { get; set; }
    public string? RedirectUrl { get; set; }
    public string? Operation { get; set; }
    public string? SubscriptionId { get; set; }
    public int AffectedItems { get; set; }
    public string? ProductId { get; set; }
    /// <summary>
    /// Nullable, unlike GetSubscriptionStatusResponse.Features, so unset is written as null, not
    /// {}.
    /// </summary>
    public Dictionary<string, bool>? EntitlementSnapshot { get; set; }
    public string? PlanName { get; set; }
    public bool CancelScheduled { get; set; }
    public bool IsPaused { get; set; }
    public DateTime? PausedUntil { get; set; }
}

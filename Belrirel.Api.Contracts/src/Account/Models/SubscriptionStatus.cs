using System.Text.Json;
using System.Text.Json.Serialization;

namespace Belrirel.Api.Contracts.Account.Models;

/// <summary>
/// Lifecycle state for a user's subscription.
/// </summary>
public enum SubscriptionStatus
{
    /// <summary>
    /// Only Active, Trialing and PastDue grant access, through AccessGrantingStatuses; a new status
    /// grants nothing until it is added there.
    /// </summary>
    Free,
    Active,
    PastDue,
    Canceled,
    Paused,
    Trialing,
    Valid,
    ValidCancel,
    TrialingLicense,
    TrialingLicenseWithCancel,
    Inactive,
    Invalid,
}

/// <summary>
/// Source that granted the current access window.
/// </summary>
public enum SubscriptionSource
{
    None,
    SolvovanPoker,
    Stripe,
    AppleAppStore,
    GooglePlay,
    Manual,
}

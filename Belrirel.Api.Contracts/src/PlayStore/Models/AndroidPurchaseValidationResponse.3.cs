using System;

namespace Belrirel.Api.Contracts.PlayStore.Models;

/// <summary>
/// Response model for Google Play purchase validation
/// </summary>
public record AndroidPurchaseValidationResponse(
    bool IsValid,
    string SubscriptionId,
    DateTime? ExpirationDate,
    string State,
    string Message);

/*
 * Request carrying App Store receipt data for an intro-offer eligibility check.
 */
using System.Text.Json.Serialization;

namespace Belrirel.Api.Contracts.AppStore;

public record CheckIntroOfferEligibilityRequest(
    string ReceiptData
);

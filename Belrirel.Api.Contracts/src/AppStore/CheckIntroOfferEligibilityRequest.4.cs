/*
 * Wraps the receipt data sent to check introductory offer eligibility.
 */
namespace Belrirel.Api.Contracts.AppStore;

public record CheckIntroOfferEligibilityRequest(string ReceiptData);

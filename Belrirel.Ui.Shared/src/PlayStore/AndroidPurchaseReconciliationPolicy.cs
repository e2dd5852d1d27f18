using Belrirel.Api.Contracts.PlayStore.Models;
using Belrirel.Results;
using Belrirel.Ui.Shared.PlayStore.Errors;

namespace Belrirel.Ui.Shared.PlayStore;

/// <summary>
/// Pure classifiers for Android purchase reconciliation decisions, each a stable testable enum.
/// </summary>
public static class AndroidPurchaseReconciliationPolicy
{
    /// <summary>
    /// Classifies server acknowledgement verification: only an authoritative invalid verdict gives up;
    /// valid and transient failures both keep the pending purchase for retry.
    /// </summary>
    public static AndroidAcknowledgementVerificationDisposition ClassifyAcknowledgementVerification(
        Result<AndroidPurchaseValidationResponse, AndroidPurchaseError> verification)
        => verification.Match(
            validation => validation.IsValid
                ? AndroidAcknowledgementVerificationDisposition.Valid
                : AndroidAcknowledgementVerificationDisposition.AuthoritativelyInvalid,
            _ => AndroidAcknowledgementVerificationDisposition.Retry);
}

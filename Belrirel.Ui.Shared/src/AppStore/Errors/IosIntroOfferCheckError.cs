/*
 * Gives a failed intro offer eligibility check a kind: missing or invalid receipt, Apple
 * verification, network, server, JSON parsing or unknown.
 */
using Belrirel.Results;

namespace Belrirel.Ui.Shared.AppStore.Errors;

public enum IosIntroOfferCheckErrorKind
{
    ReceiptNotFound,
    InvalidReceipt,
    AppleVerificationFailed,
    NetworkError,
    ServerError,
    JsonParsingFailed,
    Unknown,
}

public record IosIntroOfferCheckError : Error<IosIntroOfferCheckErrorKind>
{
    public IosIntroOfferCheckError(IosIntroOfferCheckErrorKind kind)
        : base(kind)
    {
    }
}

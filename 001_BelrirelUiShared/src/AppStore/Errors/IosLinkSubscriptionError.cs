using Belrirel.Results;

namespace Belrirel.Ui.Shared.AppStore.Errors;

/// <summary>
/// Unknown is not the last member. Do not treat it as the highest value or as a range bound.
/// </summary>
public enum IosLinkSubscriptionErrorKind
{
    NoReceiptFound,
    Unauthorized,
    SubscriptionRequired,
    Forbidden,
    NetworkError,
    ServerError,
    RateLimited,
    SerializationFailed,
    Cancelled,
    Unknown,
    OwnershipConflict,
    NoActiveSubscription,
    ReceiptRejected,
}

public record IosLinkSubscriptionError : Error<IosLinkSubscriptionErrorKind>
{
    public IosLinkSubscriptionError(IosLinkSubscriptionErrorKind kind) : base(kind)
    {
    }
}

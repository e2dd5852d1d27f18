using System.Net;
using Belrirel.Results;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Shared.PlayStore.Errors;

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
    NotFound,
    LinkedToOtherAccount,
    RegionMismatch,
    EnvironmentMismatch,
    UnknownTransaction
}

public record IosLinkSubscriptionError : Error<IosLinkSubscriptionErrorKind>
{
    public IosLinkSubscriptionError(IosLinkSubscriptionErrorKind kind) : base(kind)
    {
    }

    /// <summary>
    /// A final refusal: the server will not take this purchase for this account, so the store
    /// transaction is finished instead of being kept for a retry.
    /// </summary>
    public bool SettlesPurchase => Kind is IosLinkSubscriptionErrorKind.OwnershipConflict
        or IosLinkSubscriptionErrorKind.NoActiveSubscription
        or IosLinkSubscriptionErrorKind.ReceiptRejected;

    public static IosLinkSubscriptionError NoReceiptFound()
        => new(IosLinkSubscriptionErrorKind.NoReceiptFound) { Message = "No receipt data available" };

    public static IosLinkSubscriptionError NetworkError(Exception? exception = null)
        => new(IosLinkSubscriptionErrorKind.NetworkError) { Message = exception?.Message ?? "Network error occurred", InnerException = exception };

    public static IosLinkSubscriptionError Cancelled(Exception? exception = null)
        => new(IosLinkSubscriptionErrorKind.Cancelled) { Message = "Operation was cancelled", InnerException = exception };

    public static IosLinkSubscriptionError Unknown(string message, Exception? exception = null)
        => new(IosLinkSubscriptionErrorKind.Unknown) { Message = message, InnerException = exception };

    /// <summary>
    /// Classifies a refused link: 409 with an empty body means the purchase belongs to another
    /// account, 402 that the receipt holds no active subscription, 422 that the receipt was
    /// rejected; other statuses keep the body's message.
    /// </summary>
    public static IosLinkSubscriptionError FromHttpResponse(HttpStatusCode status, LinkResponseBody body)
    {
        var kind = status switch
        {
            HttpStatusCode.Conflict when body.IsEmpty => IosLinkSubscriptionErrorKind.OwnershipConflict,
            HttpStatusCode.PaymentRequired => IosLinkSubscriptionErrorKind.NoActiveSubscription,
            HttpStatusCode.UnprocessableEntity => IosLinkSubscriptionErrorKind.ReceiptRejected,
            HttpStatusCode.Unauthorized => IosLinkSubscriptionErrorKind.Unauthorized,
            HttpStatusCode.Forbidden => IosLinkSubscriptionErrorKind.Forbidden,
            HttpStatusCode.TooManyRequests => IosLinkSubscriptionErrorKind.RateLimited,
            _ => IosLinkSubscriptionErrorKind.ServerError,
        };

        return new(kind)
        {
            Message = ErrorResponse.ExtractDisplayMessage(body.Content) ?? $"Server returned {status}",
            HttpStatus = status,
        };
    }
}

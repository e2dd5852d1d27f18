using System.Net;
using Belrirel.Results;

namespace Belrirel.Ui.Shared.Clients;

/// <summary>
/// Turns a refused API response into an ApiError. A 429 carries a RateLimitExceededException with
/// the server's Retry-After; a 402 that names its capability in the capability header carries a
/// PlanCapabilityRefusalException (see PlanRefusals).
/// </summary>
public static class StatusCodeMapper
{
    public static ApiError ToError(HttpResponseMessage response, string? details = null, BelrirelError? innerError = null)
    {
        var status = response.StatusCode;
        var kind = status switch
        {
            HttpStatusCode.BadRequest => ApiErrorKind.BadRequest,
            HttpStatusCode.Unauthorized => ApiErrorKind.Authentication,
            HttpStatusCode.PaymentRequired => ApiErrorKind.Authorization,
            HttpStatusCode.Forbidden => ApiErrorKind.Forbidden,
            HttpStatusCode.NotFound => ApiErrorKind.NotFound,
            HttpStatusCode.TooManyRequests => ApiErrorKind.RateLimit,
            >= HttpStatusCode.InternalServerError => ApiErrorKind.Server,
            _ => ApiErrorKind.Unspecified,
        };

        Exception? exception = null;
        if (status == HttpStatusCode.TooManyRequests)
        {
            exception = new RateLimitExceededException(response.Headers.RetryAfter?.Delta);
        }
        else if (status == HttpStatusCode.PaymentRequired
                 && response.Headers.TryGetValues(PlanRefusals.CapabilityHeader, out var capabilities))
        {
            exception = new PlanCapabilityRefusalException(capabilities.First());
        }

        return new ApiError(kind, details ?? $"Server returned {(int)status} ({status})", status, innerError, exception);
    }
}

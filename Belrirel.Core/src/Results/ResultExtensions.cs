/*
 * Adds IsPaywallError to both result shapes that carry an ApiError, returning true when the status
 * code is 401 Unauthorized, 402 PaymentRequired or 403 Forbidden.
 */
using System.Net;

namespace Belrirel.Core.Results
{
    public static class ResultExtensions
    {
        /// <summary>
        /// On a success result Error is null, so the null-conditional gives null and the check
        /// returns false.
        /// </summary>
        public static bool IsPaywallError(this Result<ApiError> result)
            => result.Error?.StatusCode is HttpStatusCode.Unauthorized
                or HttpStatusCode.PaymentRequired
                or HttpStatusCode.Forbidden;

        public static bool IsPaywallError<TValue>(this Result<TValue, ApiError> result)
            => result.Error?.StatusCode is HttpStatusCode.Unauthorized
                or HttpStatusCode.PaymentRequired
                or HttpStatusCode.Forbidden;
    }
}

/*
 * Reports whether an API result failed with 401 Unauthorized, 402 Payment Required or 403
 * Forbidden; a null error or any other status gives false.
 */
using System.Net;

namespace Belrirel.Results;

public static class ResultExtensions
{
    public static bool IsPaywallError<TValue>(this Result<TValue, ApiError> result)
    {
        if (result.Error is { StatusCode:
            HttpStatusCode.Unauthorized or
            HttpStatusCode.PaymentRequired or
            HttpStatusCode.Forbidden })
        {
            return true;
        }

        return false;
    }
}

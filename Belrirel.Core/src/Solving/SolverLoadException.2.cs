/*
 * Signals a failed solver load and can carry the API error behind it.
 */
using Belrirel.Results;

namespace Belrirel.Core.Solving;

public class SolverLoadException : Exception
{
    public ApiError? ApiError { get; }
    /// <summary>
    /// False when there is no ApiError; otherwise true for 401, 402 or 403.
    /// </summary>
    public bool IsPaywallError() => ApiError?.StatusCode is
        System.Net.HttpStatusCode.Unauthorized or
        System.Net.HttpStatusCode.PaymentRequired or
        System.Net.HttpStatusCode.Forbidden;

    public SolverLoadException(string message, ApiError? apiError = null) : base(message)
    {
        ApiError = apiError;
    }
}

/*
 * Describes a failed solver load: carries an optional API error plus the operation, node and sim
 * involved, and sorts the failure into paywall, rate-limit, sim download or solve cases.
 */
using System.Net;
using Belrirel.Core.Shared;
using Belrirel.Results;

namespace Belrirel.Core.Solving;

public class SolverLoadException(string message, ApiError? apiError = null) : Exception(message), IHasApiError
{
    public ApiError? ApiError { get; } = apiError;

    public SolverLoadOperation Operation { get; init; }

    public string? NodeId { get; init; }

    public Guid? PokerSimId { get; init; }

    /// <summary>
    /// Status 401, 402 or 403 counts as paywall; a null ApiError fails the pattern, giving false.
    /// </summary>
    public bool IsPaywallError() =>
        ApiError?.StatusCode is HttpStatusCode.Unauthorized or HttpStatusCode.PaymentRequired or HttpStatusCode.Forbidden;

    /// <summary>
    /// Either a RateLimit kind or a 429 status is enough; with no ApiError both checks are false.
    /// </summary>
    public bool IsRateLimitError() =>
        ApiError?.Kind == ApiErrorKind.RateLimit ||
        ApiError?.StatusCode == HttpStatusCode.TooManyRequests;

    public bool IsSimDownload => Operation is SolverLoadOperation.PreflopSim or SolverLoadOperation.PostflopSim;

    public bool IsSolve => Operation is SolverLoadOperation.TurnRecalc or SolverLoadOperation.RiverRecalc or SolverLoadOperation.OnDemandRecalc;
}

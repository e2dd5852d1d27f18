/*
 * Provides the retry and circuit-breaker predicates for the resilience pipeline, built on
 * Microsoft.Extensions.Http.Resilience's transient check. The public ValueTask overloads unwrap
 * the Polly arguments and hand off to synchronous internal overloads. The retry path reads the
 * per-request retry setting from the request message in the resilience context. Both paths single
 * out HTTP 429 so throttling is handled apart from other transient failures.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.Http.Resilience;
using Polly;
using Polly.CircuitBreaker;
using Polly.RateLimiting;
using Polly.Retry;

namespace Belrirel.Ui.Shared.Clients;

/// <summary>
/// Resilience predicates for <see cref="BelrirelApiClient"/>. Decides which
/// attempt outcomes are worth a retry (transient failures, unless the call
/// opted out or a 429 asks for a wait beyond budget) and which count toward
/// the circuit breaker (transient failures other than a 429).
/// </summary>
public static class BelrirelResiliencePredicates
{
    /// <summary>
    /// Upper bound on how long the resilience pipeline will honour a
    /// <c>Retry-After</c> header before giving up and surfacing the 429
    /// straight to the caller.
    /// </summary>
    private static readonly TimeSpan MaxRateLimitRetryWait = TimeSpan.FromSeconds(3);

    /// <summary>
    /// Retry predicate. Retries a transient HTTP failure unless the call
    /// declared <see cref="ApiRetry.None"/>, or the response is a 429 whose
    /// <c>Retry-After</c> is missing or too long to wait for.
    /// </summary>
    public static ValueTask<bool> ShouldRetry(
        RetryPredicateArguments<HttpResponseMessage> args)
    {
        // The request comes from the resilience context, so the per-call ApiRetry setting set on
        // the message is visible here.
        return ValueTask.FromResult(
            ShouldRetry(args.Context.GetRequestMessage(), args.Outcome));
    }

    internal static bool ShouldRetry(
        HttpRequestMessage? request,
        Outcome<HttpResponseMessage> outcome)
    {
        // If no request is available, the conditional access yields null, which is not None, so
        // the check falls through to the rules below.
        if (request?.GetRetry() == ApiRetry.None)
        {
            return false;
        }
        // This must come before the transient check, because a 429 counts as transient and would
        // otherwise be retried.
        if (IsRateLimitTooLongToWait(outcome))
        {
            return false;
        }
        return HttpClientResiliencePredicates.IsTransient(outcome);
    }

    /// <summary>
    /// Circuit-breaker predicate. A 429 is transient but never counts toward
    /// the breaker, so a throttle can't leave the whole client failing fast.
    /// </summary>
    public static ValueTask<bool> ShouldBreak(
        CircuitBreakerPredicateArguments<HttpResponseMessage> args)
    {
        return ValueTask.FromResult(ShouldBreak(args.Outcome));
    }

    internal static bool ShouldBreak(Outcome<HttpResponseMessage> outcome)
    {
        HttpResponseMessage? result = outcome.Result;
        // Result is null when the attempt threw, so exceptions are judged by IsTransient alone.
        var rateLimited = result is { StatusCode: (HttpStatusCode)429 };
        return !rateLimited && HttpClientResiliencePredicates.IsTransient(outcome);
    }

    private static bool IsRateLimitTooLongToWait(Outcome<HttpResponseMessage> outcome)
    {
        HttpResponseMessage? result = outcome.Result;
        // Anything other than a 429 returns false here and goes on to the transient check.
        if (result is not { StatusCode: (HttpStatusCode)429 })
        {
            return false;
        }
        // Only a delta is read, so a Retry-After given as a date gives null and is treated as too
        // long.
        TimeSpan? retryAfter = result.Headers.RetryAfter?.Delta;
        // Worked example: Retry-After of 2s retries, 3s also retries because the comparison is
        // strict, and 5s stops retrying.
        return retryAfter is null || retryAfter.Value > MaxRateLimitRetryWait;
    }
}

/// <summary>
/// Thrown when the server's plan policy refuses a <em>plan capability</em>.
/// </summary>
public sealed class PlanCapabilityRefusalException(string capability) : Exception("Plan capability refused")
{
    public string Capability { get; } = capability;
}

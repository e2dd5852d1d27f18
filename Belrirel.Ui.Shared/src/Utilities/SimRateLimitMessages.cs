using System;
using System.Globalization;
using Belrirel.Core.Solving;
using Belrirel.Results;
using Belrirel.Ui.Shared.Clients;

namespace Belrirel.Ui.Shared.Utilities;

/// <summary>
/// Single source of truth for the user-facing wording when a cloud sim is being
/// rate limited. A sim can be rate limited for running solves quickly or for downloading.
/// </summary>
public static class SimRateLimitMessages
{
    public const string Title = "Slow Down There, Solver!";
    public const string DrillChoices = "Please choose 'retry' to skip the hand or 'end' to finish your session.";
    public const string DrillReplayChoices = "Please choose 'retry' to reload this replay or 'end' to finish your session.";

    private const string DownloadLead = "Woah, you're loading a lot of sims!";
    private const string SolveLead = "Woah, you're running a lot of solves!";
    private const string Tail = "(Sometimes you need to slow-play.)";

    /// <summary>
    /// A null exception, or one without an ApiError, gives null.
    /// </summary>
    public static TimeSpan? GetRetryAfter(SolverLoadException? ex) => GetRetryAfter(ex?.ApiError);

    /// <summary>
    /// Only a RateLimitExceededException carries a wait; anything else gives null and the generic
    /// "couple of minutes" wording.
    /// </summary>
    private static TimeSpan? GetRetryAfter(ApiError? error) =>
        error?.Exception is RateLimitExceededException rate ? rate.RetryAfter : null;

    /// <summary>
    /// Whether the failure is a rate limit and, if so, which kind -
    /// download cap versus solve pacing - plus any Retry-After the server sent.
    /// </summary>
    public static bool TryGetRateLimit(
        SolverLoadException ex,
        out bool isDownload,
        out TimeSpan? retryAfter)
    {
        // The outs are set even when this returns false, so read them only on true.
        isDownload = ex.IsSimDownload;
        retryAfter = GetRetryAfter(ex);
        return ex.IsRateLimitError();
    }

    /// <summary>
    /// Rate-limit check from an API error. A wrapped <see cref="SolverLoadException"/>
    /// is checked as such; otherwise the limit is reported as a solve limit.
    /// </summary>
    public static bool TryGetRateLimit(
        ApiError? error,
        out bool isDownload,
        out TimeSpan? retryAfter)
    {
        if (error?.Exception is SolverLoadException solverLoad)
        {
            return TryGetRateLimit(solverLoad, out isDownload, out retryAfter);
        }

        isDownload = false;
        retryAfter = GetRetryAfter(error);
        // A null error is not a rate limit; either the RateLimit kind or HTTP 429 is enough.
        return error is not null &&
               (error.Kind == ApiErrorKind.RateLimit || error.StatusCode == System.Net.HttpStatusCode.TooManyRequests);
    }

    /// <summary>
    /// Lead sentence, a wait hint from the server's Retry-After when present, and the tail.
    /// Picking the download lead vs the solve lead follows
    /// <see cref="SolverLoadException.IsSimDownload"/>.
    /// </summary>
    public static string Body(SolverLoadException? ex) =>
        Body(ex?.IsSimDownload ?? false, GetRetryAfter(ex));

    public static string Body(bool isDownload, TimeSpan? retryAfter)
    {
        var lead = isDownload ? DownloadLead : SolveLead;
        // Any Retry-After, including zero, produces a seconds count; only null falls back to the
        // generic wait.
        var wait = retryAfter is { } ra
            ? "Let Belrirel cool down and try again in " + FormatSeconds(ra) + "."
            : "Let Belrirel cool down for a couple of minutes and try again.";
        return $"{lead} {wait} {Tail}";
    }

    /// <summary>
    /// The drill-scheduler modal's `body` value: the shared countdown sentence
    /// plus the `retry`/`end` choice lead-in as its own paragraph.
    /// </summary>
    public static string DrillPrompt(SolverLoadException? ex) =>
        Body(ex) + "\n\n" + DrillChoices;

    /// <summary>
    /// The drill-replay scheduler modal's `body` value, which offers `retry`
    /// (reload this replay) and `end` instead of the hand-skip choice.
    /// </summary>
    public static string DrillReplayPrompt(SolverLoadException? ex) =>
        Body(ex) + "\n\n" + DrillReplayChoices;

    internal static string FormatSeconds(TimeSpan retryAfter)
    {
        // Rounds up with a floor of one and never converts to minutes: 0.2 s or a zero or negative
        // wait gives "1 second", 90.1 s gives "91 seconds".
        var seconds = Math.Max(1, (long)Math.Ceiling(retryAfter.TotalSeconds));
        return seconds == 1 ? "1 second" : seconds.ToString(CultureInfo.InvariantCulture) + " seconds";
    }
}

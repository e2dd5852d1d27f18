/*
 * Turns a failed report request into page text, a retry decision and a diagnostic line, and all
 * three branch on the same test: whether the error carries a ReportProblemException. With one, the
 * server's slug decides the outcome; without one, the error's kind and HTTP status do. Describe
 * checks for a plan refusal before either branch. Both message paths share RateLimited for wait
 * text. In IsRetryable's non-problem branch, a Server error with a null status counts as
 * retryable, because the lifted comparison with null is false and its negation is true.
 */
using System.Globalization;
using System.Net;
using Belrirel.Results;
using Belrirel.Ui.Features.Reports.Services;
using Belrirel.Ui.Shared.Clients;

namespace Belrirel.Ui.Features.Reports;

/// <summary>
/// Turns an <see cref="ApiError"/> from the report client into the sentence the report page shows. Server validation
/// problems arrive as slugs (a <see cref="ReportProblemException"/> on the error's exception); everything else
/// falls back to the error's kind and HTTP status.
/// </summary>
public static class ReportErrorMessage
{
    /// <summary>
    /// Public so callers can show or match the same refusal wording that Describe returns.
    /// </summary>
    public const string PlanRefusalText = "Your current plan could not open this report. Review your plan or refresh your account.";

    public static string Describe(ApiError error)
    {
        // This runs first, so a plan refusal gets this text even when the exception is a
        // ReportProblemException that carries a slug.
        if (IsPlanRefusal(error)) return PlanRefusalText;
        // Without a problem exception there is no slug, so the kind and status decide the message.
        if (error.Exception is not ReportProblemException problem) return FromStatus(error);

        return FromSlug(problem);
    }

    /// <summary>
    /// Delegates to the shared PlanRefusals check, which keeps the decision consistent with any
    /// other client that uses it.
    /// </summary>
    public static bool IsPlanRefusal(ApiError error) => PlanRefusals.IsPlanRefusal(error);

    /// <summary>
    /// An unlisted slug, "internal" included, falls to the default and shows the server's own
    /// message after a generic prefix.
    /// </summary>
    private static string FromSlug(ReportProblemException problem) => problem.Slug switch
    {
        "sim-not-found" => "The server has no record of this sim, so it has no aggregated report.",
        "report-not-found" => "This sim has no aggregated report yet.",
        "report-version-gone" => "This report was replaced while it was open. Retry to load the new version.",
        "line-not-found" => "This report does not cover that line.",
        "board-not-found" => "This report does not cover that board.",
        "report-content" => "This report does not store the values this view needs.",
        "rate-limited" => RateLimited(problem.RetryAfter),
        "unavailable" => "The report service is unavailable right now. Try again shortly.",
        "invalid-request" => "The server rejected this report request: " + problem.Message,
        _ => "This report could not be loaded: " + problem.Message,
    };

    /// <summary>
    /// The retry wait is read only when the exception is a RateLimitExceededException; otherwise it
    /// is null and the text says "shortly". A known status shows as a number, so a 502 reads "(HTTP
    /// 502)".
    /// </summary>
    private static string FromStatus(ApiError error) => error.Kind switch
    {
        ApiErrorKind.Network => "Could not reach the server to load this report.",
        ApiErrorKind.ClientCanceled => "Loading this report was canceled.",
        ApiErrorKind.Authentication or ApiErrorKind.Authorization => "Sign in to read aggregated reports.",
        ApiErrorKind.Forbidden => "An active subscription is required to read aggregated reports.",
        ApiErrorKind.RateLimit => RateLimited((error.Exception as RateLimitExceededException)?.RetryAfter),
        _ => error.StatusCode is HttpStatusCode.NotFound
            ? "No aggregated report endpoint answered for this sim (HTTP 404). This server may not have report support deployed."
            : error.StatusCode is { } status
                ? $"This report could not be loaded (HTTP {(int)status})."
                : "This report could not be loaded.",
    };

    /// <summary>
    /// The cast truncates, so a wait of 90.7 seconds reads "90 seconds" and one under a second
    /// reads "0 seconds".
    /// </summary>
    private static string RateLimited(TimeSpan? retryAfter) => retryAfter is { } wait
        ? $"Too many report requests. Try again in {(int)wait.TotalSeconds} seconds."
        : "Too many report requests. Try again shortly.";

    /// <summary>Whether resending can succeed without you changing anything.</summary>
    public static bool IsRetryable(ApiError error) => error.Exception is ReportProblemException problem
        ? problem.Slug is "rate-limited" or "unavailable" or "internal" or "report-version-gone"
        : error.Kind is ApiErrorKind.Network or ApiErrorKind.RateLimit
            || (error.Kind == ApiErrorKind.Server && !(error.StatusCode < HttpStatusCode.InternalServerError));

    /// <summary>The underlying detail behind an error.</summary>
    public static string Diagnostic(ApiError error) => error.Exception is ReportProblemException problem
        ? $"{problem.Slug}: {problem.Message}"
        : string.Create(CultureInfo.InvariantCulture, $"{error.Kind}/{error.StatusCode}: {error.Details}");
}

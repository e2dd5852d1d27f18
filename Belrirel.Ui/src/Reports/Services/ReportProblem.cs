using System.Text.Json;

namespace Belrirel.Ui.Features.Reports.Services;

/// <summary>
/// Thrown by <see cref="ReportService"/> when the server rejects a request with a known problem type. <see cref="Slug"/> is the problem-type slug with the
/// stable URL prefix stripped; <see cref="RetryAfter"/> carries the server's retry hint when it sent one.
/// </summary>
public sealed class ReportProblemException : Exception
{
    public ReportProblemException (string slug, string message, TimeSpan? retryAfter = null, Exception? inner = null)
        : base(message, inner)
    {
        Slug = slug;
        RetryAfter = retryAfter;
    }

    public string Slug { get; }

    /// <summary>The server's <c>Retry-After</c> hint, or null when it didn't send one.</summary>
    public TimeSpan? RetryAfter { get; }
}

/// <summary>
/// Parses an <c>application/problem+json</c> body into the slug <see cref="ReportProblemException"/> carries. Only the part of the type URI after
/// <see cref="TypePrefix"/> survives as the slug. Bodies that don't carry one (an empty/non-JSON body, a missing type field) come back as nulls
/// rather than throwing.
/// </summary>
internal static class ReportProblem
{
    private const string TypePrefix = "https://reports-api.example/problems/reports/";

    /// <summary>The slug and human-readable detail out of a problem body (detail may be null), or (null, null) when the body carries none.</summary>
    internal static (string? Slug, string? Detail) Parse (string? body)
    {
        // A null or blank body returns before parsing, because JsonDocument.Parse throws on empty
        // input.
        if (string.IsNullOrWhiteSpace(body)) return (null, null);

        try
        {
            using var doc = JsonDocument.Parse(body);
            var root = doc.RootElement;
            // TryGetProperty only works on an object root, so an array or scalar body is turned
            // away here rather than throwing.
            if (root.ValueKind != JsonValueKind.Object) return (null, null);
            if (!root.TryGetProperty("type", out var typeEl) || typeEl.GetString() is not { } type)
                return (null, null);

            // The type is matched by ordinal prefix, so types outside this namespace yield no
            // slug. A type equal to the prefix alone gives an empty slug.
            if (!type.StartsWith(TypePrefix, StringComparison.Ordinal)) return (null, null);

            string? detail = root.TryGetProperty("detail", out var detailEl) ? detailEl.GetString() : null;
            // A blank detail collapses to null, so callers see a single "no detail" value.
            return (type[TypePrefix.Length..],
                    string.IsNullOrWhiteSpace(detail) ? null : detail);
        }
        catch (JsonException) { return (null, null); }
    }
}

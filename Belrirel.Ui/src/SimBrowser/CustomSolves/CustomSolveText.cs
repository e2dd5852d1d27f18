using System;
using System.Collections.Generic;
using System.Globalization;
using Belrirel.Ui.Features.SimResolver.Services;

namespace Belrirel.Ui.Features.SimBrowser.CustomSolves;

/// <summary>
/// Readable formatting for solve rows, kept outside the models so it can be
/// tested without a scheduler or a service. The server sends status strings
/// and times; everything shown to the user is composed here.
/// </summary>
public static class CustomSolveText
{
    /// <summary>
    /// A phase listed here replaces the whole running line with its text. Any other phase falls
    /// through to the Solving line with a percentage and clock.
    /// </summary>
    private static readonly IReadOnlyDictionary<string, string> PhaseText =
        new Dictionary<string, string>
        {
            ["starting"] = "Starting…",
            ["exporting"] = "Exporting…",
            ["uploading"] = "Saving result…",
        };

    public static string Spot(FlopSolveView view) =>
        $"{Number(view.EffectiveStackBb)}bb · {Number(view.PotBb)}bb pot";

    public static string Seats(FlopSolveView view) =>
        $"{view.Seats.Oop} vs {view.Seats.Ip}";

    /// <summary>
    /// The label to display: the seats, followed by the solve's own label when
    /// it has one.
    /// </summary>
    public static string Name(FlopSolveView view) =>
        string.IsNullOrEmpty(view.Label)
            ? Seats(view)
            : $"{Seats(view)} · {view.Label}";

    /// <summary>
    /// Turns editable text back into the value sent to the server: trimmed, and
    /// null when nothing should be saved.
    /// </summary>
    public static string? NormalizeLabel(string? label) =>
        string.IsNullOrWhiteSpace(label) ? null : label.Trim();

    /// <summary>
    /// One solve's line of detail under its name. <paramref name="now"/> is
    /// passed in rather than taken from a clock, so running and finished times
    /// are reproducible in tests.
    /// </summary>
    public static string Details(FlopSolveView view, DateTimeOffset now)
    {
        var parts = new List<string> { Spot(view) };

        var progress = Progress(view, now);
        if (progress is not null) parts.Add(progress);

        if (view.Status == "succeeded")
        {
            // Only finished solves carry a time, as local short time in the user's culture.
            parts.Add(view.CreatedAt.ToLocalTime().ToString(
                "t", CultureInfo.CurrentCulture));
        }

        return string.Join(" · ", parts);
    }

    /// <summary>
    /// What a solve's state adds to its details: queued, progress while it
    /// solves (<c>Solving · 83% · 00:25</c>), or the outcome once it finished.
    /// </summary>
    private static string? Progress(FlopSolveView view, DateTimeOffset now) => view.Status switch
    {
        "queued" => "Queued",
        "running" => Running(view, now),
        "succeeded" => Finished(view),
        _ => null,
    };

    private static string Running(FlopSolveView view, DateTimeOffset now)
    {
        var progress = view.Progress;

        // A missing progress or phase counts as "starting", so a running solve reads "Starting…"
        // until it reports a phase that is not in the table.
        if (PhaseText.TryGetValue(progress?.Phase ?? "starting", out var phase))
        {
            return phase;
        }

        var parts = new List<string> { "Solving" };

        // The percentage needs both a reported exploitability and a target. Without either, the
        // line shows only Solving and the clock.
        if (progress?.ExploitabilityPct is { } exploitability && view.Target is { } target)
        {
            var pct = FlopSolveStatusModel.GetFraction(exploitability, target.AccuracyPctPot);
            parts.Add($"{Math.Round(pct * 100)}%");
        }

        // Executors estimate elapsed time from their own start; before that
        // arrives it falls back to the server's start time.
        var elapsed = progress?.ElapsedSeconds
            ?? (view.StartedAt is { } started ? (now - started).TotalSeconds : null);
        if (elapsed is { } seconds)
        {
            parts.Add(Clock(seconds));
        }

        return string.Join(" · ", parts);
    }

    /// <summary>The outcome of a finished solve, or null when it carries no result.</summary>
    private static string? Finished(FlopSolveView view)
    {
        if (view.Result is not { } result)
        {
            return null;
        }

        // Invariant culture keeps a decimal point whatever the user's locale, so 0.456 shows as
        // "0.46% pot".
        var reached = $"{result.FinalExploitabilityPct.ToString("0.00", CultureInfo.InvariantCulture)}% pot";
        // A solve without a target shows "0%" here.
        var target = $"{Number(view.Target?.AccuracyPctPot ?? 0)}%";

        return result.StopReason switch
        {
            "timeLimit" => $"Time limit reached at {reached} (target {target})",
            "iterationCap" => $"Iteration limit reached at {reached} (target {target})",
            _ => $"Solved to {reached}",
        };
    }

    /// <summary>
    /// A status the user can act on, or null when the state badge already says it
    /// all. <c>failed</c> and <c>cancelled</c> need no extra words on this screen.
    /// </summary>
    public static string? Status(FlopSolveView view) => view.Status switch
    {
        "queued" => "Queued",
        "running" => "Solving",
        _ => null,
    };

    /// <summary>
    /// The relative day line used above a group of same-day rows.
    /// </summary>
    public static string Day(DateTimeOffset createdAt, DateTimeOffset now)
    {
        var day = createdAt.ToLocalTime().Date;
        var today = now.ToLocalTime().Date;

        if (day == today)
        {
            return "Today";
        }

        // Local calendar dates are compared, not 24-hour spans, so a solve from 23:59 reads
        // Yesterday a minute after midnight. Anything older gets month and day.
        if (day == today.AddDays(-1))
        {
            return "Yesterday";
        }

        return day.ToString("MMM d", CultureInfo.CurrentCulture);
    }

    /// <summary>Elapsed time of the search as minutes and seconds.</summary>
    private static string Clock(double seconds)
    {
        // Negative spans clamp to zero and fractions are dropped. Minutes never roll into hours:
        // 125.9 gives "02:05" and 3700 gives "61:40".
        var total = Math.Max(0L, (long)seconds);
        return $"{total / 60:00}:{total % 60:00}";
    }

    /// <summary>
    /// Up to two decimals with trailing zeros dropped: 100 gives "100", 2.5 gives "2.5", 1.234
    /// gives "1.23".
    /// </summary>
    private static string Number(double value) =>
        value.ToString("0.##", CultureInfo.InvariantCulture);
}

using Belrirel.Ui.Shared.UserConfiguration.Configs;

namespace Belrirel.Ui.Features.PlayerInsights;

/// <summary>
/// Resolves an insights date-range preset to a concrete, inclusive UTC <see cref="DateOnly"/> range, plus the matching
/// immediately-preceding range used for delta comparisons. Dates are computed against UTC today.
/// <para>
/// Calendar presets use the prior full month / prior full year (e.g. "This month" compares to the full prior month);
/// rolling and custom presets (e.g. "Last 7 days") use a window of the same number of days that ends the day before
/// the current range starts. Presets with no meaningful previous window ("All time") return null.
/// </para>
/// </summary>
public static class InsightsDateRange
{
    /// <summary>The preset selectable without a subscription; it can be picked freely.</summary>
    public const InsightsDateRangePreset FreePreset = InsightsDateRangePreset.Last7Days;

    /// <summary>
    /// Whether a preset is locked (non-<see cref="FreePreset"/>) for a user without an active subscription. When the
    /// user <i>is</i> subscribed, no preset is locked.
    /// </summary>
    public static bool IsPresetLocked(InsightsDateRangePreset preset, bool isSubscribed) =>
        !isSubscribed && preset != FreePreset;

    /// <summary>Every preset, in the canonical preset order (untouched — indexes map straight to the enum).</summary>
    public static IReadOnlyList<string> Options { get; } =
    [
        "All time",
        "Last 7 days",
        "Last 14 days",
        "Last 30 days",
        "This month",
        "Last 3 months",
        "This year",
        "Custom"
    ];

    /// <summary>
    /// Builds the insights date-range options (canonical preset order) with a per-item lock flag: for a user without
    /// an active subscription every preset except <see cref="FreePreset"/> is locked; for a subscriber none is.
    /// </summary>
    public static IReadOnlyList<InsightsRangeOption> BuildOptions(bool isSubscribed)
    {
        var options = new List<InsightsRangeOption>(Options.Count);
        for (var i = 0; i < Options.Count; i++)
        {
            // The index is cast straight to the preset, so Options must list labels in the enum's
            // declared order starting at zero; reordering either side pairs labels with the wrong
            // preset and lock flag.
            options.Add(new InsightsRangeOption(Options[i], IsPresetLocked((InsightsDateRangePreset)i, isSubscribed)));
        }

        return options;
    }

    /// <summary>
    /// The headline empty-state text when the current range has no drills — phrased to match the preset ("No drills
    /// played in the selected period" is the fallback for a custom range).
    /// </summary>
    public static string NoDrillsPlayedText(InsightsDateRangePreset preset) => preset switch
    {
        InsightsDateRangePreset.AllTime => "No drills played yet",
        InsightsDateRangePreset.Last7Days => "No drills played in the last 7 days",
        InsightsDateRangePreset.Last14Days => "No drills played in the last 14 days",
        InsightsDateRangePreset.Last30Days => "No drills played in the last 30 days",
        InsightsDateRangePreset.ThisMonth => "No drills played this month",
        InsightsDateRangePreset.Last3Months => "No drills played in the last 3 months",
        InsightsDateRangePreset.ThisYear => "No drills played this year",
        _ => "No drills played in the selected period"
    };

    /// <summary>
    /// The preset actually in effect: <see cref="FreePreset"/> for a user without an active subscription, otherwise
    /// the configured preset.
    /// </summary>
    public static InsightsDateRangePreset EffectivePreset(this PlayerInsightsSettings settings, bool isSubscribed) =>
        isSubscribed ? settings.DateRangePreset : FreePreset;

    /// <summary>Resolves the configured preset to an inclusive <c>[start, end]</c> UTC range.</summary>
    public static (DateOnly Start, DateOnly End) ResolveDateRange(this PlayerInsightsSettings settings) =>
        ResolveDateRange(settings, settings.DateRangePreset);

    /// <summary>
    /// Resolves the section's date range for a user: subscribers see the configured preset (using its own stored
    /// custom dates); unsubscribed users are clamped to <see cref="FreePreset"/>.
    /// </summary>
    public static (DateOnly Start, DateOnly End) ResolveDateRange(this PlayerInsightsSettings settings, bool isSubscribed) =>
        ResolveDateRange(settings, settings.EffectivePreset(isSubscribed));

    /// <summary>
    /// Resolves <paramref name="preset"/> to an inclusive <c>[start, end]</c> UTC range, using the stored
    /// <c>CustomRangeStart</c>/<c>CustomRangeEnd</c> values only for the <c>Custom</c> preset. Pass the
    /// <see cref="EffectivePreset"/> when clamping for a free (unsubscribed) user.
    /// </summary>
    public static (DateOnly Start, DateOnly End) ResolveDateRange(this PlayerInsightsSettings settings, InsightsDateRangePreset preset)
    {
        // UTC today is read once here so both ends of the range use the same day.
        var today = DateOnly.FromDateTime(DateTime.UtcNow);

        // Ends are inclusive, so "Last 7 days" starts six days back: with today the 15th, the
        // range is the 9th through the 15th. "Last 3 months" from the 15th of a month starts on
        // the 16th three months earlier. Any value not listed falls back to the 30-day window.
        return preset switch
        {
            InsightsDateRangePreset.AllTime => (DateOnly.MinValue, today),
            InsightsDateRangePreset.Last7Days => (today.AddDays(-6), today),
            InsightsDateRangePreset.Last14Days => (today.AddDays(-13), today),
            InsightsDateRangePreset.Last30Days => (today.AddDays(-29), today),
            InsightsDateRangePreset.ThisMonth => (
                new DateOnly(today.Year, today.Month, 1),
                today),
            InsightsDateRangePreset.Last3Months => (today.AddMonths(-3).AddDays(1), today),
            InsightsDateRangePreset.ThisYear => (new DateOnly(today.Year, 1, 1), today),
            InsightsDateRangePreset.Custom => (
                DateOnly.FromDateTime(settings.CustomRangeStart),
                DateOnly.FromDateTime(settings.CustomRangeEnd)),
            _ => (today.AddDays(-29), today),
        };
    }

    /// <summary>
    /// The immediately-preceding inclusive <c>[start, end]</c> range for the configured preset, or <c>null</c> when
    /// the preset has no meaningful previous window (<c>AllTime</c>). Calendar presets (<c>ThisMonth</c> /
    /// <c>ThisYear</c>) map to the prior calendar month / year; rolling presets map to a window of the same day-count
    /// ending the day before the current range starts.
    /// </summary>
    public static (DateOnly Start, DateOnly End)? ResolvePreviousDateRange(this PlayerInsightsSettings settings) =>
        ResolvePreviousDateRange(settings, settings.DateRangePreset);

    /// <summary>
    /// The previous comparison range for a user: subscribers compare against their preset's previous window; an
    /// unsubscribed user compares against the previous window of <see cref="FreePreset"/>.
    /// </summary>
    public static (DateOnly Start, DateOnly End)? ResolvePreviousDateRange(this PlayerInsightsSettings settings, bool isSubscribed) =>
        settings.ResolvePreviousDateRange(settings.EffectivePreset(isSubscribed));

    /// <summary>
    /// Resolves the previous comparison window for a specific <paramref name="preset"/> (see the class remarks for the
    /// calendar-vs-rolling mapping). Returns null for <c>AllTime</c>.
    /// </summary>
    public static (DateOnly Start, DateOnly End)? ResolvePreviousDateRange(this PlayerInsightsSettings settings, InsightsDateRangePreset preset)
    {
        var today = DateOnly.FromDateTime(DateTime.UtcNow);

        switch (preset)
        {
            // Returning here also keeps the rolling arithmetic away from DateOnly.MinValue, where
            // stepping a day back would throw ArgumentOutOfRangeException.
            case InsightsDateRangePreset.AllTime:
                // No meaningful comparable prior period.
                return null;

            case InsightsDateRangePreset.ThisMonth:
                {
                    // Prior full calendar month.
                    var first = new DateOnly(today.Year, today.Month, 1);
                    // Going back a month from the 1st of January lands in the prior year's
                    // December. The day before the 1st is the last day of the prior month,
                    // whatever that month's length.
                    return (first.AddMonths(-1), first.AddDays(-1));
                }

            case InsightsDateRangePreset.ThisYear:
                {
                    // Prior full calendar year.
                    var first = new DateOnly(today.Year, 1, 1);
                    // Both ends fall in the prior year, from its 1 January through its 31
                    // December.
                    return (first.AddYears(-1), first.AddDays(-1));
                }

            // This also covers preset values with no case here, which ResolveDateRange resolves as
            // the 30-day window.
            default:
                {
                    // Rolling / custom windows: length-N window ending the day before the current range starts,
                    // matching the current range's day-count exactly (e.g. Last 7 days → the 7 days before that).
                    var (start, end) = ResolveDateRange(settings, preset);
                    // A custom range whose end precedes its start gives zero or fewer days. The
                    // floor of one makes the previous window the single day before the start.
                    var days = Math.Max(1, end.DayNumber - start.DayNumber + 1);
                    var previousEnd = start.AddDays(-1);
                    // With a current range of the 9th through the 15th, days is 7, previousEnd is
                    // the 8th, and the previous range is the 2nd through the 8th.
                    return (previousEnd.AddDays(-(days - 1)), previousEnd);
                }
        }
    }
}

/// <summary>
/// One option in the insights date-range picker: the preset's display label plus whether it is a subscriber-only
/// <b>lock</b> — every preset except <see cref="InsightsDateRange.FreePreset"/> for an unsubscribed user.
/// </summary>
public sealed record InsightsRangeOption(string Label, bool IsLocked);

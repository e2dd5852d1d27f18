using System.Globalization;

namespace Belrirel.Ui.Features.Reports;

/// <summary>
/// Display formatting for the report columns. A share is a plain 0–1 fraction and a size is in chips, shown in big
/// blinds, so the renderer owns producing the human-readable cell text.
/// </summary>
public static class ReportFormat
{
    /// <summary>The placeholder for a cell with nothing behind it, so it reads as a gap rather than a zero.</summary>
    public const string Empty = "–";

    /// <summary>
    /// A share rounds to a whole percent, but one above 0% and below 1% shows a single decimal — 0.1% — and collapses
    /// to 0% when that decimal is 0.0.
    /// </summary>
    public static string Percent(double share)
    {
        // A share of 0.1234 becomes 12.34 here and shows as 12%.
        double percent = share * 100;

        // 0.004 shows as 0.4% and 0.0004 collapses to 0%. 0.996 formats to one decimal as "1.0%",
        // not "1%".
        if (percent > 0 && percent < 1)
        {
            // One decimal only when there IS a decimal: 0.0% still reads as "nothing here", so it collapses to 0%.
            string tenths = percent.ToString("0.0", CultureInfo.InvariantCulture);

            return tenths == "0.0" ? "0%" : tenths + "%";
        }

        // Math.Round defaults to banker's rounding, so 12.5 shows as 12% and 13.5 as 14%.
        return Math.Round(percent).ToString("0", CultureInfo.InvariantCulture) + "%";
    }

    public static string Percent(double? share) => share is { } value ? Percent(value) : Empty;

    public static string BigBlinds(double? chips, int chipsPerBigBlind)
    {
        // Null, NaN, infinities and a non-positive blind size all show the gap placeholder rather
        // than throwing or printing "∞".
        if (chips is not { } value || double.IsNaN(value) || double.IsInfinity(value) || chipsPerBigBlind <= 0)
            return Empty;

        // 250 chips at 100 per big blind gives "2.5", and 333 gives "3.33". Trailing zeros are
        // dropped.
        string formatted = (value / chipsPerBigBlind).ToString("0.##", CultureInfo.InvariantCulture);

        // A tiny negative value must not survive as "-0".
        return formatted == "-0" ? "0" : formatted;
    }

    /// <summary>
    /// Whether a formatted cell reads as "nothing here".
    /// </summary>
    public static bool IsDim(string display) => display is "0%" or Empty;
}

using System;
using System.Globalization;
using Avalonia.Controls;

namespace Belrirel.Ui.Features.PlayerInsights.Teltetec;

/// <summary>
/// Display-ready view model for a single cell in the recent activity heat strip.
/// </summary>
public sealed class TeltetecHeatCellViewModel
{
    /// <summary>
    /// Instances come only from ForScore, Blank and Missed, so every cell takes one of those three
    /// shapes.
    /// </summary>
    private TeltetecHeatCellViewModel(TeltetecActivityTone activityTone, string text, bool isBlank)
    {
        ActivityTone = activityTone;
        Text = text;
        IsBlank = isBlank;
    }

    /// <summary>Builds a cell showing a day's score, bucketed by <c>TeltetecActivityTone</c>.</summary>
    public static TeltetecHeatCellViewModel ForScore(int score)
        => new(score.ToTeltetecActivityTone(), score.ToString(), isBlank: false);

    public TeltetecActivityTone ActivityTone { get; }
    public string Text { get; }
    /// <summary>
    /// Blank and Missed both carry the None tone, so HasScore is false for both. Only IsBlank tells
    /// the empty cell apart from the dash-marked missed day.
    /// </summary>
    public bool IsBlank { get; }

    /// <summary>True once the cell carries a scored tone.</summary>
    public bool HasScore => ActivityTone != TeltetecActivityTone.None;

    /// <summary>Shared empty cell. <see cref="IsBlank"/> is true.</summary>
    public static TeltetecHeatCellViewModel Blank { get; } = new(TeltetecActivityTone.None, string.Empty, isBlank: true);

    /// <summary>Shared "missed" cell.</summary>
    public static TeltetecHeatCellViewModel Missed { get; } = new(TeltetecActivityTone.None, "—", isBlank: false);
}

/// <summary>
/// Display-ready view model for a single bar in the score trend card.
/// Height is score / 100 of <see cref="MaxBarHeight"/>, never below <see cref="MinBarHeight"/>.
/// </summary>
public sealed class TeltetecActivityBarViewModel
{
    /// <summary>
    /// Worked heights: a score of 50 gives 0.5 × 84 = 42. A score of 5 gives 4.2, which is raised
    /// to MinBarHeight (8).
    /// </summary>
    private const double MaxBarHeight = 84;
    private const double MinBarHeight = 8;

    public TeltetecActivityBarViewModel(TeltetecActivityBucket bucket)
    {
        Label = bucket.Label;
        SubLabel = bucket.SubLabel;
        HasData = bucket.HasData;
        // A bucket without data gets the None tone, so every tone converter falls through to its
        // "none" brush.
        ActivityTone = bucket.HasData ? bucket.Score.ToTeltetecActivityTone() : TeltetecActivityTone.None;
        ScoreText = bucket.HasData ? bucket.Score.ToString() : "—";
        // The 100d keeps the division in floating point; an int divide would floor 99/100 to 0. A
        // bucket with no data still draws an 8-high stub so the bar slot stays visible.
        BarHeight = bucket.HasData ? Math.Max(MinBarHeight, (bucket.Score / 100d) * MaxBarHeight) : MinBarHeight;
    }

    public string Label { get; }
    public string SubLabel { get; }
    public bool HasSubLabel => !string.IsNullOrEmpty(SubLabel);
    public bool HasData { get; }
    public TeltetecActivityTone ActivityTone { get; }
    public string ScoreText { get; }
    public double BarHeight { get; }
}

/// <summary>
/// Display-ready row for one day in the Teltetec History list.
/// </summary>
public sealed class TeltetecDayRowViewModel
{
    private const string EmptyValue = "—";

    public TeltetecDayRowViewModel(TeltetecDayStat stat)
    {
        Date = stat.Date;
        TeltetecId = stat.TeltetecId;
        HasActivity = stat.HasActivity;

        // Invariant culture keeps month abbreviations in English whatever the UI culture is.
        DateLabel = stat.Date.ToString("MMM d, yyyy", CultureInfo.InvariantCulture);

        ActivityTone = HasActivity ? stat.Score.ToTeltetecActivityTone() : TeltetecActivityTone.None;
        ScoreText = HasActivity ? stat.Score.ToString() : EmptyValue;
        // A score of 75 gives 0.75, three quarters of the ring. The value is not bounded here; the
        // row control clamps it to [0, 1] before drawing.
        ScoreProgress = HasActivity ? stat.Score / 100d : 0;

        // Scored days show hands correct over hands total, such as "7/10". Unscored days show
        // "Incomplete" if play started and "Missed" if it did not.
        ResultText = HasActivity
            ? $"{stat.HandsCorrect}/{stat.HandsTotal}"
            : stat.HasProgress ? "Incomplete" : "Missed";

        RatingLabel = HasActivity ? ActivityTone.ToRatingLabel() : string.Empty;
        // Guid.Empty marks a day with no teltetec record, which gets no link at all.
        LinkText = HasActivity ? "View →" : TeltetecId != Guid.Empty ? "Play →" : null;
    }

    public DateOnly Date { get; }
    public Guid TeltetecId { get; }
    public bool HasActivity { get; }

    public string DateLabel { get; }
    public TeltetecActivityTone ActivityTone { get; }
    public string ScoreText { get; }

    /// <summary>Fraction of the score ring filled, starting at 12 o'clock and moving clockwise.</summary>
    public double ScoreProgress { get; }
    public string ResultText { get; }
    public string RatingLabel { get; }

    /// <summary>
    /// The view link for days with a score, the play link for days that exist but
    /// haven't been scored. <c>Null</c> when the day has no teltetec record, which omits the
    /// link entirely.
    /// </summary>
    public string? LinkText { get; }
}

public static class TeltetecHistoryInsightsConverters
{
    /// <summary>
    /// A missing key, or no running Application, yields Gray rather than null, so a binding always
    /// gets a brush.
    /// </summary>
    private static Avalonia.Media.IBrush Resolve(string key)
    {
        if (Avalonia.Application.Current?.FindResource(key) is Avalonia.Media.IBrush brush)
        {
            return brush;
        }

        return Avalonia.Media.Brushes.Gray;
    }

    /// <summary>
    /// Keys are looked up on every conversion, not once when the converter is built.
    /// </summary>
    private static Avalonia.Data.Converters.IValueConverter ToneBrush(
        string perfect,
        string good,
        string fair,
        string poor,
        string none)
    {
        return new Avalonia.Data.Converters.FuncValueConverter<
            TeltetecActivityTone,
            Avalonia.Media.IBrush>(
            tone => Resolve(tone switch
            {
                TeltetecActivityTone.Perfect => perfect,
                TeltetecActivityTone.Good => good,
                TeltetecActivityTone.Fair => fair,
                TeltetecActivityTone.Poor => poor,
                _ => none
            }));
    }

    /// <summary>
    /// This overload uses the None brush as given, with no resource lookup. CellBackground and
    /// CellBorder use it so unscored cells match the surrounding surface.
    /// </summary>
    private static Avalonia.Data.Converters.IValueConverter ToneBrush(
        string perfect,
        string good,
        string fair,
        string poor,
        Avalonia.Media.IBrush none)
    {
        return new Avalonia.Data.Converters.FuncValueConverter<
            TeltetecActivityTone,
            Avalonia.Media.IBrush>(
            tone => tone switch
            {
                TeltetecActivityTone.Perfect => Resolve(perfect),
                TeltetecActivityTone.Good => Resolve(good),
                TeltetecActivityTone.Fair => Resolve(fair),
                TeltetecActivityTone.Poor => Resolve(poor),
                _ => none
            });
    }

    /// <summary>
    /// This is the same colour as the row separator in TeltetecDayRowControl.
    /// </summary>
    private static readonly Avalonia.Media.IBrush InsightsSurface
        = new Avalonia.Media.Immutable.ImmutableSolidColorBrush(
            Avalonia.Media.Color.Parse("#252531"));

    public static Avalonia.Data.Converters.IValueConverter ToneStroke { get; }
        = ToneBrush(
            "BrushGreen300",
            "BrushGreen600",
            "BrushOrange500",
            "BrushError400",
            "BrushGreyscale500");

    /// <summary>
    /// Perfect and Good share a background; only the stroke and border colours tell them apart.
    /// </summary>
    public static Avalonia.Data.Converters.IValueConverter CellBackground { get; }
        = ToneBrush(
            "BrushGreen900",
            "BrushGreen900",
            "BrushOrange900",
            "BrushError900",
            InsightsSurface);

    public static Avalonia.Data.Converters.IValueConverter CellBorder { get; }
        = ToneBrush(
            "BrushGreen300",
            "BrushGreen600",
            "BrushOrange500",
            "BrushError400",
            InsightsSurface);

    public static Avalonia.Data.Converters.IValueConverter BarFill { get; }
        = ToneBrush(
            "BrushGreen300",
            "BrushGreen600",
            "BrushOrange500",
            "BrushError400",
            "BrushGreyscale600");

    public static Avalonia.Data.Converters.IValueConverter ChipBackground { get; }
        = ToneBrush(
            "BrushGreen900",
            "BrushGreen900",
            "BrushOrange900",
            "BrushError900",
            "BrushGreyscale800");

    public static Avalonia.Data.Converters.IValueConverter ChipBorder { get; }
        = ToneBrush(
            "BrushGreen400",
            "BrushGreen400",
            "BrushOrange400",
            "BrushError500",
            "BrushGreyscale600");

    public static Avalonia.Data.Converters.IValueConverter ChipForeground { get; }
        = ToneBrush(
            "BrushSuccess200",
            "BrushSuccess200",
            "BrushOrange200",
            "BrushError200",
            "BrushGreyscale200");

    public static Avalonia.Data.Converters.IValueConverter TrendBrush { get; }
        = new Avalonia.Data.Converters.FuncValueConverter<
            bool,
            Avalonia.Media.IBrush>(
            isPositive => Resolve(isPositive ? "BrushGreen500" : "BrushError400"));
}

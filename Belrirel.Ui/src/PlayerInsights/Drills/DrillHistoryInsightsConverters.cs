using Avalonia;
using Avalonia.Controls;
using Avalonia.Data.Converters;
using Avalonia.Media;

namespace Belrirel.Ui.Features.PlayerInsights.Drills;

/// <summary>
/// Both converters fall back to gray when there is no running application or the key doesn't
/// resolve to a brush; any unlisted ScoreTone uses the unrated brush.
/// </summary>
public static class DrillHistoryInsightsConverters
{
    /// <summary>
    /// Maps a <see cref="ScoreTone"/> to the brush the EV-lost badge paints its text in.
    /// </summary>
    public static IValueConverter ToneBrush { get; } = new FuncValueConverter<ScoreTone, IBrush>(
        tone => (Application.Current?.FindResource(tone switch
        {
            ScoreTone.Excellent => "RatingGoodBrush",
            ScoreTone.Average => "RatingMistakeBrush",
            ScoreTone.Poor => "RatingBlunderBrush",
            _ => "RatingUnratedBrush",
        }) as IBrush) ?? Brushes.Gray);

    /// <summary>Green for a non-negative win rate, red otherwise — the summary's Avg solved EV cell.</summary>
    public static IValueConverter TrendBrush { get; } = new FuncValueConverter<bool, IBrush>(
        isPositive => (Application.Current?.FindResource(isPositive ? "BrushGreen500" : "BrushError400") as IBrush)
            ?? Brushes.Gray);
}

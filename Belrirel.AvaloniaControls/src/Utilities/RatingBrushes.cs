using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Belrirel.Core.Scoring;

namespace Belrirel.AvaloniaControls.Utilities;

/// <summary>
/// Maps a <see cref="DecisionRating"/> to the renderer-framework <see cref="IBrush"/> that carries
/// its color: the theme resource for the rating's name (e.g. "Good" resolves
/// "RatingGoodBrush" or "RatingGoodBackgroundBrush"). Reads the live resource tree, so hot-swapping the
/// theme re-resolves.
/// </summary>
public static class RatingBrushes
{
    /// <summary>Rating's pill foreground / border — "RatingXBrush", else Black.</summary>
    public static IBrush Foreground(DecisionRating rating) => Resolve(rating, isBackground: false);

    /// <summary>Rating's pill / cell background — "RatingXBackgroundBrush", else Gray.</summary>
    public static IBrush Background(DecisionRating rating) => Resolve(rating, isBackground: true);

    /// <summary>
    /// Legible-on brush for content drawn directly on the rating's background color —
    /// the theme's light greyscale brush for blunder and mistake, the dark one for all other ratings.
    /// </summary>
    public static IBrush OnColor(DecisionRating rating) => rating switch
    {
        DecisionRating.Blunder or DecisionRating.Mistake =>
            Find("BrushGreyscale050", Brushes.White),
        _ => Find("BrushGreyscale800", Brushes.Black),
    };

    /// <summary>
    /// With no running Application, or a resource that is missing or not an IBrush, the fallback is
    /// returned. Lookup happens on every call, nothing is cached.
    /// </summary>
    private static IBrush Find(string key, IBrush fallback)
        => Avalonia.Application.Current?.FindResource(key) as IBrush ?? fallback;

    private static IBrush Resolve(DecisionRating rating, bool isBackground)
    {
        var role = isBackground ? "BackgroundBrush" : "Brush";
        // Any rating value not listed here uses the RatingUnrated keys.
        var key = rating switch
        {
            DecisionRating.Blunder => "RatingBlunder" + role,
            DecisionRating.Mistake => "RatingMistake" + role,
            DecisionRating.Inaccuracy => "RatingInaccuracy" + role,
            DecisionRating.Good => "RatingGood" + role,
            DecisionRating.Best => "RatingBest" + role,
            DecisionRating.Brilliant => "RatingBrilliant" + role,
            _ => "RatingUnrated" + role,
        };

        // A resource under the key that is not an IBrush counts as missing and yields the
        // fallback.
        return Avalonia.Application.Current?.FindResource(key) as IBrush
               ?? (isBackground ? Brushes.Gray : Brushes.Black);
    }
}

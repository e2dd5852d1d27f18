/*
 * Supplies the value converters that bindings use to turn scores, ratings, counts, card codes and
 * colour strings into brushes, colours, text, icon paths and sizes. Each converter is a static
 * get-only property that is created once and shared by every binding that uses it. Most are
 * FuncValueConverter lambdas, and a few wrap converter classes. Several look up brushes by key in
 * Application.Current resources and fall back to a fixed brush when the key is missing or no
 * application exists. FormatCards and PluralizeNoun are helpers that the card and pluralizing
 * converters share.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Media.TextFormatting.Unicode;
using Belrirel.Core;
using Belrirel.Core.Scoring;
using Belrirel.Ui.Shared.Teltetec;
using Avalonia.Data.Converters;
using Avalonia.Data;
using Avalonia.Controls.Converters;
using Belrirel.AvaloniaControls.Utilities;

namespace Belrirel.AvaloniaControls;

public static class BelrirelConverters
{
    /// <summary>
    /// Picks the background or the foreground brush for a rating from RatingBrushes, so that the
    /// two rating converters below differ only in the flag they pass.
    /// </summary>
    internal static IBrush GetRatingBrush(DecisionRating rating, bool isBackground)
    {
        return isBackground ? Utilities.RatingBrushes.Background(rating) : Utilities.RatingBrushes.Foreground(rating);
    }

    /// <summary>
    /// Reads the string as rank and suit pairs and writes the suit as a symbol followed by U+FE0E,
    /// which requests text rather than emoji rendering. For example, "AhKd" becomes A♥K♦. An
    /// unknown suit letter becomes "?".
    /// </summary>
    public static String FormatCards(string cardString)
    {
        if (cardString == null)
        {
            return "";
        }
        StringBuilder builder = new StringBuilder();
        // The i + 1 bound drops a trailing unpaired character, so "AhK" yields only A♥.
        for (int i = 0; i + 1 < cardString.Length; i = i + 2)
        {
            builder.Append(cardString[i]);
            builder.Append(cardString[i + 1] switch
            {
                'd' => "♦\uFE0E",
                'h' => "♥\uFE0E",
                's' => "♠\uFE0E",
                'c' => "♣\uFE0E",
                _ => "?"
            });
        }

        return builder.ToString();
    }

    /// <summary>
    /// The word may carry an explicit plural after a bar. With "child|children" a count of 2 gives
    /// "children", while plain "card" gives "cards". Every count other than 1, including 0 and
    /// negatives, takes the plural.
    /// </summary>
    private static string PluralizeNoun(int count, string word)
    {
        var parts = word.Split('|');
        var singular = parts[0];
        var plural = parts.Length > 1 ? parts[1] : singular + "s";
        return count == 1 ? singular : plural;
    }

    /// <summary>
    /// Text that cannot be parsed, and null, give Transparent instead of failing the binding.
    /// </summary>
    public static IValueConverter HexStringToColor { get; } =
        new FuncValueConverter<string, Color>(x => x != null && Color.TryParse(x, out var color) ? color : Colors.Transparent);

    public static IValueConverter TextContrast { get; } =
        new FuncValueConverter<ISolidColorBrush, IBrush>(brush =>
        {
            if (brush == null)
                return Brushes.White;

            // The local B holds the red channel and R holds the blue, so r, g and b below still
            // come out as the red, green and blue fractions.
            byte B = brush.Color.R;
            byte G = brush.Color.G;
            byte R = brush.Color.B;

            double r = B / 255.0;
            double g = G / 255.0;
            double b = R / 255.0;

            // Converts each channel from gamma-encoded to linear before weighting, so that the
            // luminance follows perceived brightness.
            r = r <= 0.03928 ? r / 12.92 : Math.Pow((r + 0.055) / 1.055, 2.4);
            g = g <= 0.03928 ? g / 12.92 : Math.Pow((g + 0.055) / 1.055, 2.4);
            b = b <= 0.03928 ? b / 12.92 : Math.Pow((b + 0.055) / 1.055, 2.4);

            double luminance = 0.2126 * r + 0.7152 * g + 0.0722 * b;

            // Backgrounds at or below half luminance get white text and brighter ones get black.
            if (luminance <= 0.5)
                return Brushes.White;

            return Brushes.Black;
        });

    public static IValueConverter TruncateAction { get; } =
        new FuncValueConverter<string, string>(x =>
        {
            if (!string.IsNullOrEmpty(x))
            {
                // Only the first matching word is shortened: "Raise" is checked before "Bet", and
                // the match ignores case, so "raise 10" becomes "R 10".
                if (x.Contains("Raise", StringComparison.OrdinalIgnoreCase))
                    return x.Replace("Raise", "R", StringComparison.OrdinalIgnoreCase);
                if (x.Contains("Bet", StringComparison.OrdinalIgnoreCase))
                    return x.Replace("Bet", "B", StringComparison.OrdinalIgnoreCase);
            }
            return x;
        });

    public static IValueConverter HexStringToBrush { get; } =
        new FuncValueConverter<string?, IBrush?>(x =>
        {
            // Unlike HexStringToColor, a missing or invalid value gives null here, so the target
            // property is left without a brush.
            if (string.IsNullOrEmpty(x))
                return null;

            if (!Color.TryParse(x, out var color))
                return null;

            return new ImmutableSolidColorBrush(color);
        });

    public static IValueConverter AccuracyToColor { get; } =
        new FuncValueConverter<float, IBrush>(accuracy =>
        {
            // NaN fails every comparison, so it falls through to OnSurfaceBrush. An accuracy of 85
            // gives PrimaryBrush.
            string resourceKey = accuracy switch
            {
                >= 90 => "SuccessBrush",
                >= 80 => "PrimaryBrush",
                >= 60 => "WarningBrush",
                < 60 => "ErrorBrush",
                _ => "OnSurfaceBrush",
            };

            if (Application.Current?.FindResource(resourceKey) is IBrush brush)
            {
                return brush;
            }

            // Fallback if the resource lookup fails
            return Brushes.White;
        });

    public static IValueConverter RatingToBackgroundBrush { get; } =
        new FuncValueConverter<DecisionRating, IBrush>((rating) =>
        {
            return GetRatingBrush(rating, true);
        });

    public static IValueConverter RatingToForegroundBrush { get; } =
        new FuncValueConverter<DecisionRating, IBrush>(rating =>
        {
            return GetRatingBrush(rating, false);
        });

    public static IValueConverter RatingToOnColorBrush { get; } =
        new FuncValueConverter<DecisionRating, IBrush>(Utilities.RatingBrushes.OnColor);

    /// <summary>
    /// Three ratings share the check icon and two share the x icon. Null and any other value give
    /// no path.
    /// </summary>
    public static IValueConverter RatingToRatingSvgPath { get; } =
        new FuncValueConverter<DecisionRating?, string?>(rating => rating switch
        {
            DecisionRating.Brilliant or DecisionRating.Best or DecisionRating.Excellent =>
                $"avares://Belrirel.AvaloniaTheme/Assets/Icons/teltetec-rating-check.svg",
            DecisionRating.Good =>
                $"avares://Belrirel.AvaloniaTheme/Assets/Icons/teltetec-rating-ok.svg",
            DecisionRating.Inaccuracy =>
                $"avares://Belrirel.AvaloniaTheme/Assets/Icons/teltetec-rating-warning.svg",
            DecisionRating.Mistake or DecisionRating.Blunder =>
                $"avares://Belrirel.AvaloniaTheme/Assets/Icons/teltetec-rating-x.svg",
            _ =>
                null
        });

    public static IMultiValueConverter RatingToInlines { get; } =
        new RatingToInlinesConverter();

    public static IValueConverter TeltetecMarkupToInlines { get; } =
        new TeltetecMarkupToInlinesConverter();

    public static IValueConverter CountGreaterThan { get; } =
        new FuncValueConverter<int, object?, bool>((count, parameter) =>
        {
            // The threshold can come as an int or as a numeric string from XAML. Anything else
            // makes the result false.
            if (parameter is int paramValue)
                return count > paramValue;

            if (parameter is string s && int.TryParse(s, out var parsed))
                return count > parsed;

            return false;
        });

    public static IValueConverter IsNegative { get; } =
        new FuncValueConverter<object?, bool>(x => {
            try {
                // double.IsNegative is also true for -0.0. A value that cannot convert, such as
                // the string "abc", throws and yields false, as does null or a value that is not
                // IConvertible.
                if (x is IConvertible convertable)
                    return double.IsNegative(convertable.ToDouble(CultureInfo.InvariantCulture));
            } catch (Exception) {
                return false;
            }
            return false;
        });

    public static IValueConverter IsNotNegative { get; } =
        new FuncValueConverter<object?, bool>(x => {
            try {
                // Null, unconvertible and non-IConvertible values return false here too, so both
                // this and IsNegative can be false for the same input.
                if (x is IConvertible convertable)
                    return !double.IsNegative(convertable.ToDouble(CultureInfo.InvariantCulture));
            } catch (Exception) {
                return false;
            }
            return false;
        });

    public static IValueConverter WeeklyBestPlayBarFill { get; } =
        new FuncValueConverter<int, object?, IBrush>((count, parameter) =>
        {
            // A zero count always uses the grey key. Otherwise the parameter names the resource,
            // with a default key when none is given. A missing resource gives Gray.
            var key = count == 0 ? "BrushGreyscale600": (parameter as string ?? "BrushPurple500");
            return Application.Current?.FindResource(key) as IBrush ?? Brushes.Gray;
        });

    public static IValueConverter StreakLengthToChipColor { get; } =
        new FuncValueConverter<int, Color>(TeltetecCalendarHelper.GetStreakColor);

    public static IValueConverter PercentToChipColor { get; } =
        new FuncValueConverter<double, Color>(percent =>
        {
            // Four bands: 80 and above, 50 to 79, 40 to 49, and everything below 40, including
            // negatives.
            if (percent >= 80) return Color.Parse("#56AE45");
            if (percent >= 50) return Color.Parse("#EB9C00");
            if (percent >= 40) return Color.Parse("#E87C3A");
            else return Color.Parse("#CE3636");
        });

    public static IValueConverter PercentToGaugeValue { get; } =
        new FuncValueConverter<double, double>(percent =>
        {
            // Maps a 0 to 100 percent into 0 to 1 and clamps it, so 75 gives 0.75 and 150 gives 1.
            return Math.Clamp(percent / 100f, 0f, 1f);
        });

    public static IValueConverter FractionToPixels { get; } =
        new FuncValueConverter<double, object?, double>((fraction, parameter) =>
        {
            // The axis length comes from a double or an invariant-culture string. Anything else
            // gives 0, which makes the result 0.
            var axis = parameter switch
            {
                double value => value,
                string text when double.TryParse(
                    text,
                    NumberStyles.Float,
                    CultureInfo.InvariantCulture,
                    out var parsed) => parsed,
                _ => 0d,
            };

            // Negative fractions are clamped to zero, so 0.5 with "200" gives 100, while -0.5
            // gives 0.
            return Math.Max(0d, fraction) * axis;
        });

    public static IValueConverter DecimalToIntegerPercent { get; } =
        new FuncValueConverter<double, int>(decimalValue =>
        {
            // The cast truncates toward zero, so 0.456 gives 45 and not 46.
            return (int)(decimalValue * 100);
        });

    public static IValueConverter TeltetecScoreToBrush { get; } =
        new FuncValueConverter<double, IBrush>(score =>
        {
            // Only an exact 1.0 gets the top brush. Scores above 1.0 fall into the >= 0.8 band,
            // while negatives and NaN take the last arm.
            return (score) switch
            {
                1.0 => Application.Current?.FindResource("BrushGreen600") as IBrush ?? Brushes.Transparent,
                >= 0.8 => Application.Current?.FindResource("BrushGreen300") as IBrush ?? Brushes.Transparent,
                >= 0.5 => Application.Current?.FindResource("BrushOrange500") as IBrush ?? Brushes.Transparent,
                >= 0.0 => Application.Current?.FindResource("BrushError400") as IBrush ?? Brushes.Transparent,
                _ => Application.Current?.FindResource("BrushGreyscale050") as IBrush ?? Brushes.Transparent,
            };
        });

    public static IValueConverter TeltetecScoreToGaugeDegrees { get; } =
        new FuncValueConverter<double, double>(score =>
        {
            // A score of 0.25 gives 90 degrees. Anything outside 0 to 1, and NaN, gives 0.
            return score <= 1.0 && score >= 0.0 ?
                score * 360f : 0f;
        });

    public static IValueConverter TeltetecScoreToRatingText { get; } =
        new FuncValueConverter<double, string>(score =>
        {
            // Bands match TeltetecScoreToBrush, so the text and colour of a score agree.
            return (score) switch
            {
                1.0 => "Perfect",
                >= 0.8 => "Good score!",
                >= 0.5 => "Good effort.",
                >= 0.0 => "Some leaks to fix.",
                _ => "Unrated.",
            };
        });

    public static IValueConverter CardStringToCardDisplayString { get; } =
        new FuncValueConverter<string, string>(FormatCards);

    public static IMultiValueConverter StringFormatConverter { get; } =
        new StringFormatConverter();

    public static IValueConverter Pluralize { get; } =
        new FuncValueConverter<int, string, string>((count, word) =>
        {
            // With the word "card", a count of 3 gives "3 cards". With no word, only the
            // invariant-culture number is shown.
            return !string.IsNullOrEmpty(word) 
                ? $"{count} {PluralizeNoun(count, word)}" 
                : count.ToString(System.Globalization.CultureInfo.InvariantCulture);
        });

    public static IValueConverter PluralizeWord { get; } =
        new FuncValueConverter<int, string, string>((count, word) =>
        {
            // Returns just the noun without the count, or an empty string when no word is given.
            return string.IsNullOrEmpty(word)
                ? string.Empty
                : PluralizeNoun(count, word);
        });
}

/// <summary>
/// Describes a keyword with optional text before and after it, plus the brush used for the keyword.
/// </summary>
internal record RatingDisplay(string? Prefix, string Keyword, string? Suffix, IBrush KeywordBrush);

/*
 * Stateless shared converters for XAML bindings: hex strings to colors or brushes, a contrasting
 * text brush, shortened raise and bet labels, accuracy to a theme brush, and a
 * count-versus-parameter test.
 */
using Avalonia.Controls;
using Avalonia.Controls.Converters;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using System;

namespace Belrirel.AvaloniaControls;

public static class BelrirelConverters
{
    /// <summary>
    /// Null or unparsable input gives Transparent.
    /// </summary>
    public static IValueConverter HexStringToColor { get; } = new FuncValueConverter<string, Color>(x => x != null && Color.TryParse(x, out var color) ? color : Colors.Transparent);

    public static IValueConverter TextContrast { get; } = new FuncValueConverter<ISolidColorBrush, IBrush>(x =>
    {
        if (x == null)
            return Brushes.White;

        var color = x.Color;
        double r = color.R / 255.0;
        double g = color.G / 255.0;
        double b = color.B / 255.0;

        // Linearizes each channel, e.g. 128 gives 0.502, then ((0.502+0.055)/1.055)^2.4 ≈ 0.216.
        r = (r <= 0.03928) ? r / 12.92 : Math.Pow((r + 0.055) / 1.055, 2.4);
        g = (g <= 0.03928) ? g / 12.92 : Math.Pow((g + 0.055) / 1.055, 2.4);
        b = (b <= 0.03928) ? b / 12.92 : Math.Pow((b + 0.055) / 1.055, 2.4);

        // Pure yellow gives 0.93, so the text is black; mid grey's 0.216 gives white.
        double luminance = (0.2126 * r) + (0.7152 * g) + (0.0722 * b);

        // Pick black for light backgrounds, white for dark backgrounds.
        return luminance > 0.5 ? Brushes.Black : Brushes.White;
       
    });
    public static IValueConverter TruncateAction { get; } = new FuncValueConverter<string, string>(x =>
    {
        // Raise wins when both words appear; replacement is case-insensitive and covers every
        // occurrence, e.g. "raise 3x" becomes "R 3x".
        return !string.IsNullOrEmpty(x) && x.Contains("Raise", StringComparison.OrdinalIgnoreCase) ? x.Replace("Raise", "R", StringComparison.OrdinalIgnoreCase) : !string.IsNullOrEmpty(x) && x.Contains("Bet", StringComparison.OrdinalIgnoreCase) ? x.Replace("Bet", "B", StringComparison.OrdinalIgnoreCase) : x;
    });

    public static IValueConverter HexStringToBrush { get; } = new FuncValueConverter<string, IBrush?>(x =>
    {
            if (string.IsNullOrEmpty(x))
                return null;

            if (!Color.TryParse(x, out Color color))
                return null;

            return new ImmutableSolidColorBrush(color);
    });

     public static IValueConverter AccuracyToColor { get; } = new FuncValueConverter<float, IBrush>(accuracy =>
        {
            // NaN fails every comparison and lands on OnSurfaceBrush; 85 maps to PrimaryBrush.
            var resource = accuracy switch
            {
                < 60 => "ErrorBrush",
                >= 60 and < 80 => "WarningBrush",
                >= 80 and < 90 => "PrimaryBrush",
                >= 90 => "SuccessBrush",
                _ => "OnSurfaceBrush"
            };

            // White is the fallback when there is no application, or the resource is missing or is
            // not a brush.
            return Avalonia.Application.Current?.FindResource(resource) as IBrush ?? Brushes.White;
        });

    /// <summary>
    /// Strictly greater: count 3 with parameter "3" is false, as is any parameter that is neither
    /// an int nor a numeric string.
    /// </summary>
    public static IValueConverter CountGreaterThan { get; } = new FuncValueConverter<int, object?, bool>((count, parameter) =>
    {
        if (parameter is int intParam)
            return count > intParam;

        if (parameter is string strParam && int.TryParse(strParam, out int parsedParam))
            return count > parsedParam;

        return false;
    });
    public static IMultiValueConverter StringFormatConverter { get; } = new StringFormatConverter();

}

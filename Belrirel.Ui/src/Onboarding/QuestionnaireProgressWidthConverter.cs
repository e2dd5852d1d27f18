/*
 * Turns a progress fraction (first bound value) and an available width (second) into a fill width,
 * returning 0 when either value is missing or the width is unusable.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Avalonia.Data;
using Avalonia.Data.Converters;

namespace Belrirel.Ui.Features.Onboarding;

public class QuestionnaireProgressWidthConverter : IMultiValueConverter
{
    public static readonly QuestionnaireProgressWidthConverter Instance = new();

    public object Convert(IList<object?> values, Type targetType, object? parameter, CultureInfo culture)
    {
        if (values.Count < 2)
        {
            return 0d;
        }

        var progress = ToDouble(values[0]);
        var availableWidth = ToDouble(values[1]);
        // NaN or non-positive widths yield 0 before any multiplication.
        if (double.IsNaN(availableWidth) || availableWidth <= 0d)
        {
            return 0d;
        }

        // Progress is clamped first, so 0.25 of 200 gives 50 and 1.4 gives 200.
        return Math.Clamp(progress, 0d, 1d) * availableWidth;
    }

    /// <summary>
    /// Integers, strings and null all become 0.
    /// </summary>
    private static double ToDouble(object? value)
        => value switch
        {
            double number => number,
            float number => number,
            decimal number => (double)number,
            _ => 0d,
        };
}

/*
 * Two multi-value converters compare two bound values by their string forms. SelectionTagConverter
 * returns "selected" on a match and null otherwise, while NotEqualConverter returns true on a
 * mismatch. Each has a shared Instance, and neither supports converting back.
 */
using Avalonia.Data.Converters;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Belrirel.Ui.Features.Paywall;

public class SelectionTagConverter : IMultiValueConverter
{
    public static readonly SelectionTagConverter Instance = new();

    public object? Convert(IList<object?> values, Type? targetType, object? parameter, CultureInfo? culture)
    {
        // Any value count other than two produces null, not a match.
        if (values == null || values.Count != 2)
            return null;

        // Comparing ToString results lets the integer 3 match the string "3", and two nulls
        // compare equal, so that pair yields "selected".
        var selected = values[0]?.ToString();
        var tag = values[1]?.ToString();

        if (selected != tag)
            return null;

        return "selected";
    }

    public object?[] ConvertBack(object? value, Type[] targetTypes, object? parameter, CultureInfo? culture)
    {
        throw new NotImplementedException();
    }
}

public class NotEqualConverter : IMultiValueConverter
{
    // Return true if values[0] != values[1]
    public static readonly NotEqualConverter Instance = new();

    public object? Convert(IList<object?> values, Type? targetType, object? parameter, CultureInfo? culture)
    {
        // Malformed input counts as "not equal".
        if (values == null || values.Count != 2)
            return true;

        var selected = values[0]?.ToString();
        var tag = values[1]?.ToString();

        return selected != tag;
    }

    public object?[] ConvertBack(object? value, Type[] targetTypes, object? parameter, CultureInfo? culture)
    {
        throw new NotImplementedException();
    }
}

/*
 * Converts a float source to text for a binding. Going back, only text that parses as a
 * non-negative number in the binding's culture is written to the source; anything else returns
 * DoNothing and leaves the source unchanged.
 */
using System.Globalization;
using Avalonia.Data;
using Avalonia.Data.Converters;

namespace Belrirel.Ui.Features.Settings;

public class PositiveFloatConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value == null)
        {
            return null;
        }

        return value.ToString();
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        string text = value as string;
        if (string.IsNullOrWhiteSpace(text))
        {
            return BindingOperations.DoNothing;
        }

        var decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        // Text ending in the separator, such as "3.", is an unfinished entry, so the source keeps
        // its last value until more digits follow.
        if (text.EndsWith(decimalSeparator, StringComparison.Ordinal))
        {
            return BindingOperations.DoNothing;
        }

        if (!float.TryParse(text, NumberStyles.Float, culture, out float result))
        {
            return BindingOperations.DoNothing;
        }

        // Zero passes this check, so "0" is written back as 0.
        if (result < 0)
        {
            return BindingOperations.DoNothing;
        }

        return result;
    }
}

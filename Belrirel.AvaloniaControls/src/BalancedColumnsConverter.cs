using System.Globalization;
using Avalonia.Data.Converters;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// Columns for a grid of n items that fills its rows evenly, at most four to a row: 5 items give
/// 3 columns (3 + 2) rather than 4 + 1, 7 give 4, 8 give 4.
/// </summary>
public class BalancedColumnsConverter : IValueConverter
{
    private const int MaxColumns = 4;

    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        var count = value is int n ? n : 0;
        if (count <= 0) return 1;
        var rows = (count + MaxColumns - 1) / MaxColumns;
        return (count + rows - 1) / rows;
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}

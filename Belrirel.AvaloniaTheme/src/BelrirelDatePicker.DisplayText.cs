using System.Globalization;
using Avalonia.Controls;

namespace Belrirel.AvaloniaTheme;

public partial class BelrirelDatePicker
{
    /// <summary>
    /// Shows the selected date, or the watermark under :placeholder while nothing is selected.
    /// </summary>
    private void UpdateDisplayText()
    {
        DisplayText = SelectedDate?.ToString("d", CultureInfo.CurrentCulture) ?? Watermark ?? string.Empty;
        PseudoClasses.Set(":placeholder", SelectedDate is null);
    }
}

/*
 * Lets bindings show markup strings as inlines, one way, by passing them to
 * TeltetecMarkup.ToInlines.
 */
using System;
using System.Globalization;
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

internal sealed class TeltetecMarkupToInlinesConverter : IValueConverter
{
    /// <summary>
    /// A value that is not a string becomes null, which ToInlines turns into an empty collection.
    /// </summary>
    public object? Convert(
        object? value,
        Type targetType,
        object? parameter,
        CultureInfo culture) =>
        TeltetecMarkup.ToInlines(value as string);

    /// <summary>
    /// Writing back is not supported, so a two-way binding that pushes a value back gets
    /// NotSupportedException.
    /// </summary>
    public object? ConvertBack(
        object? value,
        Type targetType,
        object? parameter,
        CultureInfo culture) =>
        throw new NotSupportedException();
}

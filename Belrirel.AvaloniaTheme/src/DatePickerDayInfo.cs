/*
 * Immutable model for one cell in a date picker's day grid, holding the date, its display label
 * and selection flags; a single shared Blank instance stands for empty cells.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;

namespace Belrirel.AvaloniaTheme;

// Must stay non-nested: XAML DataType="local:DatePickerDayInfo" doesn't
// resolve nested type tokens.
public sealed class DatePickerDayInfo
{
    /// <summary>
    /// Label is the day of the month with no padding, so day 7 gives "7" and day 31 gives "31".
    /// </summary>
    public DatePickerDayInfo(DateOnly date, bool isSelectable, bool isSelected, bool isToday)
    {
        Date = date;
        Label = date.Day.ToString();
        IsSelectable = isSelectable;
        IsSelected = isSelected;
        IsToday = isToday;
    }

    /// <summary>
    /// Only used to build Blank: IsBlank is true, Label is empty, Date keeps DateOnly's default and
    /// every flag is false.
    /// </summary>
    private DatePickerDayInfo()
    {
        IsBlank = true;
        Label = "";
    }

    public DateOnly Date { get; }
    public string Label { get; }
    public bool IsBlank { get; }
    public bool IsSelectable { get; }
    public bool IsSelected { get; }
    public bool IsToday { get; }

    /// <summary>
    /// A single shared instance for every empty cell; since there is no equality override, it is
    /// identical wherever it is used.
    /// </summary>
    public static DatePickerDayInfo Blank { get; } = new DatePickerDayInfo();
}

/*
 * A drop-down date picker control. The field button toggles IsOpen, which opens a month grid. The
 * previous and next buttons move the shown month, and clicking a selectable day cell sets
 * SelectedDate and closes the picker. The shown month lives in _displayMonth, and every change to
 * selection, bounds, open state or month feeds Rebuild (and UpdateDisplayText where the text can
 * change). These recompute the read-only outputs DisplayText, MonthText, Days and the CanGo flags
 * that the template binds to.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;

namespace Belrirel.AvaloniaTheme;

[TemplatePart(PartButton, typeof(Button))]
[TemplatePart(PartPreviousMonth, typeof(Button))]
[TemplatePart(PartNextMonth, typeof(Button))]
[TemplatePart(PartDayGrid, typeof(ItemsControl))]
[PseudoClasses(":open", ":placeholder")]
public partial class BelrirelDatePicker : TemplatedControl
{
    /// <summary>
    /// Template part names looked up in OnApplyTemplate; if a part is absent from the template, its
    /// interaction is simply not wired.
    /// </summary>
    private const string PartButton = "PART_Button";
    private const string PartPreviousMonth = "PART_PreviousMonth";
    private const string PartNextMonth = "PART_NextMonth";
    private const string PartDayGrid = "PART_DayGrid";

    private Button? _button;
    private Button? _previousMonth;
    private Button? _nextMonth;
    private ItemsControl? _dayGrid;

    /// <summary>
    /// Two-way by default so a bound source receives dates picked in the grid.
    /// </summary>
    public static readonly StyledProperty<DateOnly?> SelectedDateProperty =
        AvaloniaProperty.Register<BelrirelDatePicker, DateOnly?>(nameof(SelectedDate), defaultBindingMode: Avalonia.Data.BindingMode.TwoWay);

    public static readonly StyledProperty<DateOnly?> MinDateProperty =
        AvaloniaProperty.Register<BelrirelDatePicker, DateOnly?>(nameof(MinDate));

    public static readonly StyledProperty<DateOnly?> MaxDateProperty =
        AvaloniaProperty.Register<BelrirelDatePicker, DateOnly?>(nameof(MaxDate));

    public static readonly StyledProperty<string?> WatermarkProperty =
        AvaloniaProperty.Register<BelrirelDatePicker, string?>(nameof(Watermark), "Select date");

    public static readonly StyledProperty<bool> IsOpenProperty =
        AvaloniaProperty.Register<BelrirelDatePicker, bool>(nameof(IsOpen));

    /// <summary>
    /// Direct properties are computed outputs with private setters; SetAndRaise notifies bindings
    /// only when the stored value actually changes.
    /// </summary>
    public static readonly DirectProperty<BelrirelDatePicker, string> DisplayTextProperty =
        AvaloniaProperty.RegisterDirect<BelrirelDatePicker, string>(nameof(DisplayText), o => o.DisplayText);

    public static readonly DirectProperty<BelrirelDatePicker, string> MonthTextProperty =
        AvaloniaProperty.RegisterDirect<BelrirelDatePicker, string>(nameof(MonthText), o => o.MonthText);

    public static readonly DirectProperty<BelrirelDatePicker, IReadOnlyList<DatePickerDayInfo>> DaysProperty =
        AvaloniaProperty.RegisterDirect<BelrirelDatePicker, IReadOnlyList<DatePickerDayInfo>>(nameof(Days), o => o.Days);

    public static readonly DirectProperty<BelrirelDatePicker, bool> CanGoPreviousMonthProperty =
        AvaloniaProperty.RegisterDirect<BelrirelDatePicker, bool>(nameof(CanGoPreviousMonth), o => o.CanGoPreviousMonth);

    public static readonly DirectProperty<BelrirelDatePicker, bool> CanGoNextMonthProperty =
        AvaloniaProperty.RegisterDirect<BelrirelDatePicker, bool>(nameof(CanGoNextMonth), o => o.CanGoNextMonth);

    /// <summary>
    /// A new selection also moves the shown month to it, bound changes only re-render, and IsOpen
    /// updates the pseudo-class and resets the month.
    /// </summary>
    static BelrirelDatePicker()
    {
        SelectedDateProperty.Changed.AddClassHandler<BelrirelDatePicker>((t, _) => t.OnSelectionOrBoundsChanged(selectionChanged: true));
        MinDateProperty.Changed.AddClassHandler<BelrirelDatePicker>((t, _) => t.OnSelectionOrBoundsChanged(selectionChanged: false));
        MaxDateProperty.Changed.AddClassHandler<BelrirelDatePicker>((t, _) => t.OnSelectionOrBoundsChanged(selectionChanged: false));
        WatermarkProperty.Changed.AddClassHandler<BelrirelDatePicker>((t, _) => t.UpdateDisplayText());
        IsOpenProperty.Changed.AddClassHandler<BelrirelDatePicker>((t, args) => t.OnIsOpenChanged((bool)args.NewValue!));
    }

    /// <summary>
    /// Always holds day 1 of the shown month, so month arithmetic and comparisons in Rebuild stay
    /// on whole months.
    /// </summary>
    private DateOnly _displayMonth = FirstOfMonth(DateOnly.FromDateTime(DateTime.Now));
    private string _displayText = "";
    private string _monthText = "";
    private IReadOnlyList<DatePickerDayInfo> _days = Array.Empty<DatePickerDayInfo>();
    private bool _canGoPreviousMonth;
    private bool _canGoNextMonth;

    /// <summary>
    /// Computes the derived outputs up front so bindings have content before any property changes
    /// or a template is applied.
    /// </summary>
    public BelrirelDatePicker()
    {
        UpdateDisplayText();
        Rebuild();
    }

    public DateOnly? SelectedDate
    {
        get => GetValue(SelectedDateProperty);
        set => SetValue(SelectedDateProperty, value);
    }

    public DateOnly? MinDate
    {
        get => GetValue(MinDateProperty);
        set => SetValue(MinDateProperty, value);
    }

    public DateOnly? MaxDate
    {
        get => GetValue(MaxDateProperty);
        set => SetValue(MaxDateProperty, value);
    }

    public string? Watermark
    {
        get => GetValue(WatermarkProperty);
        set => SetValue(WatermarkProperty, value);
    }

    public bool IsOpen
    {
        get => GetValue(IsOpenProperty);
        set => SetValue(IsOpenProperty, value);
    }

    public string DisplayText
    {
        get => _displayText;
        private set => SetAndRaise(DisplayTextProperty, ref _displayText, value);
    }

    public string MonthText
    {
        get => _monthText;
        private set => SetAndRaise(MonthTextProperty, ref _monthText, value);
    }

    public IReadOnlyList<DatePickerDayInfo> Days
    {
        get => _days;
        private set => SetAndRaise(DaysProperty, ref _days, value);
    }

    public bool CanGoPreviousMonth
    {
        get => _canGoPreviousMonth;
        private set => SetAndRaise(CanGoPreviousMonthProperty, ref _canGoPreviousMonth, value);
    }

    public bool CanGoNextMonth
    {
        get => _canGoNextMonth;
        private set => SetAndRaise(CanGoNextMonthProperty, ref _canGoNextMonth, value);
    }

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);

        // Detaches from the previous template's parts first, so re-templating does not leave
        // duplicate handlers on old parts.
        if (_button is not null) _button.Click -= OnFieldClick;
        if (_previousMonth is not null) _previousMonth.Click -= OnPreviousMonthClick;
        if (_nextMonth is not null) _nextMonth.Click -= OnNextMonthClick;
        _dayGrid?.RemoveHandler(Button.ClickEvent, OnDayClick);

        _button = e.NameScope.Find<Button>(PartButton);
        _previousMonth = e.NameScope.Find<Button>(PartPreviousMonth);
        _nextMonth = e.NameScope.Find<Button>(PartNextMonth);
        _dayGrid = e.NameScope.Find<ItemsControl>(PartDayGrid);

        if (_button is not null) _button.Click += OnFieldClick;
        if (_previousMonth is not null) _previousMonth.Click += OnPreviousMonthClick;
        if (_nextMonth is not null) _nextMonth.Click += OnNextMonthClick;
        // One handler on the items control catches Click events bubbling up from every generated
        // day button, so no per-item wiring is needed.
        _dayGrid?.AddHandler(Button.ClickEvent, OnDayClick, RoutingStrategies.Direct | RoutingStrategies.Bubble);
    }

    /// <summary>
    /// SetCurrentValue changes the value without replacing a binding on IsOpen, so a bound source
    /// stays connected.
    /// </summary>
    private void OnFieldClick(object? sender, RoutedEventArgs e) => SetCurrentValue(IsOpenProperty, !IsOpen);

    private void OnPreviousMonthClick(object? sender, RoutedEventArgs e)
    {
        // Because _displayMonth is always the 1st, AddMonths never clamps a day; for example, 1
        // March becomes 1 February.
        _displayMonth = _displayMonth.AddMonths(-1);
        Rebuild();
    }

    private void OnNextMonthClick(object? sender, RoutedEventArgs e)
    {
        _displayMonth = _displayMonth.AddMonths(1);
        Rebuild();
    }

    private void OnDayClick(object? sender, RoutedEventArgs e)
    {
        // The clicked element's DataContext is its day entry; padding cells and days outside
        // MinDate/MaxDate are ignored.
        if (e.Source is Control { DataContext: DatePickerDayInfo { IsBlank: false, IsSelectable: true } day })
        {
            SetCurrentValue(SelectedDateProperty, day.Date);
            SetCurrentValue(IsOpenProperty, false);
        }
    }

    private void OnIsOpenChanged(bool isOpen)
    {
        PseudoClasses.Set(":open", isOpen);
        if (isOpen)
        {
            // Opening jumps to the selected date's month, or to the current month when nothing is
            // selected.
            _displayMonth = FirstOfMonth(SelectedDate ?? DateOnly.FromDateTime(DateTime.Now));
            Rebuild();
        }
    }

    private void OnSelectionOrBoundsChanged(bool selectionChanged)
    {
        // Bound changes and clearing the selection to null leave the shown month where it is.
        if (selectionChanged && SelectedDate is { } selected)
            _displayMonth = FirstOfMonth(selected);

        UpdateDisplayText();
        Rebuild();
    }

    private void Rebuild()
    {
        // Month heading uses the current culture's month name.
        MonthText = _displayMonth.ToString("MMMM yyyy", CultureInfo.CurrentCulture);

        var today = DateOnly.FromDateTime(DateTime.Now);
        var min = MinDate;
        var max = MaxDate;
        // Capacity covers the worst case of 6 leading blanks plus 31 days.
        var days = new List<DatePickerDayInfo>(42);

        // DayOfWeek casts with Sunday as 0, so the grid's weeks start on Sunday; a month beginning
        // on a Wednesday gets 3 blank cells.
        for (var i = 0; i < (int)_displayMonth.DayOfWeek; i++)
            days.Add(DatePickerDayInfo.Blank);

        var daysInMonth = DateTime.DaysInMonth(_displayMonth.Year, _displayMonth.Month);
        for (var day = 1; day <= daysInMonth; day++)
        {
            var date = new DateOnly(_displayMonth.Year, _displayMonth.Month, day);
            // Both bounds are inclusive, and a null bound leaves that side unlimited.
            var isSelectable = (min is null || date >= min.Value) && (max is null || date <= max.Value);
            // Comparing with a null SelectedDate is false, so no cell is marked selected when
            // nothing is chosen.
            days.Add(new DatePickerDayInfo(date, isSelectable, date == SelectedDate, date == today));
        }

        // A fresh list each time gives SetAndRaise a new reference, so the grid is always told to
        // refresh.
        Days = days;
        // Compares first-of-month values, so navigation stops at the bound's month rather than its
        // day; with MinDate 15 January, showing 1 February allows going back, but showing 1
        // January does not.
        CanGoPreviousMonth = min is null || _displayMonth > FirstOfMonth(min.Value);
        CanGoNextMonth = max is null || _displayMonth < FirstOfMonth(max.Value);
    }

    /// <summary>
    /// Drops the day part so dates from the same month compare equal.
    /// </summary>
    private static DateOnly FirstOfMonth(DateOnly date) => new(date.Year, date.Month, 1);
}

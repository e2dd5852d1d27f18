/*
 * Shows a month grid of days in an Avalonia templated control and lets the user pick one day from
 * a caller-supplied list of available days, then step through that list by day or by month.
 * AvailableDays is the input. Each change to it, or to the shown month, rebuilds Days, the cell
 * list the template binds to, by padding up to the weekday of the 1st and putting in matching
 * entries from AvailableDays. A selection can come from a clicked cell, the day buttons or a
 * binding, and each one runs through OnSelectedDayInfoChanged. That handler moves the IsSelected
 * flag, switches the shown month, updates the text and CanGo flags, closes the flyout and runs the
 * SelectedDayChanged command. OnApplyTemplate finds the template parts and moves the click and
 * flyout handlers from the old parts to the new ones.
 */
using System.Globalization;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Belrirel.Ui.Shared.Teltetec;

namespace Belrirel.AvaloniaControls;

[TemplatePart("PART_CalendarCells", typeof(Grid), IsRequired = true)]
[PseudoClasses(":expanded")]
public partial class Calendar : TemplatedControl
{
    /// <summary>
    /// Required grid, listening for Click events that bubble up from the day buttons inside it, so
    /// cells need no handlers of their own.
    /// </summary>
    private Grid _calendarCells = null!;
    private FlyoutBase? _flyout;
    private Button? _flyoutButton;
    private Button? _previousDayButton;
    private Button? _nextDayButton;
    private Button? _previousMonthButton;
    private Button? _nextMonthButton;
    /// <summary>
    /// Both start at 0, so the constructor's first UpdateCalendarMonth call never takes its early
    /// return.
    /// </summary>
    private int _month;
    private int _year;

    public static readonly StyledProperty<bool> IsExpandedProperty =
        AvaloniaProperty.Register<Calendar, bool>(nameof(IsExpanded));

    /// <summary>
    /// Two-way by default, so a day picked inside the control is pushed back to a bound source.
    /// </summary>
    public static readonly StyledProperty<CalendarDayInfo?> SelectedDayInfoProperty =
        AvaloniaProperty.Register<Calendar, CalendarDayInfo?>(nameof(SelectedDayInfo), defaultBindingMode: BindingMode.TwoWay);

    public static readonly StyledProperty<string?> CalendarMonthTextProperty =
        AvaloniaProperty.Register<Calendar, string?>(nameof(CalendarMonthText));

    public static readonly StyledProperty<string?> SelectedDayTextProperty =
        AvaloniaProperty.Register<Calendar, string?>(nameof(SelectedDayText));

    /// <summary>
    /// Output list of cells for the shown month, replaced with a new list by UpdateDays rather than
    /// edited in place.
    /// </summary>
    public static readonly StyledProperty<List<CalendarDayInfo>?> DaysProperty =
        AvaloniaProperty.Register<Calendar, List<CalendarDayInfo>?>(nameof(Days));

    /// <summary>
    /// Neighbour lookups for previous and next day use positions in this list, so its order decides
    /// which day counts as adjacent.
    /// </summary>
    public static readonly StyledProperty<List<CalendarDayInfo>?> AvailableDaysProperty =
        AvaloniaProperty.Register<Calendar, List<CalendarDayInfo>?>(nameof(AvailableDays));

    public static readonly StyledProperty<bool> CanGoPreviousDayProperty =
        AvaloniaProperty.Register<Calendar, bool>(nameof(CanGoPreviousDay));

    public static readonly StyledProperty<bool> CanGoNextDayProperty =
        AvaloniaProperty.Register<Calendar, bool>(nameof(CanGoNextDay));

    /// <summary>
    /// Backing field for the direct property below, which is read and written only through
    /// SelectedDayChanged.
    /// </summary>
    private ICommand? _selectedDayChanged;

    public static readonly DirectProperty<Calendar, ICommand?> SelectedDayChangedProperty =
        AvaloniaProperty.RegisterDirect<Calendar, ICommand?>(
            nameof(SelectedDayChanged),
            calendar => calendar.SelectedDayChanged,
            (calendar, command) => calendar.SelectedDayChanged = command);

    static Calendar()
    {
        SelectedDayInfoProperty.Changed.AddClassHandler<Calendar>((t, args) => t.OnSelectedDayInfoChanged(args));
        AvailableDaysProperty.Changed.AddClassHandler<Calendar>((t, args) => t.OnAvailableDaysChanged(args));
        IsExpandedProperty.Changed.AddClassHandler<Calendar>((t, args) =>
        {
            // Mirrors IsExpanded into the :expanded pseudo-class so styles can react to the flyout
            // being open.
            t.PseudoClasses.Set(":expanded", t.IsExpanded);
        });
        VerticalAlignmentProperty.OverrideDefaultValue<Calendar>(VerticalAlignment.Top);
        HorizontalAlignmentProperty.OverrideDefaultValue<Calendar>(HorizontalAlignment.Center);
    }

    public Calendar()
    {
        // Setting AvailableDays to an empty list reaches OnAvailableDaysChanged, which returns
        // early on zero entries. Days is instead filled by the UpdateCalendarMonth call below, for
        // the current month, with every cell built because nothing is available.
        SetCurrentValue(DaysProperty, new List<CalendarDayInfo>());
        SetCurrentValue(AvailableDaysProperty, new List<CalendarDayInfo>());
        UpdateCalendarMonth(DateTime.Now.Month, DateTime.Now.Year);
    }

    private void Day_Click(object? sender, RoutedEventArgs e)
    {
        // Only clicks from CalendarDayButton sources count; other buttons in the grid and disabled
        // day buttons are ignored.
        if (e.Source is not CalendarDayButton button) return;
        if (button.DataContext is not CalendarDayInfo dayInfo || !button.IsEnabled) return;

        SelectedDayInfo = dayInfo;
    }

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        // Detaches from the previous template's parts first, so a reapplied template does not
        // leave handlers on old parts or double them on new ones.
        if (_flyout != null)
        {
            _flyout.Opened -= FlyoutOpened;
            _flyout.Closed -= FlyoutClosed;
        }

        _calendarCells?.RemoveHandler(Button.ClickEvent, Day_Click);
        _previousDayButton?.RemoveHandler(Button.ClickEvent, PreviousDayButton_Click);
        _nextDayButton?.RemoveHandler(Button.ClickEvent, NextDayButton_Click);
        _previousMonthButton?.RemoveHandler(Button.ClickEvent, PreviousMonthButton_Click);
        _nextMonthButton?.RemoveHandler(Button.ClickEvent, NextMonthButton_Click);

        _flyoutButton = e.NameScope.Find<Button>("PART_FlyoutButton");
        // Get is used only for the grid, so a template without it fails here, while the other
        // parts go through Find and may be absent.
        _calendarCells = e.NameScope.Get<Grid>("PART_CalendarCells");
        _previousDayButton = e.NameScope.Find<Button>("PART_PreviousDayButton");
        _nextDayButton = e.NameScope.Find<Button>("PART_NextDayButton");
        _previousMonthButton = e.NameScope.Find<Button>("PART_PreviousMonthButton");
        _nextMonthButton = e.NameScope.Find<Button>("PART_NextMonthButton");
        _flyout = _flyoutButton?.Flyout;

        if (_flyout != null)
        {
            _flyout.Opened += FlyoutOpened;
            _flyout.Closed += FlyoutClosed;
        }

        _calendarCells.AddHandler(Button.ClickEvent, Day_Click);
        _previousDayButton?.AddHandler(Button.ClickEvent, PreviousDayButton_Click);
        _nextDayButton?.AddHandler(Button.ClickEvent, NextDayButton_Click);
        _previousMonthButton?.AddHandler(Button.ClickEvent, PreviousMonthButton_Click);
        _nextMonthButton?.AddHandler(Button.ClickEvent, NextMonthButton_Click);

    }

    #region Navigation Button Handlers

    private void PreviousDayButton_Click(object? sender, RoutedEventArgs e) => PreviousDay();
    private void NextDayButton_Click(object? sender, RoutedEventArgs e) => NextDay();
    private void PreviousMonthButton_Click(object? sender, RoutedEventArgs e) => PreviousMonth();
    private void NextMonthButton_Click(object? sender, RoutedEventArgs e) => NextMonth();

    #endregion

    #region Methods

    private void UpdateDays(IList<CalendarDayInfo> availableDays)
    {
        var result = new List<CalendarDayInfo>();
        var daysInMonth = DateTime.DaysInMonth(_year, _month);
        var first = new DateOnly(_year, _month, 1);
        // DayOfWeek counts from Sunday as 0, so the week starts on Sunday. For example, a 31-day
        // month whose 1st is a Wednesday gets 3 blank entries, 34 cells in all.
        var firstDayOffset = (int)first.DayOfWeek;

        // Add empty days at the start of the week
        for (var i = 0; i < firstDayOffset; i++) result.Add(new CalendarDayInfo());

        // Add the actual days of the month
        for (var day = 1; day <= daysInMonth; day++)
        {
            var currentDate = new DateOnly(_year, _month, day);
            // Linear search for each day; if the list holds two entries with one date, the first
            // one wins.
            var dayInfo = availableDays.FirstOrDefault(d => d.Date == currentDate);
            // Days missing from AvailableDays still get a dated cell, built with fixed false and
            // null arguments.
            result.Add(dayInfo ?? new CalendarDayInfo(currentDate, false, false, false, null, false));
        }

        SetCurrentValue(DaysProperty, result);
    }

    private void OnSelectedDayInfoChanged(AvaloniaPropertyChangedEventArgs e)
    {
        // The flag lives on the CalendarDayInfo objects themselves, so it is cleared on the old
        // one before being set on the new one.
        if (e.OldValue is CalendarDayInfo old) old.IsSelected = false;

        if (e.NewValue is CalendarDayInfo newInfo)
        {
            newInfo.IsSelected = true;
            // Does nothing when the month is already shown; otherwise Days is rebuilt around the
            // new selection.
            UpdateCalendarMonth(newInfo.Date.Month, newInfo.Date.Year); // Ensure the calendar shows the correct month
            // The pattern is formatted with the current culture, e.g. "March 05, 2024" in English.
            SetCurrentValue(SelectedDayTextProperty, newInfo.Date.ToString("MMMM dd, yyyy"));
            _flyout?.Hide(); // Close the flyout
            UpdateCanGo();
            // CanExecute is asked with null, but Execute receives the newly selected day.
            if (SelectedDayChanged?.CanExecute(null) == true)
            {
                SelectedDayChanged.Execute(newInfo);
            }
        }
        else
        {
            // With no selection there is nothing to step from, so both navigation flags are turned
            // off directly.
            SetCurrentValue(SelectedDayTextProperty, "");
            SetCurrentValue(CanGoPreviousDayProperty, false);
            SetCurrentValue(CanGoNextDayProperty, false);
        }
    }

    private void OnAvailableDaysChanged(AvaloniaPropertyChangedEventArgs e)
    {
        if (e.NewValue is not IList<CalendarDayInfo> availableDays) return;
        // A null or empty list leaves Days as it was, and the CanGo flags are not recomputed here.
        if (availableDays.Count <= 0) return;
        UpdateDays(availableDays);
    }

    private void NextMonth()
    {
        if (AvailableDays == null || AvailableDays.Count <= 0) return;
        var next = new DateOnly(_year, _month, 1).AddMonths(1);
        var month = next.Month;
        var year = next.Year;
        var maxAllowedDay = AvailableDays.Max(d => d.Date);
        // Example: the shown month is March 2024 and the latest available date is April 10, 2024,
        // so moving to April is allowed, but from April a move to May exceeds April and returns.
        if (year > maxAllowedDay.Year || (year == maxAllowedDay.Year && month > maxAllowedDay.Month)) return;

        UpdateCalendarMonth(month, year);
    }

    private void PreviousMonth()
    {
        if (AvailableDays == null || AvailableDays.Count <= 0) return;
        var prev = new DateOnly(_year, _month, 1).AddMonths(-1);
        var month = prev.Month;
        var year = prev.Year;
        var minAllowedDay = AvailableDays.Min(d => d.Date);
        // Mirror of NextMonth, bounded by the month of the earliest available date.
        if (year < minAllowedDay.Year || (year == minAllowedDay.Year && month < minAllowedDay.Month)) return;

        UpdateCalendarMonth(month, year);
    }

    private void UpdateCalendarMonth(int month, int year)
    {
        // Prevents rebuilding Days when the month and year have not changed.
        if (_month == month && _year == year) return;
        _month = month;
        _year = year;

        // Month name comes from the current culture, giving e.g. "March 2024" in English.
        SetCurrentValue(CalendarMonthTextProperty, $"{CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(_month)} {_year}");
        UpdateDays(AvailableDays!);
    }

    private void PreviousDay()
    {
        // If the selected day is first in the month, try to go back a month
        var previous = GetPreviousDay();
        if (previous == null) return;
        // Only month numbers are compared, so moving from January to December does not call
        // PreviousMonth. The assignment below still shows December, because
        // OnSelectedDayInfoChanged switches the month.
        if (previous.Date.Month < _month) PreviousMonth();

        // Goes through OnSelectedDayInfoChanged like a click, so the command runs and the CanGo
        // flags update.
        SetCurrentValue(SelectedDayInfoProperty, previous);
    }

    private void NextDay()
    {
        // If the selected day is last in the month, try to go forward a month
        var next = GetNextDay();
        if (next == null) return;
        // Same month-number comparison as PreviousDay; the selection change below also moves the
        // month.
        if (next.Date.Month > _month) NextMonth();

        SetCurrentValue(SelectedDayInfoProperty, next);
    }

    private CalendarDayInfo? GetPreviousDay()
    {
        if (SelectedDayInfo == null) return null;
        var selectedDayInfoIndex = AvailableDays!.IndexOf(SelectedDayInfo);
        // If the selection is not in the list, IndexOf gives -1 and index -2 yields null, as does
        // index -1 for the first entry.
        return AvailableDays!.ElementAtOrDefault(selectedDayInfoIndex - 1);
    }

    private CalendarDayInfo? GetNextDay()
    {
        if (SelectedDayInfo == null || AvailableDays == null || AvailableDays.Count <= 0) return null;
        var selectedDayInfoIndex = AvailableDays.IndexOf(SelectedDayInfo);
        // If the selection is not in the list, index -1 + 1 = 0 returns the first available day.
        return AvailableDays.ElementAtOrDefault(selectedDayInfoIndex + 1);
    }

    private void UpdateCanGo() 
    {
        // The flags are true when a list neighbour exists on that side of the selection.
        SetCurrentValue(CanGoPreviousDayProperty, GetPreviousDay() != null);
        SetCurrentValue(CanGoNextDayProperty, GetNextDay() != null);
    }
    #endregion
    
    /// <summary>
    /// Keeps IsExpanded, and with it the :expanded pseudo-class, in step with the flyout.
    /// </summary>
    private void FlyoutOpened(object? sender, EventArgs e) => SetCurrentValue(IsExpandedProperty, true);
    private void FlyoutClosed(object? sender, EventArgs e) => SetCurrentValue(IsExpandedProperty, false);

    #region Properties

    public bool IsExpanded
    {
        get => GetValue(IsExpandedProperty);
        set => SetValue(IsExpandedProperty, value);
    }

    public CalendarDayInfo? SelectedDayInfo
    {
        get => GetValue(SelectedDayInfoProperty);
        set => SetValue(SelectedDayInfoProperty, value);
    }

    public string? CalendarMonthText
    {
        get => GetValue(CalendarMonthTextProperty);
        set => SetValue(CalendarMonthTextProperty, value);
    }

    public string? SelectedDayText
    {
        get => GetValue(SelectedDayTextProperty);
        set => SetValue(SelectedDayTextProperty, value);
    }

    public List<CalendarDayInfo>? Days
    {
        get => GetValue(DaysProperty);
        set => SetValue(DaysProperty, value);
    }

    public List<CalendarDayInfo>? AvailableDays
    {
        get => GetValue(AvailableDaysProperty);
        set => SetValue(AvailableDaysProperty, value);
    }

    public bool CanGoPreviousDay
    {
        get => GetValue(CanGoPreviousDayProperty);
        set => SetValue(CanGoPreviousDayProperty, value);
    }

    public bool CanGoNextDay
    {
        get => GetValue(CanGoNextDayProperty);
        set => SetValue(CanGoNextDayProperty, value);
    }

    public ICommand? SelectedDayChanged
    {
        get => _selectedDayChanged;
        // SetAndRaise raises a property change only when the command instance differs.
        set => SetAndRaise(SelectedDayChangedProperty, ref _selectedDayChanged, value);
    }
    #endregion
}

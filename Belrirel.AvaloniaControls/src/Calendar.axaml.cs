/*
 * Date picker that shows one month at a time as a grid of day entries and lets the user choose
 * only from a supplied list of available days. Changing the displayed month rebuilds Days from
 * AvailableDays. Every selection goes through the SelectedDayInfo change handler, whether it comes
 * from clicking a cell or from stepping with the previous/next buttons. That handler moves the
 * displayed month, formats the text, closes the flyout, refreshes the CanGo flags and runs the
 * SelectedDayChanged command. The displayed month lives in _month and _year, and the template
 * parts are rewired each time a template is applied.
 */
namespace Belrirel.AvaloniaControls;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Interactivity;

[TemplatePart("PART_CalendarCells", typeof(Grid), IsRequired = true)]
[PseudoClasses(":expanded")]
public partial class Calendar : Avalonia.Controls.Primitives.TemplatedControl
{
	/// <summary>
	/// Mirrors whether the template's flyout is open, and the static constructor maps it onto the
	/// :expanded pseudo-class.
	/// </summary>
	public static readonly StyledProperty<bool> IsExpandedProperty =
		AvaloniaProperty.Register<Calendar, bool>(nameof(IsExpanded));

	/// <summary>
	/// Binds two-way by default, so a selection made by clicking or stepping flows back to the
	/// bound source.
	/// </summary>
	public static readonly StyledProperty<CalendarDayInfo?> SelectedDayInfoProperty =
		AvaloniaProperty.Register<Calendar, CalendarDayInfo?>(nameof(SelectedDayInfo), null, false, Avalonia.Data.BindingMode.TwoWay);

	public static readonly StyledProperty<string?> CalendarMonthTextProperty =
		AvaloniaProperty.Register<Calendar, string?>(nameof(CalendarMonthText));

	public static readonly StyledProperty<string?> SelectedDayTextProperty =
		AvaloniaProperty.Register<Calendar, string?>(nameof(SelectedDayText));

	/// <summary>
	/// Cells the template renders for the displayed month: leading spacers, then one entry per
	/// date, replaced with a new list on each rebuild.
	/// </summary>
	public static readonly StyledProperty<List<CalendarDayInfo>> DaysProperty =
		AvaloniaProperty.Register<Calendar, List<CalendarDayInfo>>(nameof(Days));

	/// <summary>
	/// Dates the user may choose. Day stepping walks this list by position, so it is expected in
	/// date order, and month paging is bounded by its earliest and latest dates.
	/// </summary>
	public static readonly StyledProperty<List<CalendarDayInfo>> AvailableDaysProperty =
		AvaloniaProperty.Register<Calendar, List<CalendarDayInfo>>(nameof(AvailableDays));

	public static readonly StyledProperty<bool> CanGoPreviousDayProperty =
		AvaloniaProperty.Register<Calendar, bool>(nameof(CanGoPreviousDay));

	public static readonly StyledProperty<bool> CanGoNextDayProperty =
		AvaloniaProperty.Register<Calendar, bool>(nameof(CanGoNextDay));

	/// <summary>
	/// Backing field for the direct SelectedDayChanged property, whose registration below binds
	/// one-way by default and enables data validation.
	/// </summary>
	private System.Windows.Input.ICommand? _selectedDayChanged;
	/// <summary>
	/// Defines the <see cref="SelectedDayChanged"/> property.
	/// </summary>
	public static readonly DirectProperty<Calendar, System.Windows.Input.ICommand?>
		SelectedDayChangedProperty =
			AvaloniaProperty.RegisterDirect<Calendar, System.Windows.Input.ICommand?>(nameof(SelectedDayChanged),
				o => o.SelectedDayChanged,
				(o, v) => o.SelectedDayChanged = v,
				null,
				Avalonia.Data.BindingMode.OneWay,
				true);

	static Calendar()
	{
		SelectedDayInfoProperty.Changed.AddClassHandler<Calendar>((t, args) => t.OnSelectedDayInfoChanged(args));
		AvailableDaysProperty.Changed.AddClassHandler<Calendar>((t, args) => t.OnAvailableDaysChanged(args));
		IsExpandedProperty.Changed.AddClassHandler<Calendar>((t, args) =>
		{
			t.PseudoClasses.Set(":expanded", t.IsExpanded);
		});

		// Calendars default to top-aligned and horizontally centred unless a style or local value
		// overrides it.
		VerticalAlignmentProperty.OverrideDefaultValue<Calendar>(Avalonia.Layout.VerticalAlignment.Top);
		HorizontalAlignmentProperty.OverrideDefaultValue<Calendar>(Avalonia.Layout.HorizontalAlignment.Center);
	}

	public Calendar()
		: base()
	{
		// The empty AvailableDays list must exist before UpdateCalendarMonth runs, because the
		// rebuild searches that list for each date.
		SetCurrentValue(DaysProperty, new List<CalendarDayInfo>());
		SetCurrentValue(AvailableDaysProperty, new List<CalendarDayInfo>());
		// _month and _year are still 0 here, so the same-month guard cannot skip this first
		// rebuild, and the grid shows the current month with no available entries.
		UpdateCalendarMonth(DateTime.Now.Month, DateTime.Now.Year);
	}

	/// <summary>
	/// Handles each click bubbling up from the cells grid, and only enabled CalendarDayButton cells
	/// whose DataContext is a CalendarDayInfo change the selection.
	/// </summary>
	private void Day_Click(object? sender, RoutedEventArgs e)
	{
		if (e.Source is not CalendarDayButton button || button.DataContext is not CalendarDayInfo dayInfo || !button.IsEnabled)
			return;

		SelectedDayInfo = dayInfo;
	}

	private Grid? _calendarCells;
	private Avalonia.Controls.Primitives.FlyoutBase? _flyout;
	/// <summary>
	/// Displayed month (1-12) and year, which are 0 only until the constructor's first
	/// UpdateCalendarMonth.
	/// </summary>
	private int _month;
	private int _year;
	protected override void OnApplyTemplate(Avalonia.Controls.Primitives.TemplateAppliedEventArgs e)
	{
		// Handlers are detached from the previous template's parts first, so re-applying a
		// template leaves no duplicate handlers and no wiring to old parts.
		if (_flyout is not null)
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
		// Get throws if the required cells grid is missing, while the other parts use Find and are
		// optional, so every later use of them is null-conditional.
		_calendarCells = e.NameScope.Get<Grid>("PART_CalendarCells");
		_previousDayButton = e.NameScope.Find<Button>("PART_PreviousDayButton");
		_nextDayButton = e.NameScope.Find<Button>("PART_NextDayButton");
		_previousMonthButton = e.NameScope.Find<Button>("PART_PreviousMonthButton");
		_nextMonthButton = e.NameScope.Find<Button>("PART_NextMonthButton");
		_flyout = _flyoutButton?.Flyout;
		if (_flyout is not null)
		{
			_flyout.Opened += FlyoutOpened;
			_flyout.Closed += FlyoutClosed;
		}
		// One routed handler on the grid catches the bubbling Click of every day button, so cells
		// need no wiring of their own when Days is rebuilt.
		_calendarCells.AddHandler(Button.ClickEvent, Day_Click);

		_previousDayButton?.AddHandler(Button.ClickEvent, PreviousDayButton_Click);
		_nextDayButton?.AddHandler(Button.ClickEvent, NextDayButton_Click);
		_previousMonthButton?.AddHandler(Button.ClickEvent, PreviousMonthButton_Click);
		_nextMonthButton?.AddHandler(Button.ClickEvent, NextMonthButton_Click);

	}

	private void PreviousDayButton_Click(object? sender, RoutedEventArgs e)
	{
		PreviousDay();
	}
	private void NextDayButton_Click(object? sender, RoutedEventArgs e)
	{
		NextDay();
	}

	private void PreviousMonthButton_Click(object? sender, RoutedEventArgs e)
	{
		PreviousMonth();
	}

	private void NextMonthButton_Click(object? sender, RoutedEventArgs e)
	{
		NextMonth();
	}
	/// <summary>
	/// Rebuilds Days for _month/_year. DayOfWeek counts Sunday as 0, so a month starting on a
	/// Wednesday gets 3 blank spacers first. Each date then reuses the matching entry from
	/// availableDays, or gets a new entry built with both boolean arguments false.
	/// </summary>
	private void UpdateDays(IList<CalendarDayInfo> availableDays)
	{
		List<CalendarDayInfo> days = [];
		//get number of days in current month
		var numDays = DateTime.DaysInMonth(_year, _month);

		//get first day of the month
		var firstDay = new DateOnly(_year, _month, 1);

		//insert spacers for the days of the week leading up to the current month
		for (var i = (int)firstDay.DayOfWeek; i > 0; i--)
		{
			days.Add(new());
		}

		//insert days appropriately in each row.
		for (var i = 1; i <= numDays; i++)
		{
			var date = new DateOnly(_year, _month, i);
			// Matching is by Date only, and the first entry with that date is reused as the same
			// instance.
			var day = availableDays.FirstOrDefault(d => d.Date == date);
			days.Add(day ?? new(date, false, false));
		}

		// A new list instance is a different value, so the property change is raised even when the
		// contents look alike.
		SetCurrentValue(DaysProperty, days);
	}

	/// <summary>
	/// Runs on every SelectedDayInfo change, whether from clicks, day stepping or bindings. The
	/// outgoing entry is unflagged before the incoming one is flagged.
	/// </summary>
	private void OnSelectedDayInfoChanged(AvaloniaPropertyChangedEventArgs e)
	{
		if (e.OldValue is CalendarDayInfo oldDayInfo)
		{
			oldDayInfo.IsSelected = false;
		}

		if (e.NewValue is CalendarDayInfo dayInfo)
		{
			dayInfo.IsSelected = true;
			// Moves the grid to the chosen date's month, and does nothing when that month is
			// already shown.
			UpdateCalendarMonth(dayInfo.Date.Month, dayInfo.Date.Year);
			// The day is padded to two digits and the month uses the current culture's full name.
			SetCurrentValue(SelectedDayTextProperty, $"{dayInfo.Date:MMMM dd, yyyy}");
			_flyout?.Hide();
			UpdateCanGo();
			// The command receives the new CalendarDayInfo, but its CanExecute is asked with null.
			if (SelectedDayChanged?.CanExecute(null) == true)
				SelectedDayChanged.Execute(dayInfo);
		}
		else
		{
			// A cleared selection has no neighbours to step to, so both step flags are turned off.
			SetCurrentValue(SelectedDayTextProperty, "");
			SetCurrentValue(CanGoPreviousDayProperty, false);
			SetCurrentValue(CanGoNextDayProperty, false);
		}
	}

	/// <summary>
	/// Null or empty lists are ignored, so Days keeps the previous grid until a non-empty list
	/// arrives.
	/// </summary>
	private void OnAvailableDaysChanged(AvaloniaPropertyChangedEventArgs e)
	{
		if (e.NewValue is not IList<CalendarDayInfo> availableDays || availableDays.Count <= 0)
			return;
		UpdateDays(availableDays);
	}

	/// <summary>
	/// Moves forward one month unless that would pass the month of the latest available date. For
	/// example, when December is shown and the last date falls in that same December, the next
	/// month is January of the following year, its year exceeds the last date's year, and nothing
	/// changes.
	/// </summary>
	private void NextMonth()
	{
		if (AvailableDays is null || AvailableDays.Count <= 0)
			return;

		var next = new DateOnly(_year, _month, 1).AddMonths(1);
		var month = next.Month;
		var year = next.Year;
		var lastDate = AvailableDays.Max(d => d.Date);

		if (year > lastDate.Year || year == lastDate.Year && month > lastDate.Month)
			return;

		UpdateCalendarMonth(month, year);
	}

	/// <summary>
	/// Mirror of NextMonth, bounded below by the month of the earliest available date, and with no
	/// available days neither direction moves.
	/// </summary>
	private void PreviousMonth()
	{
		if (AvailableDays is null || AvailableDays.Count <= 0)
			return;

		var next = new DateOnly(_year, _month, 1).AddMonths(-1);
		var month = next.Month;
		var year = next.Year;
		var firstDate = AvailableDays.Min(d => d.Date);

		if (year < firstDate.Year || year == firstDate.Year && month < firstDate.Month)
			return;

		UpdateCalendarMonth(month, year);
	}

	/// <summary>
	/// Because of the same-month guard, Days is rebuilt here only when the displayed month actually
	/// changes, while AvailableDays changes are handled by OnAvailableDaysChanged.
	/// </summary>
	private void UpdateCalendarMonth(int month, int year)
	{
		if (_month == month && _year == year)
			return;

		_month = month;
		_year = year;

		SetCurrentValue(CalendarMonthTextProperty, $"{CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(_month)} {_year}");
		UpdateDays(AvailableDays);
	}

	/// <summary>
	/// Selects the entry before the current one in AvailableDays. The month check pages back first
	/// within the available bounds, and setting the selection then fires OnSelectedDayInfoChanged,
	/// which shows that day's month anyway.
	/// </summary>
	private void PreviousDay()
	{
		var day = GetPreviousDay();

		if (day is null)
			return;

		if (day.Date.Month < _month)
		{
			PreviousMonth();
		}

		SetCurrentValue(SelectedDayInfoProperty, day);
	}

	private void NextDay()
	{
		var day = GetNextDay();

		if (day is null)
			return;

		if (day.Date.Month > _month)
			NextMonth();
		SetCurrentValue(SelectedDayInfoProperty, day);
	}

	/// <summary>
	/// Neighbours come from list position, not date arithmetic. If the selection is not in the
	/// list, IndexOf returns -1 and the lookup at -2 yields null.
	/// </summary>
	private CalendarDayInfo? GetPreviousDay()
	{
		if (SelectedDayInfo is null)
			return null;

		var index = AvailableDays.IndexOf(SelectedDayInfo);

		return AvailableDays.ElementAtOrDefault(index - 1);
	}

	/// <summary>
	/// Uses the same positional lookup, so a selection missing from the list gives index -1 and
	/// this returns the first available day.
	/// </summary>
	private CalendarDayInfo? GetNextDay()
	{
		if (SelectedDayInfo is null || AvailableDays is null || AvailableDays.Count <= 0)
			return null;

		var index = AvailableDays.IndexOf(SelectedDayInfo);

		return AvailableDays.ElementAtOrDefault(index + 1);
	}

	/// <summary>
	/// Refreshed after each non-null selection so step buttons can bind to whether a neighbour
	/// exists, and at either end of the list one flag becomes false.
	/// </summary>
	private void UpdateCanGo()
	{
		SetCurrentValue(CanGoPreviousDayProperty, GetPreviousDay() is not null);
		SetCurrentValue(CanGoNextDayProperty, GetNextDay() is not null);
	}

	/// <summary>
	/// Keeps IsExpanded in step with the flyout, and SetCurrentValue leaves any binding on
	/// IsExpanded in place.
	/// </summary>
	private void FlyoutOpened(object? sender, EventArgs e) => SetCurrentValue(IsExpandedProperty, true);
	private void FlyoutClosed(object? sender, EventArgs e) => SetCurrentValue(IsExpandedProperty, false);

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

	public List<CalendarDayInfo> Days
	{
		get => GetValue(DaysProperty);
		set => SetValue(DaysProperty, value);
	}

	public List<CalendarDayInfo> AvailableDays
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

	/// <summary>
	/// Gets or sets the command to be invoked when the selected day is changed.
	/// </summary>
	public System.Windows.Input.ICommand? SelectedDayChanged
	{
		get => _selectedDayChanged;
		// SetAndRaise stores the command in the backing field and raises the change only when the
		// value differs.
		set => SetAndRaise(SelectedDayChangedProperty, ref _selectedDayChanged, value);
	}
}

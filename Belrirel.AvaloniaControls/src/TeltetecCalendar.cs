/*
 * Shows a list of days as a grid of clickable day buttons and tracks which day is selected.
 * Setting Days rebuilds DisplayDays, which adds blank entries in front so the first day lands
 * under its weekday column. Clicks from any day button inside the template's PART_CalendarCells
 * grid bubble up to one handler. That handler sets SelectedDayInfo and then runs
 * DaySelectedCommand. A change of SelectedDayInfo moves the IsSelected flag from the old day to
 * the new one.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Belrirel.Ui.Shared.Teltetec;

namespace Belrirel.AvaloniaControls;

public class TeltetecCalendar : TemplatedControl
{
	private Grid? _calendarCells;

	// Avalonia

	public static readonly StyledProperty<CalendarDayInfo?> SelectedDayInfoProperty =
		AvaloniaProperty.Register<TeltetecCalendar, CalendarDayInfo?>(nameof(SelectedDayInfo), null, false, Avalonia.Data.BindingMode.TwoWay);

	public static readonly StyledProperty<List<CalendarDayInfo>?> DaysProperty =
		AvaloniaProperty.Register<TeltetecCalendar, List<CalendarDayInfo>?>(nameof(Days), null);

	public static readonly StyledProperty<List<CalendarDayInfo>?> DisplayDaysProperty =
		AvaloniaProperty.Register<TeltetecCalendar, List<CalendarDayInfo>?>(nameof(DisplayDays), null);

	// Properties

	private ICommand? _daySelectedCommand;
	public static readonly DirectProperty<TeltetecCalendar, ICommand?> DaySelectedCommandProperty =
		AvaloniaProperty.RegisterDirect<TeltetecCalendar, ICommand?>(nameof(DaySelectedCommand),
			o => o.DaySelectedCommand, (o, v) => o.DaySelectedCommand = v,
			unsetValue: null, defaultBindingMode: Avalonia.Data.BindingMode.OneWay, enableDataValidation: true);

	// Constructors

	static TeltetecCalendar()
	{
		// Class handlers run for every instance, so DisplayDays and the IsSelected flags stay in
		// step with changes made from code, bindings or styles alike.
		SelectedDayInfoProperty.Changed.AddClassHandler<TeltetecCalendar>((t, args) => t.OnSelectedDayInfoChanged(args));
		DaysProperty.Changed.AddClassHandler<TeltetecCalendar>((t, _) => t.RebuildDisplayDays());
	}

	public TeltetecCalendar()
	{
		// Changing Days from null to an empty list fires the Days handler, so DisplayDays starts
		// as an empty list instead of null.
		SetCurrentValue(DaysProperty, new System.Collections.Generic.List<CalendarDayInfo>());
	}

	private void Day_Click(object? sender, RoutedEventArgs e)
	{
		// Padding entries are CalendarDayInfo instances as well, so the button's IsSelectable is
		// the check that filters out clicks that must not select a day.
		if (e.Source is not CalendarDayButton day || day.DataContext is not CalendarDayInfo dayInfo || !day.IsSelectable)
			return;

		SelectedDayInfo = dayInfo;

		// The selection is assigned before the command runs, so the command sees SelectedDayInfo
		// already updated.
		if (DaySelectedCommand?.CanExecute(null) is true)
			DaySelectedCommand.Execute(dayInfo);
	}

	// Logic

	protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
	{
		// Detaching from the previous grid keeps a re-applied template from leaving a second
		// handler attached.
		_calendarCells?.RemoveHandler(Button.ClickEvent, Day_Click);

		// The template must define a Grid with this name.
		_calendarCells = e.NameScope.Get<Grid>("PART_CalendarCells");
		_calendarCells.AddHandler(Button.ClickEvent, Day_Click, RoutingStrategies.Bubble);
	}

	private void RebuildDisplayDays()
	{
		var days = Days;
		if (days is null || days.Count == 0)
		{
			DisplayDays = [];
			return;
		}

		// DayOfWeek counts from Sunday as 0, so the grid is Sunday-first. For example, a first day
		// on a Wednesday gives 3 blank entries before it.
		var leadingBlanks = (int)days[0].Date.DayOfWeek;
		var items = new List<CalendarDayInfo>(leadingBlanks + days.Count);
		for (var i = 0; i < leadingBlanks; i++)
			items.Add(new CalendarDayInfo());
		items.AddRange(days);
		DisplayDays = items;
	}

	private void OnSelectedDayInfoChanged(AvaloniaPropertyChangedEventArgs e)
	{
		(e.OldValue as CalendarDayInfo)?.IsSelected = false;
		(e.NewValue as CalendarDayInfo)?.IsSelected = true;
	}

	// Properties

	public CalendarDayInfo? SelectedDayInfo
	{
		get => GetValue(SelectedDayInfoProperty);
		set => SetValue(SelectedDayInfoProperty, value);
	}

	public List<CalendarDayInfo>? Days
	{
		get => GetValue(DaysProperty);
		set => SetValue(DaysProperty, value);
	}

	public List<CalendarDayInfo>? DisplayDays
	{
		get => GetValue(DisplayDaysProperty);
		// Only RebuildDisplayDays writes this, so it always mirrors Days plus the padding.
		private set => SetValue(DisplayDaysProperty, value);
	}

	public ICommand? DaySelectedCommand
	{
		set => SetAndRaise(DaySelectedCommandProperty, ref _daySelectedCommand, value);
		get => _daySelectedCommand;
	}
}

/*
 * A month picker that steps SelectedMonth through a list of available months using previous and
 * next buttons found in the control template. Any change to AvailableMonths or SelectedMonth runs
 * UpdateState, which refreshes the display text and the CanGo flags. A button click looks up the
 * neighbouring available month and writes it to SelectedMonth, which fires that same change
 * handler, so the text and flags follow each step. Months are compared only by year and month, so
 * the day part of each DateOnly is ignored.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;

using System.ComponentModel;
using System.Globalization;

namespace Belrirel.AvaloniaControls;

public partial class TeltetecMonthSelector : TemplatedControl
{
    /// <summary>
    /// Kept so OnApplyTemplate can detach the click handlers when the template is applied again.
    /// </summary>
    private Button? _previousMonthButton;
    private Button? _nextMonthButton;

    public static readonly StyledProperty<string?> CalendarMonthTextProperty =
      AvaloniaProperty.Register<TeltetecMonthSelector, string?>(nameof(CalendarMonthText));

    /// <summary>
    /// Binds two-way by default, so steps made with the buttons flow back to the bound source.
    /// </summary>
    public static readonly StyledProperty<DateOnly?> SelectedMonthProperty =
      AvaloniaProperty.Register<TeltetecMonthSelector, DateOnly?>(nameof(SelectedMonth),
         defaultBindingMode: Avalonia.Data.BindingMode.TwoWay);

    /// <summary>
    /// Only assigning a new list raises the change that runs UpdateState; adding to or removing
    /// from the same list instance does not refresh the flags.
    /// </summary>
    public static readonly StyledProperty<List<DateOnly>?> AvailableMonthsProperty =
      AvaloniaProperty.Register<TeltetecMonthSelector, List<DateOnly>?>(nameof(AvailableMonths));

    public static readonly StyledProperty<bool> CanGoPreviousMonthProperty =
       AvaloniaProperty.Register<TeltetecMonthSelector, bool>(nameof(CanGoPreviousMonth));

    public static readonly StyledProperty<bool> CanGoNextMonthProperty =
       AvaloniaProperty.Register<TeltetecMonthSelector, bool>(nameof(CanGoNextMonth));

    public TeltetecMonthSelector()
    {
        // SetCurrentValue gives a non-null empty list without overriding a later binding or style
        // value.
        SetCurrentValue(AvailableMonthsProperty, []);
    }


    static TeltetecMonthSelector()
    {
        AvailableMonthsProperty.Changed.AddClassHandler<TeltetecMonthSelector>(
           (selector, _) => selector.UpdateState());
        SelectedMonthProperty.Changed.AddClassHandler<TeltetecMonthSelector>(
           (selector, _) => selector.UpdateState());
    }

    // ------------------------------------------------------------------


    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        // Handlers are removed from the old parts first, so a re-applied template does not leave
        // clicks wired to discarded buttons.
        _previousMonthButton?.RemoveHandler(Button.ClickEvent, PreviousMonthButton_Click);
        _nextMonthButton?.RemoveHandler(Button.ClickEvent, NextMonthButton_Click);

        // Either part may be absent from the template; the null-conditional calls then leave that
        // direction without a click handler.
        _previousMonthButton = e.NameScope.Find<Button>("PART_PreviousMonthButton");
        _nextMonthButton = e.NameScope.Find<Button>("PART_NextMonthButton");

        _previousMonthButton?.AddHandler(Button.ClickEvent, PreviousMonthButton_Click, RoutingStrategies.Tunnel | RoutingStrategies.Bubble);
        _nextMonthButton?.AddHandler(Button.ClickEvent, NextMonthButton_Click, RoutingStrategies.Tunnel | RoutingStrategies.Bubble);
    }

    private void PreviousMonthButton_Click(object? sender, RoutedEventArgs e) =>
        PreviousMonth();

    private void NextMonthButton_Click(object? sender, RoutedEventArgs e) =>
        NextMonth();

    // ------------------------------------------------------------------

    private void NextMonth()
    {
        // A null result means there is no later available month or no selection, and the click
        // does nothing.
        if (GetNextMonth() is not { } newSelectedMonth)
            return;

        // SetCurrentValue keeps any binding on SelectedMonth in place, so the two-way binding
        // pushes the new month to its source.
        SetCurrentValue(SelectedMonthProperty, newSelectedMonth);
    }
    private void PreviousMonth()
    {
        if (GetPreviousMonth() is not { } newSelectedMonth)
            return;

        SetCurrentValue(SelectedMonthProperty, newSelectedMonth);
    }

    private DateOnly? GetNextMonth()
    {
        // With an empty or null list, or no selection, there is no neighbour, and both CanGo flags
        // end up false.
        if (AvailableMonths is not { Count: > 0 } || SelectedMonth is not { } selectedMonth)
            return null;

        // Find the next month that is after the selected month

        var nextMonth = AvailableMonths
            .OrderBy(x => x)
            .FirstOrDefault(x => x.Year > selectedMonth.Year || (x.Year == selectedMonth.Year && x.Month > selectedMonth.Month));

        // FirstOrDefault yields default(DateOnly), which is DateOnly.MinValue, when nothing
        // matches, so that value is turned into null.
        return nextMonth == default ? null : nextMonth;
    }
    private DateOnly? GetPreviousMonth()
    {
        if (AvailableMonths is not { Count: > 0 } || SelectedMonth is not { } selectedMonth)
            return null;

        // Find the previous month that is before the selected month
        var previousMonth = AvailableMonths
            .OrderByDescending(x => x)
            .FirstOrDefault(x => x.Year < selectedMonth.Year || (x.Year == selectedMonth.Year && x.Month < selectedMonth.Month));

        return previousMonth == default ? null : previousMonth;
    }

    // ------------------------------------------------------------------

    private void UpdateState()
    {
        // Both steps read the current SelectedMonth and AvailableMonths, so each change of either
        // property recomputes both text and flags together.
        UpdateCalendarMonthText();
        UpdateCanGo();
    }

    private void UpdateCanGo()
    {
        // The flags use the same lookups as the click handlers, so a button is enabled exactly
        // when clicking it would move the selection.
        CanGoPreviousMonth = GetPreviousMonth() is not null;
        CanGoNextMonth = GetNextMonth() is not null;
    }

    private void UpdateCalendarMonthText()
    {
        // When the selection is cleared, the previous text is left in place rather than emptied.
        if (SelectedMonth is not { } selectedMonth)
            return;

        // The month name comes from the current culture, followed by a space and the year number.
        SetCurrentValue(CalendarMonthTextProperty, $"{CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(selectedMonth.Month)} {selectedMonth.Year}");
    }

    // ------------------------------------------------------------------

    /// <summary>
    /// Gets or sets the text to display for the currently selected calendar month.
    /// </summary>
    [Bindable(true, BindingDirection.OneWay)]
    public string? CalendarMonthText
    {
        get => GetValue(CalendarMonthTextProperty);
        set => SetValue(CalendarMonthTextProperty, value);
    }

    /// <summary>
    /// Gets or sets the currently selected calendar month.
    /// </summary>
    [Bindable(true, BindingDirection.TwoWay)]
    public DateOnly? SelectedMonth
    {
        get => GetValue(SelectedMonthProperty);
        set => SetValue(SelectedMonthProperty, value);
    }

    /// <summary>
    /// Gets or sets the list of months that are available for selection.
    /// </summary>
    [Bindable(true, BindingDirection.OneWay)]
    public List<DateOnly>? AvailableMonths
    {
        get => GetValue(AvailableMonthsProperty);
        set => SetValue(AvailableMonthsProperty, value);
    }

    /// <summary>
    /// Gets whether it is possible to move to the previous month.
    /// </summary>
    [Bindable(true, BindingDirection.OneWay)]
    public bool CanGoPreviousMonth
    {
        get => GetValue(CanGoPreviousMonthProperty);
        set => SetValue(CanGoPreviousMonthProperty, value);
    }

    /// <summary>
    /// Gets whether it is possible to move to the next month.
    /// </summary>
    [Bindable(true, BindingDirection.OneWay)]
    public bool CanGoNextMonth
    {
        get => GetValue(CanGoNextMonthProperty);
        set => SetValue(CanGoNextMonthProperty, value);
    }
}

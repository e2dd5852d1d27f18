/*
 * Builds the controls of a calendar template in code for an Avalonia styles collection whose
 * constructor loads its paired XAML. BuildCalendarTemplate makes a two-row grid: a header with
 * previous and next month buttons around a centred month heading, and below it a seven-column
 * weekday row over an items control of day buttons. Each named part is registered in the caller's
 * name scope, and the month text and day items follow the templated calendar through template
 * bindings. Two optional resources, a minimum height and a day template, are applied only when
 * found with the expected type.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using Avalonia.Svg.Skia;
using Belrirel.AvaloniaTheme;

namespace Belrirel.AvaloniaControls;

public partial class IxbeToTheme : Styles
{
    /// <summary>
    /// Base for avares URIs, so the icon paths given to each Svg resolve to assets embedded in this
    /// assembly.
    /// </summary>
    private static readonly Uri AssetsBaseUri = new("avares://Belrirel.AvaloniaControls/");

    public IxbeToTheme()
    {
        // Loading the XAML here fills this instance's resources, which TryGetResource in
        // BuildCalendarTemplate depends on.
        AvaloniaXamlLoader.Load(this);
    }

    /// <summary>
    /// Each part gets its Name and is also registered under the same string in nameScope, so the
    /// calendar can find it by that name after the template is applied.
    /// </summary>
    private Control BuildCalendarTemplate(INameScope nameScope)
    {
        var root = new Grid
        {
            RowDefinitions = new RowDefinitions("Auto,Auto"),
        };

        var header = new DockPanel { Height = 30 };
        root.Children.Add(header);

        var previousMonthButton = new ClearButton
        {
            Name = "PART_PreviousMonthButton",
            MinHeight = 30,
            Padding = new Thickness(20, 0, 20, 0),
            Content = new Svg(AssetsBaseUri)
            {
                Height = 18,
                Path = "/Assets/Icons/chevron-left.svg",
            },
        };
        DockPanel.SetDock(previousMonthButton, Dock.Left);
        nameScope.Register("PART_PreviousMonthButton", previousMonthButton);
        header.Children.Add(previousMonthButton);

        var nextMonthButton = new ClearButton
        {
            Name = "PART_NextMonthButton",
            MinHeight = 30,
            Padding = new Thickness(20, 0, 20, 0),
            Content = new Svg(AssetsBaseUri)
            {
                Height = 18,
                Path = "/Assets/Icons/chevron-right.svg",
            },
        };
        DockPanel.SetDock(nextMonthButton, Dock.Right);
        nameScope.Register("PART_NextMonthButton", nextMonthButton);
        header.Children.Add(nextMonthButton);

        var dateText = new TextBlock
        {
            Name = "PART_DateText",
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            FontSize = 18,
            FontWeight = FontWeight.SemiBold,
        };
        dateText.Bind(TextBlock.TextProperty, new TemplateBinding(Calendar.CalendarMonthTextProperty));
        nameScope.Register("PART_DateText", dateText);

        var calendarHeading = new Border
        {
            Name = "PART_CalendarHeading",
            Height = 30,
            Margin = new Thickness(4, 0, 4, 0),
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Background = new ImmutableSolidColorBrush(0x00FFFFFFu),
            CornerRadius = new CornerRadius(4),
            Child = dateText,
        };
        nameScope.Register("PART_CalendarHeading", calendarHeading);
        // The heading is added last, after the docked buttons, so by the DockPanel's default fill
        // it takes the space between them.
        header.Children.Add(calendarHeading);

        var calendarCells = new Grid
        {
            Name = "PART_CalendarCells",
            HorizontalAlignment = HorizontalAlignment.Center,
            RowDefinitions = new RowDefinitions("Auto,*"),
        };
        Grid.SetRow(calendarCells, 1);
        // A null theme variant is passed; if the key is missing or its value isn't a double,
        // MinHeight keeps its default.
        if (TryGetResource("OpenCalendarCellsMinHeight", null, out var minHeight) && minHeight is double cellsMinHeight)
        {
            calendarCells.MinHeight = cellsMinHeight;
        }
        nameScope.Register("PART_CalendarCells", calendarCells);
        root.Children.Add(calendarCells);

        var dayHeader = new UniformGrid
        {
            Name = "PART_DayHeader",
            Margin = new Thickness(0, 5, 0, 5),
            Columns = 7,
        };
        // Seven Sunday-first initials, one per column of the seven-column grid.
        foreach (var dayInitial in new[] { "S", "M", "T", "W", "T", "F", "S" })
        {
            dayHeader.Children.Add(new TextBlock
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                FontSize = 12,
                Text = dayInitial,
            });
        }
        nameScope.Register("PART_DayHeader", dayHeader);
        calendarCells.Children.Add(dayHeader);

        var dayButtons = new ItemsControl
        {
            Name = "PART_DayButtons",
            HorizontalAlignment = HorizontalAlignment.Center,
            ItemsPanel = new FuncTemplate<Panel?>(BuildDayButtonsPanel),
        };
        Grid.SetRow(dayButtons, 1);
        // Without a matching IDataTemplate under this key, the items control falls back to its
        // default item display.
        if (TryGetResource("CalendarDayTemplate", null, out var dayTemplate) && dayTemplate is IDataTemplate calendarDayTemplate)
        {
            dayButtons.ItemTemplate = calendarDayTemplate;
        }
        dayButtons.Bind(ItemsControl.ItemsSourceProperty, new TemplateBinding(Calendar.DaysProperty));
        nameScope.Register("PART_DayButtons", dayButtons);
        calendarCells.Children.Add(dayButtons);

        return root;
    }

    /// <summary>
    /// Seven columns match the day header above, so each day button sits under its weekday initial.
    /// </summary>
    private static Panel? BuildDayButtonsPanel()
    {
        return new UniformGrid { Columns = 7 };
    }
}

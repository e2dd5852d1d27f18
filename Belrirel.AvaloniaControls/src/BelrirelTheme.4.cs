/*
 * Builds the visual tree for a calendar month view: a header row with previous and next buttons
 * around a heading that shows the month text, and a second row with day-of-week labels above a
 * list of day items. Every named part is registered in the shared name scope so the owning control
 * can look it up by name. Property values are set with Template priority, which ranks below local
 * values. Build_120 supplies the seven-column panel that lays out the day items.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Immutable;

namespace Belrirel.AvaloniaControls
{
    /// <summary>
    /// Controls all inner controls styles, related resources, and templates.
    /// </summary>
    public partial class BelrirelTheme : Avalonia.Styling.Styles
    {
        private partial class XamlClosure_17
        {
            public static object Build_119(IServiceProvider serviceProvider)
            {
                // One context is created per build and shared by the resource helper, the Svg
                // icons and the items panel template; its name scope receives every PART_
                // registration.
                var context = CreateContext(serviceProvider);
                var nameScope = context.AvaloniaNameScope;

                // Sets the target property before resolving the StaticResourceExtension so the
                // lookup knows which property the value is for, then clears it so a later
                // resolution never sees a stale target.
                object StaticResource(AvaloniaProperty targetProperty, string key)
                {
                    context.ProvideTargetProperty = targetProperty;
                    var value = new StaticResourceExtension(key).ProvideValue(context);
                    context.ProvideTargetProperty = null;
                    return value;
                }

                // Both navigation buttons share this setup: each is registered under its name,
                // takes the ClearButton theme, is at least 30 high and shows an 18-high Svg icon
                // loaded from the given path.
                Button MonthButton(string name, Dock dock, string iconPath)
                {
                    var button = new Button { Name = name };
                    nameScope.Register(name, button);
                    button.SetValue(Layoutable.MinHeightProperty, 30d, BindingPriority.Template);
                    button.SetValue(TemplatedControl.PaddingProperty, new Thickness(20, 0, 20, 0), BindingPriority.Template);
                    button.SetValue(DockPanel.DockProperty, dock, BindingPriority.Template);
                    button.SetValue(StyledElement.ThemeProperty, StaticResource(StyledElement.ThemeProperty, "ClearButton"), BindingPriority.Template);

                    var icon = new Avalonia.Svg.Skia.Svg(context);
                    icon.SetValue(Layoutable.HeightProperty, 18d, BindingPriority.Template);
                    icon.SetValue(Avalonia.Svg.Skia.Svg.PathProperty, iconPath, BindingPriority.Template);
                    button.Content = icon;
                    return button;
                }

                // Two auto-sized rows: the header stays in row 0 by default, and the cells grid is
                // moved to row 1.
                var root = new Grid { RowDefinitions = new RowDefinitions("Auto,Auto") };

                var header = new DockPanel();
                header.SetValue(Layoutable.HeightProperty, 30d, BindingPriority.Template);
                root.Children.Add(header);

                // DockPanel places children in the order added, so both buttons are added before
                // the heading, which is added last and takes the space left between them.
                header.Children.Add(MonthButton("PART_PreviousMonthButton", Dock.Left, "/Assets/Icons/chevron-left.svg"));
                header.Children.Add(MonthButton("PART_NextMonthButton", Dock.Right, "/Assets/Icons/chevron-right.svg"));

                var heading = new Border { Name = "PART_CalendarHeading" };
                nameScope.Register("PART_CalendarHeading", heading);
                heading.SetValue(Layoutable.HeightProperty, 30d, BindingPriority.Template);
                heading.SetValue(Layoutable.MarginProperty, new Thickness(4, 0, 4, 0), BindingPriority.Template);
                heading.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch, BindingPriority.Template);
                heading.SetValue(Border.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFFu), BindingPriority.Template);
                heading.SetValue(Border.CornerRadiusProperty, new CornerRadius(4), BindingPriority.Template);
                header.Children.Add(heading);

                var dateText = new TextBlock { Name = "PART_DateText" };
                nameScope.Register("PART_DateText", dateText);
                dateText.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
                dateText.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                dateText.SetValue(TextBlock.FontSizeProperty, 18d, BindingPriority.Template);
                dateText.SetValue(TextBlock.FontWeightProperty, FontWeight.SemiBold, BindingPriority.Template);
                // The TemplateBinding keeps the heading text in step with the calendar's
                // CalendarMonthText value.
                dateText.Bind(TextBlock.TextProperty, new TemplateBinding(Calendar.CalendarMonthTextProperty));
                heading.Child = dateText;

                // The first row is sized to the day-of-week labels, and the star row gives the day
                // buttons the remaining height.
                var cells = new Grid { Name = "PART_CalendarCells", RowDefinitions = new RowDefinitions("Auto,*") };
                nameScope.Register("PART_CalendarCells", cells);
                cells.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
                // The minimum height is resolved from the OpenCalendarCellsMinHeight resource
                // once, at build time.
                cells.SetValue(Layoutable.MinHeightProperty, StaticResource(Layoutable.MinHeightProperty, "OpenCalendarCellsMinHeight"), BindingPriority.Template);
                cells.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
                root.Children.Add(cells);

                var dayHeader = new UniformGrid { Name = "PART_DayHeader" };
                nameScope.Register("PART_DayHeader", dayHeader);
                dayHeader.SetValue(Layoutable.MarginProperty, new Thickness(0, 5, 0, 5), BindingPriority.Template);
                dayHeader.SetValue(UniformGrid.ColumnsProperty, 7, BindingPriority.Template);
                // The labels are fixed strings beginning with Sunday, one for each of the seven
                // columns, so they line up column by column with the day panel from Build_120.
                foreach (var day in new[] { "S", "M", "T", "W", "T", "F", "S" })
                {
                    var dayText = new TextBlock();
                    dayText.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
                    dayText.SetValue(TextBlock.FontSizeProperty, 12d, BindingPriority.Template);
                    dayText.SetValue(TextBlock.TextProperty, day, BindingPriority.Template);
                    dayHeader.Children.Add(dayText);
                }
                cells.Children.Add(dayHeader);

                // The day list takes its items from the calendar's Days property, renders each
                // with CalendarDayTemplate, and lays them out in the panel from Build_120.
                var dayButtons = new ItemsControl { Name = "PART_DayButtons" };
                nameScope.Register("PART_DayButtons", dayButtons);
                dayButtons.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
                dayButtons.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
                dayButtons.SetValue(ItemsControl.ItemTemplateProperty, StaticResource(ItemsControl.ItemTemplateProperty, "CalendarDayTemplate"), BindingPriority.Template);
                dayButtons.Bind(ItemsControl.ItemsSourceProperty, new TemplateBinding(Calendar.DaysProperty));
                // The FuncTemplate calls Build_120 each time a panel is needed, so every use gets
                // its own new UniformGrid.
                dayButtons.SetValue(ItemsControl.ItemsPanelProperty, new FuncTemplate<Panel>(() => (Panel)Build_120(context)), BindingPriority.Template);
                cells.Children.Add(dayButtons);

                return root;
            }

            /// <summary>
            /// Seven columns wrap the day items into week rows. For example, 42 items fill 6 rows
            /// of 7, and the columns match the day-of-week labels.
            /// </summary>
            public static object Build_120(IServiceProvider serviceProvider)
            {
                var panel = new UniformGrid();
                panel.SetValue(UniformGrid.ColumnsProperty, 7, BindingPriority.Template);
                return panel;
            }
        }
    }
}

/*
 * Builds the visual tree of a calendar-style template in code and returns its root grid. A header
 * row shows a previous-day button, a next-day button and a middle button that displays the
 * selected day text. That middle button opens a flyout with month navigation, seven weekday
 * headings and an items control of day cells. Parts with names are registered in the name scope
 * taken from the service provider. Template bindings tie button enablement, texts and the day list
 * to properties of the templated calendar.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Primitives.PopupPositioning;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Core;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using Belrirel.AvaloniaTheme;
using SvgControl = Avalonia.Svg.Skia.Svg;

namespace Belrirel.AvaloniaControls
{
    public partial class IxbeToTheme : Styles
    {
        private partial class TemplateBuilders
        {
            /// <summary>
            /// The service provider supplies the name scope, static resources and the context that
            /// compiled bindings need. The same provider is passed on to the Svg icons and to
            /// Build_121.
            /// </summary>
            public static object Build_120(IServiceProvider serviceProvider)
            {
                // The name scope can be null. In that case Register still sets each element's Name
                // but stores nothing.
                var nameScope = serviceProvider.GetService(typeof(INameScope)) as INameScope;

                // The Name is set before registration, so name-based lookups and selectors still
                // match when no scope is present.
                void Register(StyledElement element, string name)
                {
                    element.Name = name;
                    nameScope?.Register(name, element);
                }

                // Each call makes a new Style instance, so no Style object is shared between
                // buttons. The selector matches Svg descendants of a Button whose IsEnabled is
                // false and halves their opacity. Because the style is added to the button's own
                // Styles, it dims only that button's icon.
                Style CreateDisabledIconStyle()
                {
                    var style = new Style(x => x.Is<Button>()
                        .PropertyEquals(InputElement.IsEnabledProperty, false)
                        .Descendant()
                        .OfType<SvgControl>());
                    style.Setters.Add(new Setter(Visual.OpacityProperty, 0.5));
                    return style;
                }

                // The height is fixed per call: 24 for the day buttons and 18 for the month
                // buttons. The asset path is set through the styled property.
                SvgControl CreateIcon(double height, string path)
                {
                    var icon = new SvgControl(serviceProvider);
                    icon.Height = height;
                    icon.SetValue(SvgControl.PathProperty, path);
                    return icon;
                }

                TextBlock CreateDayHeading(string text)
                {
                    return new TextBlock
                    {
                        HorizontalAlignment = HorizontalAlignment.Center,
                        FontSize = 12d,
                        Text = text
                    };
                }

                // Only row 1 receives a child. The empty Auto rows 0 and 2 take no height inside
                // the fixed 45-unit height.
                var root = new Grid();
                root.Height = 45d;
                root.RowDefinitions = new RowDefinitions
                {
                    new RowDefinition(new GridLength(0d, GridUnitType.Auto)),
                    new RowDefinition(new GridLength(0d, GridUnitType.Auto)),
                    new RowDefinition(new GridLength(0d, GridUnitType.Auto))
                };

                var header = new DockPanel();
                root.Children.Add(header);
                Grid.SetRow(header, 1);
                // Not() inverts the value read from the nearest Calendar ancestor (level 0). The
                // header is visible while IsExpanded is false and hidden while it is true.
                header.Bind(Visual.IsVisibleProperty, new CompiledBindingExtension(
                    new CompiledBindingPathBuilder()
                        .Not()
                        .Ancestor(typeof(Calendar), 0)
                        .Property(Calendar.IsExpandedProperty, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
                        .Build()).ProvideValue(serviceProvider));

                var previousDayButton = new ClearButton();
                header.Children.Add(previousDayButton);
                Register(previousDayButton, "PART_PreviousDayButton");
                previousDayButton.Padding = new Thickness(20d, 0d, 20d, 0d);
                // The background follows the resource observable, so it updates when the
                // SurfaceContainerHighestBrush resource changes.
                previousDayButton.Bind(TemplatedControl.BackgroundProperty, previousDayButton.GetResourceObservable("SurfaceContainerHighestBrush"));
                DockPanel.SetDock(previousDayButton, Dock.Left);
                // Enablement tracks CanGoPreviousDay. When that value is false, the style added
                // next dims the chevron to 0.5 opacity.
                previousDayButton.Bind(InputElement.IsEnabledProperty, new TemplateBinding(Calendar.CanGoPreviousDayProperty).ProvideValue());
                previousDayButton.Styles.Add(CreateDisabledIconStyle());
                previousDayButton.Content = CreateIcon(24d, "/Assets/Icons/chevron-left.svg");

                var nextDayButton = new ClearButton();
                header.Children.Add(nextDayButton);
                Register(nextDayButton, "PART_NextDayButton");
                nextDayButton.Padding = new Thickness(20d, 0d, 20d, 0d);
                nextDayButton.Bind(TemplatedControl.BackgroundProperty, nextDayButton.GetResourceObservable("SurfaceContainerHighestBrush"));
                DockPanel.SetDock(nextDayButton, Dock.Right);
                nextDayButton.Bind(InputElement.IsEnabledProperty, new TemplateBinding(Calendar.CanGoNextDayProperty).ProvideValue());
                nextDayButton.Styles.Add(CreateDisabledIconStyle());
                nextDayButton.Content = CreateIcon(24d, "/Assets/Icons/chevron-right.svg");

                // This button is added after the left- and right-docked buttons and has no dock
                // set. As the DockPanel's last child, it fills the space between them.
                var flyoutButton = new ClearButton();
                header.Children.Add(flyoutButton);
                Register(flyoutButton, "PART_FlyoutButton");
                flyoutButton.Margin = new Thickness(4d, 0d, 4d, 0d);
                flyoutButton.HorizontalAlignment = HorizontalAlignment.Stretch;
                flyoutButton.Bind(TemplatedControl.BackgroundProperty, flyoutButton.GetResourceObservable("SurfaceContainerHighestBrush"));

                // The style is placed on the flyout button and targets FlyoutPresenter. It caps
                // the presenter's width at the nearest Calendar's Bounds.Width. For example, a
                // calendar 320 wide gives a presenter MaxWidth of 320.
                var presenterStyle = new Style(x => x.OfType<FlyoutPresenter>());
                presenterStyle.Setters.Add(new Setter(Layoutable.MaxWidthProperty, new CompiledBindingExtension(
                    new CompiledBindingPathBuilder()
                        .Ancestor(typeof(Calendar), 0)
                        .Property(Visual.BoundsProperty, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
                        .Property(new ClrPropertyInfo("Width", o => ((Rect)o).Width, null, typeof(double)), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                        .Build()).ProvideValue(serviceProvider)));
                // With horizontal scrolling disabled, content is measured against the capped width
                // and cannot overflow sideways.
                presenterStyle.Setters.Add(new Setter(ScrollViewer.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Disabled));
                flyoutButton.Styles.Add(presenterStyle);

                var flyout = new Flyout();
                // Placement and gravity both point down, so the popup opens below the flyout
                // button.
                flyout.Placement = PlacementMode.Bottom;
                flyout.PlacementGravity = PopupGravity.Bottom;
                flyout.ShowMode = FlyoutShowMode.Standard;

                var flyoutBorder = new Border();
                flyout.Content = flyoutBorder;
                flyoutBorder.HorizontalAlignment = HorizontalAlignment.Center;

                var calendarCells = new Grid();
                flyoutBorder.Child = calendarCells;
                Register(calendarCells, "PART_CalendarCells");
                // If the resource is missing or is not a double, MinHeight keeps its default.
                if (new StaticResourceExtension("OpenCalendarCellsMinHeight").ProvideValue(serviceProvider) is double minHeight)
                {
                    calendarCells.MinHeight = minHeight;
                }
                calendarCells.HorizontalAlignment = HorizontalAlignment.Center;
                // Row 0 holds the month header and row 1 the weekday headings. The star row 2
                // gives the day cells any remaining height, such as the extra height forced by
                // MinHeight.
                calendarCells.RowDefinitions = new RowDefinitions
                {
                    new RowDefinition(new GridLength(0d, GridUnitType.Auto)),
                    new RowDefinition(new GridLength(0d, GridUnitType.Auto)),
                    new RowDefinition(new GridLength(1d, GridUnitType.Star))
                };

                // No row is set here, so the month header sits in row 0.
                var monthHeader = new DockPanel();
                calendarCells.Children.Add(monthHeader);
                monthHeader.Height = 30d;

                // Unlike the day buttons, the month buttons get no IsEnabled binding and no
                // disabled-icon style.
                var previousMonthButton = new ClearButton();
                monthHeader.Children.Add(previousMonthButton);
                Register(previousMonthButton, "PART_PreviousMonthButton");
                previousMonthButton.MinHeight = 30d;
                previousMonthButton.Padding = new Thickness(20d, 0d, 20d, 0d);
                DockPanel.SetDock(previousMonthButton, Dock.Left);
                previousMonthButton.Content = CreateIcon(18d, "/Assets/Icons/chevron-left.svg");

                var nextMonthButton = new ClearButton();
                monthHeader.Children.Add(nextMonthButton);
                Register(nextMonthButton, "PART_NextMonthButton");
                nextMonthButton.MinHeight = 30d;
                nextMonthButton.Padding = new Thickness(20d, 0d, 20d, 0d);
                DockPanel.SetDock(nextMonthButton, Dock.Right);
                nextMonthButton.Content = CreateIcon(18d, "/Assets/Icons/chevron-right.svg");

                // The heading is the month header's last child with no dock set, so it fills the
                // width between the two month buttons.
                var calendarHeading = new Border();
                monthHeader.Children.Add(calendarHeading);
                Register(calendarHeading, "PART_CalendarHeading");
                calendarHeading.Height = 30d;
                calendarHeading.Margin = new Thickness(4d, 0d, 4d, 0d);
                calendarHeading.HorizontalAlignment = HorizontalAlignment.Stretch;
                calendarHeading.Background = new ImmutableSolidColorBrush(16777215u);
                calendarHeading.CornerRadius = new CornerRadius(4d, 4d, 4d, 4d);

                var monthText = new TextBlock();
                calendarHeading.Child = monthText;
                monthText.HorizontalAlignment = HorizontalAlignment.Center;
                monthText.VerticalAlignment = VerticalAlignment.Center;
                monthText.FontSize = 18d;
                monthText.FontWeight = FontWeight.SemiBold;
                monthText.Bind(TextBlock.TextProperty, new TemplateBinding(Calendar.CalendarMonthTextProperty).ProvideValue());

                // Seven columns hold seven fixed labels starting with Sunday. The labels are
                // literal strings, not values taken from the calendar.
                var dayHeader = new UniformGrid();
                calendarCells.Children.Add(dayHeader);
                Register(dayHeader, "PART_DayHeader");
                Grid.SetRow(dayHeader, 1);
                dayHeader.Margin = new Thickness(0d, 5d, 0d, 5d);
                dayHeader.Columns = 7;
                dayHeader.Children.Add(CreateDayHeading("S"));
                dayHeader.Children.Add(CreateDayHeading("M"));
                dayHeader.Children.Add(CreateDayHeading("T"));
                dayHeader.Children.Add(CreateDayHeading("W"));
                dayHeader.Children.Add(CreateDayHeading("T"));
                dayHeader.Children.Add(CreateDayHeading("F"));
                dayHeader.Children.Add(CreateDayHeading("S"));

                var dayButtons = new ItemsControl();
                calendarCells.Children.Add(dayButtons);
                Register(dayButtons, "PART_DayButtons");
                Grid.SetRow(dayButtons, 2);
                dayButtons.HorizontalAlignment = HorizontalAlignment.Center;
                // When the resource is missing or is not an IDataTemplate, ItemTemplate is left
                // unset.
                if (new StaticResourceExtension("CalendarDayTemplate").ProvideValue(serviceProvider) is IDataTemplate dayTemplate)
                {
                    dayButtons.ItemTemplate = dayTemplate;
                }
                // The day cells come from the templated calendar's Days property.
                dayButtons.Bind(ItemsControl.ItemsSourceProperty, new TemplateBinding(Calendar.DaysProperty).ProvideValue());
                // FuncTemplate runs the lambda each time a panel is needed. If Build_121 returns
                // something other than a Panel, the cast throws InvalidCastException.
                dayButtons.ItemsPanel = new FuncTemplate<Panel?>(() => (Panel)Build_121(serviceProvider));

                // The flyout is attached only after its whole content tree has been built.
                flyoutButton.Flyout = flyout;

                var dateText = new TextBlock();
                flyoutButton.Content = dateText;
                Register(dateText, "PART_DateText");
                dateText.HorizontalAlignment = HorizontalAlignment.Center;
                dateText.VerticalAlignment = VerticalAlignment.Center;
                dateText.FontSize = 24d;
                dateText.FontWeight = FontWeight.SemiBold;
                // The button face shows SelectedDayText at 24 semibold, centred within the
                // stretched button.
                dateText.Bind(TextBlock.TextProperty, new TemplateBinding(Calendar.SelectedDayTextProperty).ProvideValue());

                // The returned grid is the top of the tree. The parts are reached through the name
                // scope rather than through returned references.
                return root;
            }
        }
    }
}

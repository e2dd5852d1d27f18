/*
 * Builds the view's calendar card in code: a padded Border holding a stats header, a divider and a
 * calendar, with their values bound to the inherited DataContext. Transporter properties on the
 * border are bound to named elements of this view and to the root element's ResponsiveSizing.Size.
 * A style tree attached to the border gives it one look when it lacks the small class and another
 * when it has it.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Styling;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaTheme;
using Belrirel.AvaloniaTheme.Responsive;
using System;

namespace Belrirel.Ui.Features.Teltetec;

public partial class TeltetecHomeView : UserControl
{
    public TeltetecHomeView() => InitializeComponent();

    private Border BuildCalendarCard()
    {
        // The name scope is read once and shared by every ElementName binding below, so the
        // element names resolve against this view's scope.
        var nameScope = new WeakReference<INameScope?>(NameScope.GetNameScope(this));

        var border = new Border { Padding = new Thickness(16) };
        // Large and Medium both bind to the same full-size host element; only Small binds to a
        // separate host.
        border.Bind(Transporter.LargeProperty, new Binding { ElementName = "fullTeltetecCalendarHost", NameScope = nameScope });
        border.Bind(Transporter.MediumProperty, new Binding { ElementName = "fullTeltetecCalendarHost", NameScope = nameScope });
        // The parenthesised path names an attached property, and TypeResolver supplies its owner
        // type directly so no XAML namespace lookup is needed.
        border.Bind(Transporter.SizeProperty, new Binding
        {
            ElementName = "root",
            Path = "(ResponsiveSizing.Size)",
            TypeResolver = (_, _) => typeof(ResponsiveSizing),
            NameScope = nameScope
        });
        border.Bind(Transporter.SmallProperty, new Binding { ElementName = "smallTeltetecCalendarHost", NameScope = nameScope });
        border.Classes.Add("calendar-border");
        // The styles below select on the small class.
        ResponsiveSizing.SetBindClasses(border,
            ResponsiveSizeClassSetters.Small | ResponsiveSizeClassSetters.Medium | ResponsiveSizeClassSetters.Large);

        // This selector matches only because the calendar-border class was added to the border
        // above.
        var calendarBorderStyle = new Style(x => x.OfType<Border>().Class("calendar-border"));

        // Without the small class, the border is the grey rounded card, and the calendar gets no
        // top padding and only bottom corner rounding so it sits flush under the header.
        var notSmallStyle = new Style(x => x.Nesting().Not(y => y.Class("small")));
        notSmallStyle.Setters.Add(new Setter(Border.CornerRadiusProperty, new CornerRadius(16)));
        notSmallStyle.Setters.Add(new Setter(Border.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale800")));

        var notSmallCalendarStyle = new Style(x => x.Nesting().Descendant().OfType<TeltetecCalendar>());
        notSmallCalendarStyle.Setters.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(16, 0, 16, 16)));
        notSmallCalendarStyle.Setters.Add(new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(0, 0, 16, 16)));
        notSmallStyle.Children.Add(notSmallCalendarStyle);
        calendarBorderStyle.Children.Add(notSmallStyle);

        // With the small class, the calendar itself takes the padding, full rounding and grey
        // background.
        var smallCalendarStyle = new Style(x => x.Nesting().Class("small").Descendant().OfType<TeltetecCalendar>());
        smallCalendarStyle.Setters.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(16)));
        smallCalendarStyle.Setters.Add(new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(16)));
        smallCalendarStyle.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale800")));
        calendarBorderStyle.Children.Add(smallCalendarStyle);

        border.Styles.Add(calendarBorderStyle);

        var panel = new StackPanel();

        var statsHeader = new TeltetecLifetimeStatsHeader { Margin = new Thickness(0, 0, 0, 16) };
        // These bindings name no source, so they read from the inherited DataContext.
        statsHeader.Bind(TeltetecLifetimeStatsHeader.AverageScoreProperty, new Binding("AverageScore"));
        statsHeader.Bind(TeltetecLifetimeStatsHeader.CardlesPlayedProperty, new Binding("CardlesPlayed"));
        statsHeader.Bind(TeltetecLifetimeStatsHeader.CurrentStreakProperty, new Binding("CurrentStreak"));
        statsHeader.Bind(TeltetecLifetimeStatsHeader.MaxStreakProperty, new Binding("MaxStreak"));
        panel.Children.Add(statsHeader);

        var divider = new Divider { Margin = new Thickness(0, 0, 0, 16) };
        divider.Classes.Add("horizontal");
        // The markup extension is evaluated in code with a null service provider, and its result
        // is bound as the divider's visibility.
        divider.Bind(IsVisibleProperty, new IsNotSmallSizeExtension().ProvideValue(null!));
        panel.Children.Add(divider);

        var calendar = new TeltetecCalendar();
        calendar.Bind(TeltetecCalendar.DaySelectedCommandProperty, new Binding("DaySelectedCommand"));
        calendar.Bind(TeltetecCalendar.DaysProperty, new Binding("Days"));
        calendar.Bind(TeltetecCalendar.SelectedDayInfoProperty, new Binding("SelectedDayInfo"));
        panel.Children.Add(calendar);

        border.Child = panel;
        return border;
    }
}

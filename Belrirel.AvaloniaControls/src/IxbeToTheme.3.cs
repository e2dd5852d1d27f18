/*
 * Builds control templates and control themes in code for the IxbeToTheme styles: a layered
 * template for RouteContainer, a theme and template for CalendarDayButton, and a theme for
 * TeltetecLifetimeStatsHeader. Each factory is static and returns new objects on every call, so no
 * state is shared between them. Templates are FuncControlTemplates that register their named parts
 * in the template's name scope. The calendar theme's nested selector finds the check mark in the
 * template by its PART_Check name, so that name and the theme must change together.
 */
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using Path = Avalonia.Controls.Shapes.Path;

namespace Belrirel.AvaloniaControls;

public partial class IxbeToTheme : Styles
{
    /// <summary>
    /// Stacks three layers in one Panel so they overlap in the same cell. By ZIndex, the current
    /// border (2) is drawn above the next presenter (1), which is drawn above the previous
    /// presenter (0). Each layer template-binds its background, border brush, border thickness and
    /// corner radius to the container, so every layer looks like the container itself. The current
    /// border holds two page presenters, A and B, which also overlap inside their own Panel.
    /// </summary>
    private static FuncControlTemplate<RouteContainer> CreateRouteContainerTemplate() =>
        new FuncControlTemplate<RouteContainer>((container, scope) => new Panel
        {
            Name = "PART_ContentPanel",
            Background = Brushes.Transparent,
            Children =
            {
                new ContentPresenter
                {
                    // The ~ indexer makes a one-way template binding, so this presenter shows
                    // whatever the container's PreviousView holds and follows it when it changes.
                    // The next presenter does the same with NextView.
                    Name = "PART_PreviousPresenter",
                    ZIndex = 0,
                    [~ContentPresenter.BackgroundProperty] = container[~TemplatedControl.BackgroundProperty],
                    [~ContentPresenter.BorderBrushProperty] = container[~TemplatedControl.BorderBrushProperty],
                    [~ContentPresenter.BorderThicknessProperty] = container[~TemplatedControl.BorderThicknessProperty],
                    [~ContentPresenter.ContentProperty] = container[~RouteContainer.PreviousViewProperty],
                    [~ContentPresenter.CornerRadiusProperty] = container[~TemplatedControl.CornerRadiusProperty],
                }.RegisterInNameScope(scope),
                new Border
                {
                    Name = "PART_CurrentPresenter",
                    ZIndex = 2,
                    [~Border.BackgroundProperty] = container[~TemplatedControl.BackgroundProperty],
                    [~Border.BorderBrushProperty] = container[~TemplatedControl.BorderBrushProperty],
                    [~Border.BorderThicknessProperty] = container[~TemplatedControl.BorderThicknessProperty],
                    [~Border.CornerRadiusProperty] = container[~TemplatedControl.CornerRadiusProperty],
                    Child = new Panel
                    {
                        Children =
                        {
                            new ContentPresenter { Name = "PART_PagePresenterA" }.RegisterInNameScope(scope),
                            new ContentPresenter { Name = "PART_PagePresenterB" }.RegisterInNameScope(scope),
                        },
                    },
                }.RegisterInNameScope(scope),
                new ContentPresenter
                {
                    Name = "PART_NextPresenter",
                    ZIndex = 1,
                    [~ContentPresenter.BackgroundProperty] = container[~TemplatedControl.BackgroundProperty],
                    [~ContentPresenter.BorderBrushProperty] = container[~TemplatedControl.BorderBrushProperty],
                    [~ContentPresenter.BorderThicknessProperty] = container[~TemplatedControl.BorderThicknessProperty],
                    [~ContentPresenter.ContentProperty] = container[~RouteContainer.NextViewProperty],
                    [~ContentPresenter.CornerRadiusProperty] = container[~TemplatedControl.CornerRadiusProperty],
                }.RegisterInNameScope(scope),
            },
        }.RegisterInNameScope(scope));

    /// <summary>
    /// Base setters give every day a fixed 45 by 45 size, light text and disabled input. The nested
    /// styles then relax this by state. A selectable day becomes enabled and bold with a
    /// transparent background. A selected day gets full opacity and the PrimaryColor resource as
    /// its background. A selected day's check mark is filled white.
    /// </summary>
    private static ControlTheme CreateCalendarDayButtonTheme() =>
        new ControlTheme(typeof(CalendarDayButton))
        {
            Setters =
            {
                new Setter(Layoutable.WidthProperty, 45d),
                new Setter(Layoutable.HeightProperty, 45d),
                new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center),
                new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
                new Setter(InputElement.IsEnabledProperty, false),
                new Setter(TemplatedControl.FontWeightProperty, FontWeight.Light),
                new Setter(TemplatedControl.PaddingProperty, new Thickness(0)),
                new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(2)),
                new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(4)),
                new Setter(TemplatedControl.TemplateProperty, CreateCalendarDayButtonTemplate()),
            },
            Children =
            {
                new Style(x => x.Nesting().PropertyEquals(CalendarDayButton.IsSelectableProperty, true))
                {
                    // Only days with IsSelectable true get IsEnabled true. Every other day keeps
                    // the false value from the base setters and cannot be clicked.
                    Setters =
                    {
                        new Setter(InputElement.IsEnabledProperty, true),
                        new Setter(TemplatedControl.FontWeightProperty, FontWeight.Bold),
                        new Setter(TemplatedControl.BackgroundProperty, Brushes.Transparent),
                    },
                },
                new Style(x => x.Nesting().PropertyEquals(CalendarDayButton.IsSelectedProperty, true))
                {
                    Setters =
                    {
                        new Setter(Visual.OpacityProperty, 1d),
                        new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("PrimaryColor")),
                    },
                    Children =
                    {
                        new Style(x => x.Nesting().Template().OfType<Path>().Name("PART_Check"))
                        {
                            // Template() steps into the button's template, and the selector
                            // matches only a Path whose name is PART_Check. Renaming that element
                            // in the template would stop this white fill from applying.
                            Setters =
                            {
                                new Setter(Shape.FillProperty, Brushes.White),
                            },
                        },
                    },
                },
            },
        };

    /// <summary>
    /// A Border fills the button and template-binds its background and corner radius to the button,
    /// so theme setters such as the selected PrimaryColor background show through. Inside, a Panel
    /// overlays the day text and the check mark. The check is 10 high, aligned to the top, and its
    /// margin of -4 shifts it 4 units above that top edge. The ! indexer binds its fill to the
    /// SuccessBrush resource, so it follows that resource when it changes.
    /// </summary>
    private static FuncControlTemplate<CalendarDayButton> CreateCalendarDayButtonTemplate() =>
        new FuncControlTemplate<CalendarDayButton>((button, scope) => new Border
        {
            Name = "PART_Border",
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch,
            [~Border.BackgroundProperty] = button[~TemplatedControl.BackgroundProperty],
            [~Border.CornerRadiusProperty] = button[~TemplatedControl.CornerRadiusProperty],
            Child = new Panel
            {
                Children =
                {
                    new TextBlock
                    {
                        // The day number comes from the button's Content through a template
                        // binding to the TextBlock's text. The check mark below is visible only
                        // while the button's IsCompleted is true.
                        Name = "PART_DayText",
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center,
                        [~TextBlock.TextProperty] = button[~ContentControl.ContentProperty],
                    }.RegisterInNameScope(scope),
                    new Path
                    {
                        Name = "PART_Check",
                        Height = 10,
                        Margin = new Thickness(0, -4, 0, 0),
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Top,
                        Data = (Geometry)GlobalIcons.CheckRound,
                        [!Shape.FillProperty] = new DynamicResourceExtension("SuccessBrush"),
                        [~Visual.IsVisibleProperty] = button[~CalendarDayButton.IsCompletedProperty],
                    }.RegisterInNameScope(scope),
                },
            },
        }.RegisterInNameScope(scope));

    /// <summary>
    /// Gives the header a corner radius of 16 and the template built by
    /// CreateTeltetecLifetimeStatsHeaderTemplate. As theme setters, these are defaults that styles
    /// or local values on the control can replace.
    /// </summary>
    private static ControlTheme CreateTeltetecLifetimeStatsHeaderTheme() =>
        new ControlTheme(typeof(TeltetecLifetimeStatsHeader))
        {
            Setters =
            {
                new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(16)),
                new Setter(TemplatedControl.TemplateProperty, CreateTeltetecLifetimeStatsHeaderTemplate()),
            },
        };
}

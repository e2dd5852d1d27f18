/*
 * Builds a code-defined set of control themes for two controls: a container that shows a busy
 * overlay over its content, and the indicator it hosts. The container's theme creates its visual
 * tree in code. It also creates an indicator whose busy state and theme are bound back to the
 * nearest container ancestor, so the container's properties drive everything the indicator shows.
 * Nested styles then react to the container's busy pseudo-class and an "inline" class. A static
 * helper at the end builds a fresh conic gradient brush on each call.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.Media.Immutable;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// Default theme for AvaloniaControls library.
/// </summary>
public partial class IxbeToTheme : Styles
{
    /// <summary>
    /// Each call to Add registers one ControlTheme in this Styles collection, so one instance of
    /// the class carries both themes. The container theme's indicator setter resolves the indicator
    /// through its own theme binding, which is separate from the registration order.
    /// </summary>
    public IxbeToTheme()
    {
        // Default theme for the container. Static resources are looked up when the setter is
        // applied, so the named overlay and background resources must be reachable from where this
        // theme is used. The template also reads the padding and shadow resources with
        // FindResource and casts them to value types. A missing resource would make that cast
        // throw when the template is built.
        Add(new ControlTheme()
            {
                TargetType = typeof(BusyContainer),
                Setters =
                {
                    new Setter
                        { Property = BusyContainer.MessageForegroundProperty, Value = new ImmutableSolidColorBrush(0xFFFFFFFF) },
                    new Setter
                        { Property = BusyContainer.OverlayBackgroundProperty, Value = new StaticResourceExtension("BusyContainerOverlay") },
                    new Setter
                        { Property = TemplatedControl.BackgroundProperty, Value = new StaticResourceExtension("BusyContainerBackground") },
                    new Setter
                    {
                        Property = BusyContainer.IndicatorProperty, Value = new FuncTemplate<Control>(() => new BusyIndicator
                        {
                            [!BusyIndicator.IsBusyProperty] = new CompiledBindingExtension( new CompiledBindingPathBuilder()
                                .Ancestor(typeof(BusyContainer), 0)
                                .Property(BusyContainer.IsShowingBusyVisualProperty, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
                                .Build()),
                            [!StyledElement.ThemeProperty] = new CompiledBindingExtension( new CompiledBindingPathBuilder()
                                .Ancestor(typeof(BusyContainer), 0)
                                .Property(BusyContainer.IndicatorThemeProperty, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
                                .Build())
                        })
                    },
                    new Setter
                    {
                        Property = TemplatedControl.TemplateProperty, Value = new FuncControlTemplate<BusyContainer>((container, scope) => new Panel
                        {
                            Children =
                            {
                                new ContentPresenter
                                {
                                    // The three children of the Panel share one cell and stack in
                                    // this order: the content first, then the dimming overlay,
                                    // then the centred busy panel drawn on top. Both the overlay
                                    // and the busy panel bind IsVisible to IsShowingBusyVisual, so
                                    // they appear and disappear together. The overlay sets
                                    // IsHitTestVisible to false, so it never catches pointer input
                                    // itself.
                                    Name = "PART_ContentPresenter",
                                    [!ContentPresenter.ContentProperty] = new TemplateBinding(ContentControl.ContentProperty)
                                }.RegisterInNameScope(scope),
                                new Border
                                {
                                    Name = "PART_Overlay",
                                    [!Border.BackgroundProperty] = new TemplateBinding(BusyContainer.OverlayBackgroundProperty),
                                    IsHitTestVisible = false,
                                    [!Visual.IsVisibleProperty] = new TemplateBinding(BusyContainer.IsShowingBusyVisualProperty)
                                }.RegisterInNameScope(scope),
                                new Border
                                {
                                    Name = "PART_BusyPanel",
                                    Padding = (Thickness)container.FindResource("BusyContainerPadding")!,
                                    HorizontalAlignment = HorizontalAlignment.Center,
                                    VerticalAlignment = VerticalAlignment.Center,
                                    [!Border.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty),
                                    BoxShadow = (BoxShadows)container.FindResource("BusyContainerShadow")!,
                                    CornerRadius = new CornerRadius(4),
                                    [!Visual.IsVisibleProperty] = new TemplateBinding(BusyContainer.IsShowingBusyVisualProperty),
                                    Child = new StackPanel
                                    {
                                        Spacing = 8,
                                        Children =
                                        {
                                            new ContentPresenter
                                            {
                                                // Shows whatever control the Indicator template
                                                // produces. With the default setter, that is an
                                                // indicator whose IsBusy and Theme are bound to the
                                                // nearest container ancestor (ancestor level 0). A
                                                // container that sets IsShowingBusyVisual to true
                                                // therefore also starts the indicator. A different
                                                // IndicatorTheme, as the inline class uses, restyles
                                                // the indicator without touching this template.
                                                Name = "PART_IndicatorPresenter",
                                                [!ContentPresenter.ContentProperty] = new TemplateBinding(BusyContainer.IndicatorProperty)
                                            }.RegisterInNameScope(scope),
                                            new ContentPresenter
                                            {
                                                Name = "PART_MessagePresenter",
                                                HorizontalAlignment = HorizontalAlignment.Center,
                                                [!ContentPresenter.ContentProperty] = new TemplateBinding(BusyContainer.MessageProperty),
                                                FontSize = 18,
                                                [!ContentPresenter.ForegroundProperty] = new TemplateBinding(BusyContainer.MessageForegroundProperty)
                                            }.RegisterInNameScope(scope)
                                        }
                                    }
                                }.RegisterInNameScope(scope)
                            }
                        })
                    }
                },
                Children =
                {
                    new Style(x => x.Nesting().Class(":busy").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"))
                    {
                        // While the container has the :busy pseudo-class, the hosted content is
                        // disabled. The overlay passes hit tests through, so this setter is what
                        // stops the user from interacting with the content underneath.
                        Setters = { new Setter(InputElement.IsEnabledProperty, false) }
                    },
                    new Style(x => x.Nesting().Class("inline"))
                    {
                        Setters =
                        {
                            new Setter
                                { Property = BusyContainer.MessageForegroundProperty, Value = new DynamicResourceExtension("BrushGreyscale200") },
                            new Setter
                                { Property = BusyContainer.IndicatorThemeProperty, Value = new StaticResourceExtension("BusyIndicatorSpinner") },
                        },
                        Children =
                        {
                            new Style(x => x.Nesting().Template().OfType<Border>().Name("PART_Overlay"))
                            {
                                // Inline mode drops the full-area dimming overlay. It also
                                // overrides the busy panel's background, shadow and padding: the
                                // padding goes from the FindResource value to a fixed 24 on every
                                // side. The message font drops from 18 to 14. These nested styles
                                // replace the values set directly in the template and through its
                                // template bindings.
                                Setters =
                                {
                                    new Setter(Visual.IsVisibleProperty, false)
                                }
                            },
                            new Style(x => x.Nesting().Template().OfType<Border>().Name("PART_BusyPanel"))
                            {
                                Setters =
                                {
                                    new Setter(Border.BackgroundProperty, new ImmutableSolidColorBrush(0xFFFFFF)),
                                    new Setter(Border.BoxShadowProperty, BoxShadows.Parse("none")),
                                    new Setter(Decorator.PaddingProperty, new Thickness(24) )
                                }
                            },
                            new Style(x => x.Nesting().Template().OfType<ContentPresenter>().Name("PART_MessagePresenter"))
                            {
                                Setters =
                                {
                                    new Setter(ContentPresenter.FontSizeProperty, 14.0),
                                }
                            },
                            new Style(x => x.Nesting().Class(":busy").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"))
                            {
                                Setters =
                                {
                                    new Setter(Visual.IsVisibleProperty, false),
                                }
                            }
                        }
                    }
                }
            }
        );
        // Default theme for the indicator, used whenever its Theme is not bound to another value.
        // Inside the container, Theme is bound to IndicatorTheme, so this theme applies there only
        // while IndicatorTheme leaves Theme unset.
        Add(new ControlTheme(typeof(BusyIndicator))
        {
            Setters =
            {
                new Setter
                {
                    // The template ignores both the templated control and the name scope. The
                    // whole indicator is a single ProgressBar, 200 wide and 4 high, with 10 below
                    // it to separate it from the message presenter. IsBusy drives both
                    // IsIndeterminate and IsVisible, so the bar is animated only while it is shown
                    // and takes no space when not busy.
                    Property = TemplatedControl.TemplateProperty, Value = new FuncControlTemplate<BusyIndicator>((_, _) => new ProgressBar
                    {
                        Width = 200,
                        Height = 4,
                        Margin = new Thickness(0, 0, 0, 10),
                        [!ProgressBar.IsIndeterminateProperty] = new TemplateBinding(BusyIndicator.IsBusyProperty),
                        [!Visual.IsVisibleProperty] = new TemplateBinding(BusyIndicator.IsBusyProperty)
                    })
                }
            }
        });
    }

    /// <summary>
    /// Returns a new brush on every call, so callers never share or change one instance. The first
    /// two stops use the same colour, which keeps the span from 0 to 0.2 of the sweep flat. The
    /// remaining stops blend across the rest of the circle, which starts at the 50-degree Angle.
    /// </summary>
    internal static ConicGradientBrush CreateConicGradientBrush() => new ConicGradientBrush
    {
        Angle = 50,
        GradientStops = new GradientStops
        {
            new GradientStop(Color.FromUInt32(0x00FFFFFF), 0),
            new GradientStop(Color.FromUInt32(0x00FFFFFF), 0.2),
            new GradientStop(Color.FromUInt32(0x60E91E63), 0.5),
            new GradientStop(Color.FromUInt32(0xB0C22181), 0.58),
            new GradientStop(Color.FromUInt32(0xFFA62298), 0.72),
            new GradientStop(Color.FromUInt32(0xFF9424A5), 0.89),
            new GradientStop(Color.FromUInt32(0xFF8E24AA), 1)
        }
    };
}

/*
 * Builds control themes in code for ListBoxItem, RouteContainer and PullNavigator, while the
 * constructors load the matching XAML into this Styles instance. Each theme sets its Template to a
 * FuncControlTemplate whose builder creates the visual tree and registers named parts in the
 * template's name scope. The PullNavigator template stacks previous, current and next presenters
 * in one panel. Nested styles hide the previous and next presenters by default and show one of
 * them while the :pulling-left or :pulling-right pseudo-class is set.
 */
using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Input;
using Avalonia.Media;
using Avalonia.Styling;

namespace Belrirel.AvaloniaControls;

public partial class BelrirelTheme : Avalonia.Styling.Styles
{
    /// <summary>
    /// A null provider is accepted, as the parameterless constructor passes one; Load fills this
    /// instance from its XAML.
    /// </summary>
    public BelrirelTheme(IServiceProvider? serviceProvider)
    {
        AvaloniaXamlLoader.Load(serviceProvider, this);
    }

    public BelrirelTheme() : this(null)
    {
    }

    /// <summary>
    /// A transparent background means the item paints nothing of its own until the pointer-over
    /// style applies, and the padding is a dynamic resource that is looked up when the theme is
    /// applied.
    /// </summary>
    private static ControlTheme BuildListBoxItemTheme()
    {
        return new ControlTheme(typeof(ListBoxItem))
        {
            Setters =
            {
                new Setter(TemplatedControl.BackgroundProperty, Brushes.Transparent),
                new Setter(TemplatedControl.PaddingProperty, new DynamicResourceExtension("ListBoxItemPadding")),
                new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate(BuildListBoxItemTemplate)),
            },
            Children =
            {
                new Style(x => x.Nesting().Class(":pointerover").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"))
                {
                    // This style targets the template's presenter by name, so it depends on the
                    // builder registering exactly PART_ContentPresenter; while the item has
                    // :pointerover these brushes replace the presenter's template-bound Background
                    // and set its Foreground.
                    Setters =
                    {
                        new Setter(ContentPresenter.BackgroundProperty, new DynamicResourceExtension("SystemControlHighlightListLowBrush")),
                        new Setter(ContentPresenter.ForegroundProperty, new DynamicResourceExtension("SystemControlHighlightAltBaseHighBrush")),
                    },
                },
            },
        };
    }

    /// <summary>
    /// The template is a single ContentPresenter with no wrapping border; the parent argument is
    /// not used.
    /// </summary>
    private static Control BuildListBoxItemTemplate(TemplatedControl parent, INameScope scope)
    {
        var presenter = new ContentPresenter { Name = "PART_ContentPresenter" };
        scope.Register("PART_ContentPresenter", presenter);
        // Each template binding forwards the item's own property, so Padding, alignment, brushes,
        // content and corner radius set on the ListBoxItem reach the presenter.
        presenter[!ContentPresenter.PaddingProperty] = new TemplateBinding(TemplatedControl.PaddingProperty);
        presenter[!ContentPresenter.HorizontalContentAlignmentProperty] = new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty);
        presenter[!ContentPresenter.VerticalContentAlignmentProperty] = new TemplateBinding(ContentControl.VerticalContentAlignmentProperty);
        presenter[!ContentPresenter.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty);
        presenter[!ContentPresenter.BorderBrushProperty] = new TemplateBinding(TemplatedControl.BorderBrushProperty);
        presenter[!ContentPresenter.BorderThicknessProperty] = new TemplateBinding(TemplatedControl.BorderThicknessProperty);
        presenter[!ContentPresenter.ContentProperty] = new TemplateBinding(ContentControl.ContentProperty);
        presenter[!ContentPresenter.ContentTemplateProperty] = new TemplateBinding(ContentControl.ContentTemplateProperty);
        presenter[!ContentPresenter.CornerRadiusProperty] = new TemplateBinding(TemplatedControl.CornerRadiusProperty);
        return presenter;
    }

    /// <summary>
    /// The theme sets only the template, leaving every other RouteContainer property at its
    /// default.
    /// </summary>
    private static ControlTheme BuildRouteContainerTheme()
    {
        return new ControlTheme(typeof(RouteContainer))
        {
            Setters =
            {
                new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate(BuildRouteContainerTemplate)),
            },
        };
    }

    private static Control BuildRouteContainerTemplate(TemplatedControl parent, INameScope scope)
    {
        // Only the current view is shown; previous and next views have no presenter in this
        // template.
        var presenter = new ContentPresenter { Name = "PART_CurrentPresenter" };
        scope.Register("PART_CurrentPresenter", presenter);
        presenter[!ContentPresenter.ContentProperty] = new TemplateBinding(RouteContainer.CurrentViewProperty);
        return presenter;
    }

    private static ControlTheme BuildPullNavigatorTheme()
    {
        // Clipping keeps the stacked presenters from drawing outside the navigator's bounds.
        return new ControlTheme(typeof(PullNavigator))
        {
            Setters =
            {
                new Setter(Visual.ClipToBoundsProperty, true),
                new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate(BuildPullNavigatorTemplate)),
            },
            Children =
            {
                BuildPresenterVisibilityStyle(x => x.Nesting().Template().OfType<ContentPresenter>().Name("PART_PreviousPresenter"), false),
                BuildPresenterVisibilityStyle(x => x.Nesting().Template().OfType<ContentPresenter>().Name("PART_NextPresenter"), false),
                BuildPresenterVisibilityStyle(x => x.Nesting().Class(":pulling-left").Template().OfType<ContentPresenter>().Name("PART_PreviousPresenter"), true),
                BuildPresenterVisibilityStyle(x => x.Nesting().Class(":pulling-right").Template().OfType<ContentPresenter>().Name("PART_NextPresenter"), true),
            },
        };
    }

    /// <summary>
    /// Wraps a selector and a single IsVisible setter so all four visibility rules share one shape.
    /// </summary>
    private static Style BuildPresenterVisibilityStyle(Func<Selector?, Selector> selector, bool isVisible)
    {
        return new Style(selector)
        {
            Setters =
            {
                new Setter(Visual.IsVisibleProperty, isVisible),
            },
        };
    }

    private static Control BuildPullNavigatorTemplate(TemplatedControl parent, INameScope scope)
    {
        var panel = new Panel { Name = "PART_ContentPanel" };
        scope.Register("PART_ContentPanel", panel);
        // A transparent rather than null background makes empty areas of the panel respond to
        // pointer hits; Template priority lets local or style values override it.
        panel.SetValue(Panel.BackgroundProperty, Brushes.Transparent, BindingPriority.Template);
        // Z-index puts current (2) above next (1) above previous (0), so a revealed side view lies
        // under the current view wherever the current view covers it.
        panel.Children.Add(BuildPullPresenter(scope, "PART_PreviousPresenter", RouteContainer.PreviousViewProperty, 0));
        panel.Children.Add(BuildPullPresenter(scope, "PART_CurrentPresenter", RouteContainer.CurrentViewProperty, 2));
        panel.Children.Add(BuildPullPresenter(scope, "PART_NextPresenter", RouteContainer.NextViewProperty, 1));
        return panel;
    }

    /// <summary>
    /// The presenter is registered under the given name so the theme's named selectors can find it;
    /// it copies the navigator's background, border and corner radius and shows whichever view
    /// property is passed in.
    /// </summary>
    private static ContentPresenter BuildPullPresenter(INameScope scope, string name, AvaloniaProperty viewProperty, int zIndex)
    {
        var presenter = new ContentPresenter { Name = name };
        scope.Register(name, presenter);
        presenter[!ContentPresenter.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty);
        presenter[!ContentPresenter.BorderBrushProperty] = new TemplateBinding(TemplatedControl.BorderBrushProperty);
        presenter[!ContentPresenter.BorderThicknessProperty] = new TemplateBinding(TemplatedControl.BorderThicknessProperty);
        presenter[!ContentPresenter.ContentProperty] = new TemplateBinding(viewProperty);
        presenter[!ContentPresenter.CornerRadiusProperty] = new TemplateBinding(TemplatedControl.CornerRadiusProperty);
        presenter.SetValue(Visual.ZIndexProperty, zIndex, BindingPriority.Template);
        return presenter;
    }
}

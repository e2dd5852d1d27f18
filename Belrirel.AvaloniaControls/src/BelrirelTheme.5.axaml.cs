/*
 * Builds two Avalonia control themes in code rather than XAML: one for SegmentedButtonItem and one
 * for ItemPicker. Each builder creates a ControlTheme, adds property setters, and supplies a
 * template delegate that creates the visual tree per control instance. The segmented item theme
 * also adds nested styles keyed on pseudo-classes; those for :first and :last reach into its
 * template by the PART_Border name, so they depend on BuildSegmentedButtonItemTemplate keeping
 * that name.
 */
using System;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;

namespace Belrirel.AvaloniaControls;

public partial class BelrirelTheme : Styles
{
    /// <summary>
    /// Returns a fresh theme on each call, so callers that register it once share that instance
    /// across every SegmentedButtonItem it is applied to.
    /// </summary>
    private static ControlTheme BuildSegmentedButtonItemTheme()
    {
        var theme = new ControlTheme { TargetType = typeof(SegmentedButtonItem) };
        // The background and padding set here reach the visuals only through the TemplateBindings
        // on PART_Border in the template below.
        theme.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(0xFFFFFFu)));
        theme.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("OnSurfaceBrush")));
        theme.Setters.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(12.0, 6.0, 12.0, 6.0)));
        theme.Setters.Add(new Setter(ContentControl.HorizontalContentAlignmentProperty, HorizontalAlignment.Center));
        theme.Setters.Add(new Setter(ContentControl.VerticalContentAlignmentProperty, VerticalAlignment.Center));
        theme.Setters.Add(new Setter(TemplatedControl.FontWeightProperty, FontWeight.Medium));
        theme.Setters.Add(new Setter(TemplatedControl.FontSizeProperty, 13.0));
        theme.Setters.Add(new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Hand)));
        theme.Setters.Add(new Setter(Layoutable.MinWidthProperty, 60.0));
        theme.Setters.Add(new Setter(Layoutable.MinHeightProperty, 32.0));
        // TimeSpan ticks are 100 ns, so 2,000,000 ticks animate foreground changes over 200 ms;
        // background changes switch instantly.
        theme.Setters.Add(new Setter(Animatable.TransitionsProperty, new Transitions
        {
            new BrushTransition { Property = TemplatedControl.ForegroundProperty, Duration = TimeSpan.FromTicks(2_000_000) }
        }));
        // The lambda ignores the templated control and builds a new tree for every instance that
        // applies the template.
        theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty,
            new FuncControlTemplate((_, scope) => BuildSegmentedButtonItemTemplate(scope))));

        // The selected style only raises the font weight from Medium to SemiBold; colours stay as
        // set above.
        var selectedStyle = new Style { Selector = Selectors.Nesting(null).Class(":selected") };
        selectedStyle.Setters.Add(new Setter(TemplatedControl.FontWeightProperty, FontWeight.SemiBold));
        theme.Children.Add(selectedStyle);

        theme.Children.Add(new Style
        {
            Selector = Selectors.Nesting(null).Not(Selectors.Class(null, ":selected")).Class(":pointerover")
        });

        // Only the outer corners are rounded: top-left and bottom-left for the first segment,
        // mirrored for the last. A radius of 100 is far above half the 32 minimum height, so those
        // ends come out fully rounded.
        var firstStyle = new Style
        {
            Selector = Selectors.Nesting(null).Class(":first").Template().OfType(typeof(Border)).Name("PART_Border")
        };
        firstStyle.Setters.Add(new Setter(Border.CornerRadiusProperty, new CornerRadius(100.0, 0.0, 0.0, 100.0)));
        theme.Children.Add(firstStyle);

        var lastStyle = new Style
        {
            Selector = Selectors.Nesting(null).Class(":last").Template().OfType(typeof(Border)).Name("PART_Border")
        };
        lastStyle.Setters.Add(new Setter(Border.CornerRadiusProperty, new CornerRadius(0.0, 100.0, 100.0, 0.0)));
        theme.Children.Add(lastStyle);

        // This style matches an item that is both first and last. It is added after the two
        // single-position styles, so its four rounded corners win for a lone segment.
        var onlyStyle = new Style
        {
            Selector = Selectors.Nesting(null).Class(":first").Class(":last").Template().OfType(typeof(Border)).Name("PART_Border")
        };
        onlyStyle.Setters.Add(new Setter(Border.CornerRadiusProperty, new CornerRadius(100.0, 100.0, 100.0, 100.0)));
        theme.Children.Add(onlyStyle);

        return theme;
    }

    /// <summary>
    /// The Border must be named PART_Border, because the corner-radius styles in the theme select
    /// it by that name.
    /// </summary>
    private static Control BuildSegmentedButtonItemTemplate(INameScope scope)
    {
        var border = new Border { Name = "PART_Border" };
        // Registering the parts in the template's name scope lets them be found by name once the
        // template is applied.
        scope.Register("PART_Border", border);
        border.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty));
        border.Bind(Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty));

        var contentPresenter = new ContentPresenter { Name = "PART_ContentPresenter" };
        border.Child = contentPresenter;
        scope.Register("PART_ContentPresenter", contentPresenter);
        contentPresenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty));
        contentPresenter.Bind(ContentPresenter.ContentTemplateProperty, new TemplateBinding(ContentControl.ContentTemplateProperty));
        contentPresenter.Bind(ContentPresenter.HorizontalContentAlignmentProperty, new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty));
        contentPresenter.Bind(ContentPresenter.VerticalContentAlignmentProperty, new TemplateBinding(ContentControl.VerticalContentAlignmentProperty));
        // Setting this at Template priority lets underscore-prefixed access keys in the content
        // work without a style or binding.
        contentPresenter.SetValue(ContentPresenter.RecognizesAccessKeyProperty, true, BindingPriority.Template);

        return border;
    }

    /// <summary>
    /// Scrolling is restricted to the vertical axis, where the bar shows only when needed; chaining
    /// and inertia are enabled.
    /// </summary>
    private static ControlTheme BuildItemPickerTheme()
    {
        var theme = new ControlTheme { TargetType = typeof(ItemPicker) };
        theme.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("SystemControlForegroundBaseHighBrush")));
        theme.Setters.Add(new Setter(ScrollViewer.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Disabled));
        theme.Setters.Add(new Setter(ScrollViewer.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Auto));
        theme.Setters.Add(new Setter(ScrollViewer.IsScrollChainingEnabledProperty, true));
        theme.Setters.Add(new Setter(ScrollViewer.IsScrollInertiaEnabledProperty, true));
        // Unlike the segmented item, this typed template passes the ItemPicker instance itself to
        // the builder along with the name scope.
        theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty,
            new FuncControlTemplate<ItemPicker>((picker, scope) => BuildItemPickerTemplate(picker, scope))));
        return theme;
    }
}

/*
 * Builds in code the control themes for Button and ToggleButton that belong to the BelrirelTheme
 * styles. Both themes use the same template factory, which yields a single ContentPresenter that
 * takes the control's padding, alignment, brushes, border, content and corner radius through
 * template bindings. Both also use the same transitions factory, which animates RenderTransform
 * over 75 ms. Button gets the transitions and a press scale only when it carries the "shrink"
 * class, while ToggleButton always has the transitions and an explicit "none" transform.
 * Foreground, corner radius and, for Button, padding come from dynamic resources, so they follow
 * the resource dictionaries in scope at run time.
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
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Media.Transformation;
using Avalonia.Styling;

namespace Belrirel.AvaloniaControls;

public partial class BelrirelTheme : Styles
{
    /// <summary>
    /// Each call builds a new ControlTheme with transparent background and border, zero border
    /// thickness, left and centred alignment and a hand cursor.
    /// </summary>
    internal static ControlTheme CreateButtonTheme()
    {
        var theme = new ControlTheme(typeof(Button));
        theme.Add(new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(Colors.Transparent)));
        theme.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("ButtonForeground")));
        theme.Add(new Setter(TemplatedControl.BorderBrushProperty, new ImmutableSolidColorBrush(Colors.Transparent)));
        theme.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(0)));
        theme.Add(new Setter(TemplatedControl.CornerRadiusProperty, new DynamicResourceExtension("ControlCornerRadius")));
        theme.Add(new Setter(TemplatedControl.PaddingProperty, new DynamicResourceExtension("ButtonPadding")));
        theme.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left));
        theme.Add(new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
        theme.Add(new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Hand)));
        theme.Add(new Setter(TemplatedControl.TemplateProperty, CreateContentPresenterTemplate()));

        // The transitions sit inside the shrink style, so a button without that class snaps its
        // transform instead of animating it. The nested pressed style sets scale(0.98), so a
        // 100-pixel-wide button draws 98 pixels wide while held.
        var shrinkStyle = new Style(x => x.Nesting().Class("shrink"));
        shrinkStyle.Add(new Setter(Animatable.TransitionsProperty, CreateRenderTransformTransitions()));

        var pressedStyle = new Style(x => x.Nesting().Class(":pressed"));
        pressedStyle.Add(new Setter(Visual.RenderTransformProperty, TransformOperations.Parse("scale(0.98)")));
        shrinkStyle.Add(pressedStyle);

        theme.Add(shrinkStyle);
        return theme;
    }

    internal static ControlTheme CreateToggleButtonTheme()
    {
        var theme = new ControlTheme(typeof(ToggleButton));
        theme.Add(new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(Colors.Transparent)));
        theme.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("ToggleButtonForeground")));
        // Unlike Button, the border brush comes from a resource rather than being transparent,
        // though thickness is still zero.
        theme.Add(new Setter(TemplatedControl.BorderBrushProperty, new DynamicResourceExtension("ToggleButtonBorderBrush")));
        theme.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(0)));
        theme.Add(new Setter(TemplatedControl.CornerRadiusProperty, new DynamicResourceExtension("ControlCornerRadius")));
        theme.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(0)));
        theme.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left));
        theme.Add(new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
        theme.Add(new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Hand)));
        // An explicit "none" transform gives the TransformOperationsTransition a starting value to
        // interpolate from when another style or code sets a transform.
        theme.Add(new Setter(Visual.RenderTransformProperty, TransformOperations.Parse("none")));
        theme.Add(new Setter(Animatable.TransitionsProperty, CreateRenderTransformTransitions()));
        theme.Add(new Setter(TemplatedControl.TemplateProperty, CreateContentPresenterTemplate()));
        return theme;
    }

    /// <summary>
    /// Returns a new Transitions collection on every call, so the Button and ToggleButton setters
    /// each hold their own instance.
    /// </summary>
    private static Transitions CreateRenderTransformTransitions()
    {
        var transitions = new Transitions();
        transitions.Add(new TransformOperationsTransition
        {
            Property = Visual.RenderTransformProperty,
            Duration = TimeSpan.FromMilliseconds(75)
        });
        return transitions;
    }

    private static IControlTemplate CreateContentPresenterTemplate()
    {
        // The builder runs for each templated control; registering the presenter under
        // PART_ContentPresenter in the name scope lets the control find its presenter part by that
        // name.
        return new FuncControlTemplate((parent, scope) =>
        {
            var presenter = new ContentPresenter { Name = "PART_ContentPresenter" };
            scope.Register("PART_ContentPresenter", presenter);
            presenter.Bind(ContentPresenter.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty));
            presenter.Bind(ContentPresenter.HorizontalContentAlignmentProperty, new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty));
            presenter.Bind(ContentPresenter.VerticalContentAlignmentProperty, new TemplateBinding(ContentControl.VerticalContentAlignmentProperty));
            presenter.Bind(ContentPresenter.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty));
            presenter.Bind(ContentPresenter.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty));
            presenter.Bind(ContentPresenter.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty));
            presenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty));
            presenter.Bind(ContentPresenter.ContentTemplateProperty, new TemplateBinding(ContentControl.ContentTemplateProperty));
            presenter.Bind(ContentPresenter.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty));
            // Set at Template priority like the bound values, so access-key markers in the content
            // are recognised.
            presenter.SetValue(ContentPresenter.RecognizesAccessKeyProperty, true, BindingPriority.Template);
            return presenter;
        });
    }
}

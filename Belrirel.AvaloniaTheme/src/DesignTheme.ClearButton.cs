/*
 * Builds the ClearButton control theme in code. The theme has default property setters, a template
 * made of one content presenter bound to the button's own properties, and a nested "shrink" style
 * that scales the button down slightly while it is pressed. BuildClearButtonTemplate is passed to
 * FuncControlTemplate as the factory, so it runs each time the template is applied to a button.
 * Foreground, corner radius and padding use dynamic resources, so they follow whichever resources
 * are in scope at runtime.
 */
using System;
using Avalonia;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Media.Transformation;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Styling;
using Avalonia.Animation;

namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme : Styles
{
    private static ControlTheme CreateClearButtonTheme()
    {
        var theme = new ControlTheme(typeof(ClearButton));

        // Background and border brushes are transparent and the border thickness is zero, so only
        // the content is drawn unless a style or local value overrides them.
        theme.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(Colors.Transparent)));
        theme.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("ButtonForeground")));
        theme.Setters.Add(new Setter(TemplatedControl.BorderBrushProperty, new ImmutableSolidColorBrush(Colors.Transparent)));
        theme.Setters.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(0)));
        theme.Setters.Add(new Setter(TemplatedControl.CornerRadiusProperty, new DynamicResourceExtension("ControlCornerRadius")));
        theme.Setters.Add(new Setter(TemplatedControl.PaddingProperty, new DynamicResourceExtension("ButtonPadding")));
        theme.Setters.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left));
        theme.Setters.Add(new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
        theme.Setters.Add(new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Hand)));
        theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<ClearButton>(BuildClearButtonTemplate)));

        // The press animation applies only when the button carries the "shrink" class. Without
        // that class, pressing leaves the render transform unchanged.
        var shrinkStyle = new Style(x => x.Nesting().Class("shrink"));
        // The transition sits on the class style rather than the pressed style, so the 75 ms
        // animation runs both when the scale is applied and when it is removed.
        shrinkStyle.Setters.Add(new Setter(Animatable.TransitionsProperty, new Transitions
        {
            new TransformOperationsTransition
            {
                Property = Visual.RenderTransformProperty,
                Duration = TimeSpan.FromMilliseconds(75)
            }
        }));

        var pressedStyle = new Style(x => x.Nesting().Class(":pressed"));
        // Scaling to 0.98 makes a 100×40 button render at 98×39.2 while pressed. A render
        // transform does not change the measured size, so surrounding layout stays put.
        pressedStyle.Setters.Add(new Setter(Visual.RenderTransformProperty, TransformOperations.Parse("scale(0.98)")));
        shrinkStyle.Children.Add(pressedStyle);

        theme.Children.Add(shrinkStyle);

        return theme;
    }

    private static Control BuildClearButtonTemplate(ClearButton button, INameScope scope)
    {
        var presenter = new ContentPresenter
        {
            Name = "PART_ContentPresenter"
        };

        // Template bindings forward the button's current values, so the theme setters and any
        // local values set on the button reach the presenter.
        presenter[!ContentPresenter.PaddingProperty] = new TemplateBinding(TemplatedControl.PaddingProperty);
        presenter[!ContentPresenter.HorizontalContentAlignmentProperty] = new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty);
        presenter[!ContentPresenter.VerticalContentAlignmentProperty] = new TemplateBinding(ContentControl.VerticalContentAlignmentProperty);
        presenter[!ContentPresenter.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty);
        presenter[!ContentPresenter.BorderBrushProperty] = new TemplateBinding(TemplatedControl.BorderBrushProperty);
        presenter[!ContentPresenter.BorderThicknessProperty] = new TemplateBinding(TemplatedControl.BorderThicknessProperty);
        presenter[!ContentPresenter.ContentProperty] = new TemplateBinding(ContentControl.ContentProperty);
        presenter[!ContentPresenter.ContentTemplateProperty] = new TemplateBinding(ContentControl.ContentTemplateProperty);
        presenter[!ContentPresenter.CornerRadiusProperty] = new TemplateBinding(TemplatedControl.CornerRadiusProperty);
        // Access-key recognition lets string content mark a keyboard access key with an
        // underscore.
        presenter.SetValue(ContentPresenter.RecognizesAccessKeyProperty, true, BindingPriority.Template);

        // The presenter is registered under its PART_ name in the template's name scope and
        // returned as the template root.
        return presenter.RegisterInNameScope(scope);
    }
}

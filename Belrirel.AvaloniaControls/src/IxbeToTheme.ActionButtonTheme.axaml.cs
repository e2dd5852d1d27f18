/*
 * Builds the Avalonia control theme for ActionButton in code rather than XAML. The base setters
 * give the button its foreground, border, padding, alignment, hand cursor, a transform transition
 * and a template. The template is a single ContentPresenter that takes most of its values from the
 * button through template bindings. The nested pseudo-class styles then restyle that presenter by
 * its registered name, so the name used in BuildActionButtonTemplate must match the selectors. The
 * "accent-border" styles swap the border for vertical gradients built by CreateVerticalGradient.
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

public partial class IxbeToTheme : Styles
{
    /// <summary>
    /// Selectors built with Nesting() resolve to the ActionButton itself.
    /// Template().OfType&lt;ContentPresenter&gt;().Name(...) reaches into the presenter created by
    /// BuildActionButtonTemplate.
    /// </summary>
    private static ControlTheme BuildActionButtonTheme()
    {
        return new ControlTheme(typeof(ActionButton))
        {
            Setters =
            {
                new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("ActionColor")),
                new Setter(TemplatedControl.BorderBrushProperty, new ImmutableSolidColorBrush(16777215u)),
                new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(3.0, 3.0, 3.0, 3.0)),
                new Setter(TemplatedControl.CornerRadiusProperty, new DynamicResourceExtension("ControlCornerRadius")),
                new Setter(TemplatedControl.PaddingProperty, new DynamicResourceExtension("ButtonPadding")),
                new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left),
                new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
                new Setter(Visual.RenderTransformProperty, TransformOperations.Parse("none")),
                new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Hand)),
                new Setter(Animatable.TransitionsProperty, new Transitions
                {
                    new TransformOperationsTransition
                    {
                        // The transition animates RenderTransform when :pressed switches between
                        // the base "none" and "scale(0.98)". The explicit "none" setter gives it a
                        // defined value to start from. 750000 ticks of 100 ns each is 75 ms.
                        Property = Visual.RenderTransformProperty,
                        Duration = TimeSpan.FromTicks(750000L)
                    }
                }),
                new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<ActionButton>(BuildActionButtonTemplate))
            },
            Children =
            {
                new Style(x => x.Nesting().Class(":pointerover").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"))
                {
                    // On hover the background switches from the template-bound NormalBrush to
                    // DarkenBrush. A pseudo-class style setter outranks the template-priority
                    // binding made in the template. :pressed repeats the same swap so that
                    // pressing without hovering also darkens.
                    Setters =
                    {
                        new Setter(ContentPresenter.BackgroundProperty, new TemplateBinding(ActionButton.DarkenBrushProperty).ProvideValue())
                    }
                },
                new Style(x => x.Nesting().Class(":pressed"))
                {
                    Setters =
                    {
                        new Setter(Visual.RenderTransformProperty, TransformOperations.Parse("scale(0.98)"))
                    }
                },
                new Style(x => x.Nesting().Class(":pressed").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"))
                {
                    Setters =
                    {
                        new Setter(ContentPresenter.BackgroundProperty, new TemplateBinding(ActionButton.DarkenBrushProperty).ProvideValue())
                    }
                },
                new Style(x => x.Nesting().Class(":disabled").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"))
                {
                    Setters =
                    {
                        new Setter(ContentPresenter.BackgroundProperty, new TemplateBinding(ActionButton.DisableBrushProperty).ProvideValue()),
                        new Setter(ContentPresenter.BorderBrushProperty, new DynamicResourceExtension("ButtonBorderBrushDisabled")),
                        new Setter(ContentPresenter.ForegroundProperty, new DynamicResourceExtension("ButtonForegroundDisabled"))
                    }
                },
                new Style(x => x.Nesting().Class("accent-border"))
                {
                    Children =
                    {
                        new Style(x => x.Nesting().Class(":pointerover").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"))
                        {
                            // Applies only when the button has both "accent-border" and
                            // :pointerover. It replaces the border brush with a three-stop
                            // gradient whose first and last stops share a color, with a different
                            // color at 0.25. The :pressed variant below uses two stops.
                            Setters =
                            {
                                new Setter(ContentPresenter.BorderBrushProperty, CreateVerticalGradient(
                                    (0.0, 4290822336u),
                                    (0.25, 4289309097u),
                                    (1.0, 4290822336u)))
                            }
                        },
                        new Style(x => x.Nesting().Class(":pressed").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"))
                        {
                            Setters =
                            {
                                new Setter(ContentPresenter.BorderBrushProperty, CreateVerticalGradient(
                                    (0.0, 4292519200u),
                                    (1.0, 4294956800u)))
                            }
                        }
                    }
                }
            }
        };
    }

    /// <summary>
    /// Template factory called once per templated ActionButton. The presenter is set up between
    /// BeginInit and EndInit so that its property changes are applied as one batch.
    /// </summary>
    private static Control BuildActionButtonTemplate(ActionButton owner, INameScope scope)
    {
        var presenter = new ContentPresenter();
        presenter.BeginInit();
        presenter.Name = "PART_ContentPresenter";
        // Registering the name in the template's name scope is what lets the theme's
        // Name("PART_ContentPresenter") selectors find this presenter.
        scope.Register("PART_ContentPresenter", presenter);
        presenter.Bind(ContentPresenter.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty).ProvideValue());
        presenter.Bind(ContentPresenter.HorizontalContentAlignmentProperty, new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty).ProvideValue());
        presenter.Bind(ContentPresenter.VerticalContentAlignmentProperty, new TemplateBinding(ContentControl.VerticalContentAlignmentProperty).ProvideValue());
        // NormalBrush is only the default background. The :pointerover, :pressed and :disabled
        // styles override it while they match, and the binding shows again when they stop
        // matching.
        presenter.Bind(ContentPresenter.BackgroundProperty, new TemplateBinding(ActionButton.NormalBrushProperty).ProvideValue());
        presenter.Bind(ContentPresenter.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty).ProvideValue());
        presenter.Bind(ContentPresenter.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty).ProvideValue());
        presenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty).ProvideValue());
        presenter.Bind(ContentPresenter.ContentTemplateProperty, new TemplateBinding(ContentControl.ContentTemplateProperty).ProvideValue());
        presenter.Bind(ContentPresenter.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty).ProvideValue());
        // Set at Template priority so that underscore access keys in the content are recognized,
        // while a style setter could still override it.
        presenter.SetValue(ContentPresenter.RecognizesAccessKeyProperty, true, BindingPriority.Template);
        presenter.EndInit();
        return presenter;
    }

    /// <summary>
    /// Builds a fresh brush on each call, so each setter owns its own instance. Start (0,0) and end
    /// (0,1) are relative, which makes the gradient run from top to bottom of whatever it paints.
    /// Stops are added in the order given, with no sorting or range check. For example, passing
    /// (0.0, a) and (1.0, b) blends a at the top into b at the bottom. Passing no stops yields a
    /// brush with no stops.
    /// </summary>
    private static LinearGradientBrush CreateVerticalGradient(params (double Offset, uint Color)[] stops)
    {
        var brush = new LinearGradientBrush();
        brush.SetValue(LinearGradientBrush.StartPointProperty, new RelativePoint(0.0, 0.0, RelativeUnit.Relative), BindingPriority.Template);
        brush.SetValue(LinearGradientBrush.EndPointProperty, new RelativePoint(0.0, 1.0, RelativeUnit.Relative), BindingPriority.Template);
        foreach (var (offset, color) in stops)
        {
            var stop = new GradientStop();
            stop.SetValue(GradientStop.OffsetProperty, offset, BindingPriority.Template);
            // Color.FromUInt32 reads the value as packed ARGB, alpha in the high byte.
            stop.SetValue(GradientStop.ColorProperty, Color.FromUInt32(color), BindingPriority.Template);
            brush.GradientStops.Add(stop);
        }
        return brush;
    }
}

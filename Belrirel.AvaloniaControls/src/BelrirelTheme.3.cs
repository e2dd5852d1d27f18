/*
 * Builds three control themes in code: one for ActionButton, one for RadioActionButton and one for
 * LoadingAnimation. Build_13 sets the button defaults and its template, then adds nested state
 * styles that reach into the template. The template is a single ContentPresenter named
 * PART_ContentPresenter, and those styles swap its background between the NormalBrush, DarkenBrush
 * and DisableBrush properties. Build_15 reuses the ActionButton theme through BasedOn, so that
 * theme must be resolvable as a resource keyed by the ActionButton type when Build_15 runs.
 * Build_16 gives LoadingAnimation a template that creates an Svg logo, using the service provider
 * the theme was built with.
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
    private partial class XamlClosure_17
    {
        public static object Build_13(IServiceProvider serviceProvider)
        {
            // These setters are theme defaults, so a value set locally on a button overrides them.
            var theme = new ControlTheme(typeof(ActionButton));
            theme.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("ActionColor")));
            // The alpha byte is zero, so the 3-unit border takes up layout space but draws nothing
            // until a state style gives the presenter a visible brush.
            theme.Add(new Setter(TemplatedControl.BorderBrushProperty, new ImmutableSolidColorBrush(0x00FFFFFFu)));
            theme.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(3)));
            theme.Add(new Setter(TemplatedControl.CornerRadiusProperty, new DynamicResourceExtension("ControlCornerRadius")));
            theme.Add(new Setter(TemplatedControl.PaddingProperty, new DynamicResourceExtension("ButtonPadding")));
            theme.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left));
            theme.Add(new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            // An explicit identity transform gives the transition a defined starting value, so the
            // pressed scale animates in and back out.
            theme.Add(new Setter(Visual.RenderTransformProperty, TransformOperations.Parse("none")));
            theme.Add(new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Hand)));
            // Only RenderTransform is animated, over 75 ms; the background and border changes
            // below switch instantly.
            theme.Add(new Setter(Animatable.TransitionsProperty, new Transitions
            {
                new TransformOperationsTransition
                {
                    Property = Visual.RenderTransformProperty,
                    Duration = TimeSpan.FromMilliseconds(75)
                }
            }));
            // The template is built again for each ActionButton that applies this theme.
            theme.Add(new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<ActionButton>(BuildActionButtonTemplate)));

            // Each templated selector targets PART_ContentPresenter by name, so that name must
            // match the one registered in BuildActionButtonTemplate or these styles match nothing.
            var pointerOverStyle = new Style(x => x.Nesting().Class(":pointerover").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"));
            pointerOverStyle.Add(new Setter(ContentPresenter.BackgroundProperty, new TemplateBinding(ActionButton.DarkenBrushProperty)));
            theme.Add(pointerOverStyle);

            // This style targets the button itself rather than the presenter, so the whole control
            // shrinks from scale 1 to 0.98 over the 75 ms transition.
            var pressedStyle = new Style(x => x.Nesting().Class(":pressed"));
            pressedStyle.Add(new Setter(Visual.RenderTransformProperty, TransformOperations.Parse("scale(0.98)")));
            theme.Add(pressedStyle);

            // Pressing applies the same DarkenBrush as hovering, so both states share one
            // background.
            var pressedPresenterStyle = new Style(x => x.Nesting().Class(":pressed").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"));
            pressedPresenterStyle.Add(new Setter(ContentPresenter.BackgroundProperty, new TemplateBinding(ActionButton.DarkenBrushProperty)));
            theme.Add(pressedPresenterStyle);

            var disabledStyle = new Style(x => x.Nesting().Class(":disabled").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"));
            disabledStyle.Add(new Setter(ContentPresenter.BackgroundProperty, new TemplateBinding(ActionButton.DisableBrushProperty)));
            disabledStyle.Add(new Setter(ContentPresenter.BorderBrushProperty, new DynamicResourceExtension("ButtonBorderBrushDisabled")));
            disabledStyle.Add(new Setter(ContentPresenter.ForegroundProperty, new DynamicResourceExtension("ButtonForegroundDisabled")));
            theme.Add(disabledStyle);

            // The nested styles inside this one apply only while the button also carries the
            // "accent-border" class.
            var accentBorderStyle = new Style(x => x.Nesting().Class("accent-border"));

            var accentPointerOverStyle = new Style(x => x.Nesting().Class(":pointerover").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"));
            // Points in relative units make the gradient run from the top edge to the bottom edge
            // at any control size. The stops at 0, 0.25 and 1 paint the 3-unit border band.
            accentPointerOverStyle.Add(new Setter(ContentPresenter.BorderBrushProperty, new LinearGradientBrush
            {
                StartPoint = new RelativePoint(0, 0, RelativeUnit.Relative),
                EndPoint = new RelativePoint(0, 1, RelativeUnit.Relative),
                GradientStops =
                {
                    new GradientStop(Color.FromUInt32(0xFFC0C0C0u), 0),
                    new GradientStop(Color.FromUInt32(0xFFA9A9A9u), 0.25),
                    new GradientStop(Color.FromUInt32(0xFFC0C0C0u), 1)
                }
            }));
            accentBorderStyle.Add(accentPointerOverStyle);

            // This style is added after the pointer-over style, so the pressed gradient wins when
            // both states hold at once.
            var accentPressedStyle = new Style(x => x.Nesting().Class(":pressed").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"));
            accentPressedStyle.Add(new Setter(ContentPresenter.BorderBrushProperty, new LinearGradientBrush
            {
                StartPoint = new RelativePoint(0, 0, RelativeUnit.Relative),
                EndPoint = new RelativePoint(0, 1, RelativeUnit.Relative),
                GradientStops =
                {
                    new GradientStop(Color.FromUInt32(0xFFDAA520u), 0),
                    new GradientStop(Color.FromUInt32(0xFFFFD700u), 1)
                }
            }));
            accentBorderStyle.Add(accentPressedStyle);

            theme.Add(accentBorderStyle);
            return theme;
        }

        /// <summary>
        /// The name is registered in the scope so the named-part selectors in Build_13 can resolve
        /// the presenter.
        /// </summary>
        private static Control BuildActionButtonTemplate(ActionButton button, INameScope scope)
        {
            var presenter = new ContentPresenter { Name = "PART_ContentPresenter" };
            scope.Register("PART_ContentPresenter", presenter);
            presenter.Bind(ContentPresenter.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty));
            presenter.Bind(ContentPresenter.HorizontalContentAlignmentProperty, new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty));
            presenter.Bind(ContentPresenter.VerticalContentAlignmentProperty, new TemplateBinding(ContentControl.VerticalContentAlignmentProperty));
            // NormalBrush is the resting background; the pointer-over, pressed and disabled styles
            // replace this binding with DarkenBrush or DisableBrush.
            presenter.Bind(ContentPresenter.BackgroundProperty, new TemplateBinding(ActionButton.NormalBrushProperty));
            presenter.Bind(ContentPresenter.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty));
            presenter.Bind(ContentPresenter.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty));
            presenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty));
            presenter.Bind(ContentPresenter.ContentTemplateProperty, new TemplateBinding(ContentControl.ContentTemplateProperty));
            presenter.Bind(ContentPresenter.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty));
            // With this flag set, an underscore in string content marks an access key. It is set
            // at Template priority, like the other values the template supplies.
            presenter.SetValue(ContentPresenter.RecognizesAccessKeyProperty, true, BindingPriority.Template);
            return presenter;
        }

        public static object Build_15(IServiceProvider serviceProvider)
        {
            // Only the selected style is added here, so every setter and state style comes from
            // the ActionButton theme.
            var theme = new ControlTheme(typeof(RadioActionButton))
            {
                BasedOn = (ControlTheme)new StaticResourceExtension(typeof(ActionButton)).ProvideValue(serviceProvider)
            };

            // When selected, the border shrinks from 3 to 2 units, which gives the content area 1
            // more unit on each side and gold-coloured edges.
            var selectedStyle = new Style(x => x.Nesting().Class(":selected").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"));
            selectedStyle.Add(new Setter(ContentPresenter.BorderBrushProperty, new ImmutableSolidColorBrush(0xFFFFD700u)));
            selectedStyle.Add(new Setter(ContentPresenter.BorderThicknessProperty, new Thickness(2)));
            theme.Add(selectedStyle);
            return theme;
        }

        public static object Build_16(IServiceProvider serviceProvider)
        {
            var theme = new ControlTheme(typeof(LoadingAnimation));
            // The lambda ignores the control instance and captures serviceProvider from the theme
            // build, so every Svg gets that provider.
            theme.Add(new Setter(TemplatedControl.TemplateProperty,
                new FuncControlTemplate<LoadingAnimation>((_, scope) => BuildLoadingAnimationTemplate(serviceProvider, scope))));
            return theme;
        }

        private static Control BuildLoadingAnimationTemplate(IServiceProvider serviceProvider, INameScope scope)
        {
            // A new Svg is created for each LoadingAnimation, registered under PART_Child so it
            // can be found by name.
            var logo = new Avalonia.Svg.Skia.Svg(serviceProvider) { Name = "PART_Child" };
            scope.Register("PART_Child", logo);
            // Loads the logo from an avares resource in the Belrirel.AvaloniaControls assembly; the
            // asset must be embedded there under that path or nothing is drawn.
            logo.SetValue(Avalonia.Svg.Skia.Svg.PathProperty, "avares://Belrirel.AvaloniaControls/Assets/Logo/BelrirelPoker.svg", BindingPriority.Template);
            return logo;
        }
    }
}

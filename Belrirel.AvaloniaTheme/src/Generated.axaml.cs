/*
 * Provides the code-built pieces of a scroll bar look: ControlThemes for Thumb, RepeatButton and
 * ScrollBar, their template builders, a seven-column UniformGrid factory and solid-colour brush
 * factories. Each theme hands out FuncControlTemplate lambdas that call a builder every time a
 * control is templated, so each control gets its own fresh visual tree. The serviceProvider passed
 * to a theme builder is captured by those lambdas and reused for every later resource lookup. The
 * thumb styles select the Border that the thumb template builds, so the two must stay in step.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme
{
    public partial class DesignTheme : Styles
    {
        /// <summary>
        /// Columns is set at template priority rather than as a local value, so a local value set
        /// on the grid still overrides it.
        /// </summary>
        private static UniformGrid BuildSevenColumnGrid()
        {
            var grid = new UniformGrid();
            grid.SetValue(UniformGrid.ColumnsProperty, 7, BindingPriority.Template);
            return grid;
        }

        /// <summary>
        /// Each brush factory returns a new mutable SolidColorBrush on every call, so callers never
        /// share one brush instance and can change it freely.
        /// </summary>
        private static SolidColorBrush BuildClearBrush()
        {
            return new SolidColorBrush { Color = Color.FromUInt32(16777215U) };
        }

        private static SolidColorBrush BuildGrayBrush()
        {
            return new SolidColorBrush { Color = Color.FromUInt32(2574348691U) };
        }

        private static SolidColorBrush BuildMutedGrayBrush()
        {
            return new SolidColorBrush { Color = Color.FromUInt32(3012398506U) };
        }

        private static SolidColorBrush BuildLightGrayBrush()
        {
            return new SolidColorBrush { Color = Color.FromUInt32(3651840704U) };
        }

        /// <summary>
        /// The background comes from a dynamic resource, so the thumb follows resource changes at
        /// runtime, for example a theme switch, without rebuilding this theme.
        /// </summary>
        private static ControlTheme BuildThumbTheme(IServiceProvider serviceProvider)
        {
            var theme = new ControlTheme { TargetType = typeof(Thumb) };
            theme.Setters.Add(new Setter { Property = TemplatedControl.BackgroundProperty, Value = new DynamicResourceExtension("BrushScrollBarThumb").ProvideValue(serviceProvider) });
            theme.Setters.Add(new Setter { Property = TemplatedControl.TemplateProperty, Value = new FuncControlTemplate<Thumb>((thumb, scope) => BuildThumbTemplate(serviceProvider)) });

            // The selector reaches into the thumb's template and matches its Border while the
            // thumb has the :pointerover pseudo-class; a template without a Border as its visual
            // would leave this style and the pressed one without a target.
            var pointerOver = new Style(x => x.Nesting().Class(":pointerover").Template().OfType<Border>());
            pointerOver.Setters.Add(new Setter { Property = Border.BackgroundProperty, Value = new DynamicResourceExtension("BrushScrollBarThumbPointerOver").ProvideValue(serviceProvider) });
            theme.Children.Add(pointerOver);

            var pressed = new Style(x => x.Nesting().Class(":pressed").Template().OfType<Border>());
            pressed.Setters.Add(new Setter { Property = Border.BackgroundProperty, Value = new DynamicResourceExtension("BrushScrollBarThumbPressed").ProvideValue(serviceProvider) });
            theme.Children.Add(pressed);

            return theme;
        }

        /// <summary>
        /// The Border takes its background from the templated Thumb through a TemplateBinding, so
        /// the theme's BrushScrollBarThumb setter shows up here. The corner radius is a static
        /// resource, looked up once each time this template is built.
        /// </summary>
        private static Control BuildThumbTemplate(IServiceProvider serviceProvider)
        {
            var border = new Border();
            border.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
            border.SetValue(Border.CornerRadiusProperty, new StaticResourceExtension("ScrollBarThumbCornerRadius").ProvideValue(serviceProvider), BindingPriority.Template);
            return border;
        }

        /// <summary>
        /// These repeat buttons are drawn at zero opacity and take no keyboard focus. Zero minimum
        /// sizes and zero padding let them shrink to whatever length of track is left beside the
        /// thumb, down to nothing.
        /// </summary>
        private static ControlTheme BuildRepeatButtonTheme()
        {
            var theme = new ControlTheme { TargetType = typeof(RepeatButton) };
            theme.Setters.Add(new Setter { Property = TemplatedControl.BackgroundProperty, Value = new ImmutableSolidColorBrush(16777215U) });
            theme.Setters.Add(new Setter { Property = Layoutable.HorizontalAlignmentProperty, Value = HorizontalAlignment.Stretch });
            theme.Setters.Add(new Setter { Property = Layoutable.VerticalAlignmentProperty, Value = VerticalAlignment.Stretch });
            theme.Setters.Add(new Setter { Property = Visual.OpacityProperty, Value = 0d });
            theme.Setters.Add(new Setter { Property = InputElement.FocusableProperty, Value = false });
            theme.Setters.Add(new Setter { Property = Layoutable.MinWidthProperty, Value = 0d });
            theme.Setters.Add(new Setter { Property = Layoutable.MinHeightProperty, Value = 0d });
            theme.Setters.Add(new Setter { Property = TemplatedControl.PaddingProperty, Value = new Thickness(0d, 0d, 0d, 0d) });
            // The template lambda ignores the button and the name scope it is given, and returns a
            // new Border each time it runs.
            theme.Setters.Add(new Setter { Property = TemplatedControl.TemplateProperty, Value = new FuncControlTemplate<RepeatButton>((button, scope) => BuildRepeatButtonTemplate()) });
            return theme;
        }

        private static Control BuildRepeatButtonTemplate()
        {
            var border = new Border();
            border.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
            return border;
        }

        /// <summary>
        /// Orientation is chosen by the :vertical and :horizontal pseudo-classes, and each one gets
        /// its own template plus a nested thumb style. The bar's thickness is set on the cross
        /// axis, which is width when vertical and height when horizontal.
        /// </summary>
        private static ControlTheme BuildScrollBarTheme(IServiceProvider serviceProvider)
        {
            var theme = new ControlTheme { TargetType = typeof(ScrollBar) };
            theme.Setters.Add(new Setter { Property = TemplatedControl.BackgroundProperty, Value = new DynamicResourceExtension("BrushScrollBarTrack").ProvideValue(serviceProvider) });

            var vertical = new Style(x => x.Nesting().Class(":vertical"));
            vertical.Setters.Add(new Setter { Property = Layoutable.WidthProperty, Value = ScrollBarMetrics.Thickness });
            vertical.Setters.Add(new Setter { Property = TemplatedControl.TemplateProperty, Value = new FuncControlTemplate<ScrollBar>((scrollBar, scope) => BuildScrollBarVerticalTemplate(serviceProvider)) });
            var verticalThumb = new Style(x => x.Nesting().Template().OfType<Thumb>());
            verticalThumb.Setters.Add(new Setter { Property = Layoutable.WidthProperty, Value = ScrollBarMetrics.ThumbThickness });
            // A minimum length of 32 on the main axis keeps the thumb large enough to grab when
            // the content is long. A thumb that would otherwise be sized to, say, 5 pixels is
            // drawn 32 pixels long.
            verticalThumb.Setters.Add(new Setter { Property = Layoutable.MinHeightProperty, Value = 32d });
            vertical.Children.Add(verticalThumb);
            theme.Children.Add(vertical);

            var horizontal = new Style(x => x.Nesting().Class(":horizontal"));
            horizontal.Setters.Add(new Setter { Property = Layoutable.HeightProperty, Value = ScrollBarMetrics.Thickness });
            horizontal.Setters.Add(new Setter { Property = TemplatedControl.TemplateProperty, Value = new FuncControlTemplate<ScrollBar>((scrollBar, scope) => BuildScrollBarHorizontalTemplate(serviceProvider)) });
            var horizontalThumb = new Style(x => x.Nesting().Template().OfType<Thumb>());
            // This mirrors the vertical case with the axes swapped: the thumb's height is its
            // thickness, and MinWidth bounds its length.
            horizontalThumb.Setters.Add(new Setter { Property = Layoutable.HeightProperty, Value = ScrollBarMetrics.ThumbThickness });
            horizontalThumb.Setters.Add(new Setter { Property = Layoutable.MinWidthProperty, Value = 32d });
            horizontal.Children.Add(horizontalThumb);
            theme.Children.Add(horizontal);

            return theme;
        }
    }
}

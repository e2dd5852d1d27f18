/*
 * Builds the Avalonia control theme for the range slider in code instead of XAML. Base setters
 * bind background, border thickness, foreground and font size to dynamic resources. Nested styles
 * then pick a horizontal or vertical template, show tick bars that match TickPlacement, and
 * recolor template parts for the pointer-over, pressed, disabled and error pseudo-classes. Three
 * static helpers do the repeated work: one wraps a resource key in a setter, one targets a control
 * inside the template by type and optional name, and one builds the tick-bar visibility rule.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Styling;
using RangeSliderControl = RangeSlider.Avalonia.Controls.RangeSlider;

namespace RangeSlider.Avalonia.Themes.Fluent
{
    public partial class RangeSliderTheme : Styles, IResourceNode
    {
        /// <summary>
        /// Each call builds a new ControlTheme. Every nested selector starts from Nesting(null), so
        /// it applies to the control that this theme styles.
        /// </summary>
        private ControlTheme CreateRangeSliderControlTheme()
        {
            var theme = new ControlTheme
            {
                TargetType = typeof(RangeSliderControl)
            };

            // Dynamic resources are looked up at runtime, so these values follow a change of theme
            // variant without rebuilding the theme.
            theme.Add(CreateDynamicSetter(TemplatedControl.BackgroundProperty, "SliderTrackFill"));
            theme.Add(CreateDynamicSetter(TemplatedControl.BorderThicknessProperty, "SliderBorderThemeThickness"));
            theme.Add(CreateDynamicSetter(TemplatedControl.ForegroundProperty, "SliderTrackValueFill"));
            theme.Add(CreateDynamicSetter(TemplatedControl.FontSizeProperty, "ControlContentThemeFontSize"));

            var horizontal = new Style
            {
                Selector = Selectors.Class(Selectors.Nesting(null), ":horizontal")
            };
            // CreateHorizontalTemplate runs once here, while the theme is built. The vertical
            // template below is a lambda, which FuncControlTemplate calls each time it builds the
            // template.
            horizontal.Add(new Setter(TemplatedControl.TemplateProperty, CreateHorizontalTemplate()));
            theme.Add(horizontal);

            var vertical = new Style
            {
                Selector = Selectors.Class(Selectors.Nesting(null), ":vertical")
            };
            vertical.Add(new Setter(TemplatedControl.TemplateProperty,
                new FuncControlTemplate<RangeSliderControl>((_, scope) => BuildVerticalTemplate(scope))));
            theme.Add(vertical);

            // TopLeft reveals both LeftTickBar and TopTickBar, since only names found in the
            // applied template match. With TickPlacement.Outside, all four styles match and both
            // sides show.
            theme.Add(CreateTickBarVisibilityStyle(TickPlacement.TopLeft, "LeftTickBar"));
            theme.Add(CreateTickBarVisibilityStyle(TickPlacement.TopLeft, "TopTickBar"));
            theme.Add(CreateTickBarVisibilityStyle(TickPlacement.BottomRight, "BottomTickBar"));
            theme.Add(CreateTickBarVisibilityStyle(TickPlacement.BottomRight, "RightTickBar"));

            var pointerOver = new Style
            {
                Selector = Selectors.Class(Selectors.Nesting(null), ":pointerover")
            };
            // These setters reach into the template, so they only work when the template has a
            // Grid named SliderContainer and RepeatButtons with these PART_ names.
            pointerOver.Add(CreateTemplatePartStyle(typeof(Grid), "SliderContainer",
                Panel.BackgroundProperty, "SliderContainerBackgroundPointerOver"));
            pointerOver.Add(CreateTemplatePartStyle(typeof(RepeatButton), "PART_BackgroundButton",
                TemplatedControl.BackgroundProperty, "SliderTrackFillPointerOver"));
            pointerOver.Add(CreateTemplatePartStyle(typeof(RepeatButton), "PART_ForegroundButton",
                TemplatedControl.BackgroundProperty, "SliderTrackValueFillPointerOver"));
            theme.Add(pointerOver);

            var pressed = new Style
            {
                Selector = Selectors.Class(Selectors.Nesting(null), ":pressed")
            };
            pressed.Add(CreateTemplatePartStyle(typeof(Grid), "SliderContainer",
                Panel.BackgroundProperty, "SliderContainerBackgroundPressed"));
            pressed.Add(CreateTemplatePartStyle(typeof(RepeatButton), "PART_ForegroundButton",
                TemplatedControl.BackgroundProperty, "SliderTrackValueFillPressed"));
            pressed.Add(CreateTemplatePartStyle(typeof(RepeatButton), "PART_BackgroundButton",
                TemplatedControl.BackgroundProperty, "SliderTrackFillPressed"));
            theme.Add(pressed);

            var disabled = new Style
            {
                Selector = Selectors.Class(Selectors.Nesting(null), ":disabled")
            };
            disabled.Add(CreateTemplatePartStyle(typeof(RepeatButton), "PART_ForegroundButton",
                TemplatedControl.BackgroundProperty, "SliderTrackValueFillDisabled"));
            disabled.Add(CreateTemplatePartStyle(typeof(RepeatButton), "PART_BackgroundButton",
                TemplatedControl.BackgroundProperty, "SliderTrackFillDisabled"));
            // With a null name, the rule matches every Thumb in the template, not one named part.
            // The TickBar rule below works the same way.
            disabled.Add(CreateTemplatePartStyle(typeof(Thumb), null,
                TemplatedControl.BackgroundProperty, "SliderThumbBackgroundDisabled"));
            disabled.Add(CreateTemplatePartStyle(typeof(TickBar), null,
                TickBar.FillProperty, "SliderTickBarFillDisabled"));
            theme.Add(disabled);

            var error = new Style
            {
                Selector = Selectors.Class(Selectors.Nesting(null), ":error")
            };
            // Foreground is set on the control itself, and the thumbs' Background takes the same
            // error brush.
            error.Add(CreateDynamicSetter(TemplatedControl.ForegroundProperty, "SystemControlErrorTextForegroundBrush"));
            error.Add(CreateTemplatePartStyle(typeof(Thumb), null,
                TemplatedControl.BackgroundProperty, "SystemControlErrorTextForegroundBrush"));
            theme.Add(error);

            return theme;
        }

        /// <summary>
        /// The key is not resolved here. The DynamicResourceExtension resolves it when the style
        /// applies.
        /// </summary>
        private static Setter CreateDynamicSetter(AvaloniaProperty property, string resourceKey)
        {
            return new Setter(property, new DynamicResourceExtension(resourceKey));
        }

        private static Style CreateTemplatePartStyle(Type partType, string partName, AvaloniaProperty property, string resourceKey)
        {
            // This yields a selector like "^ /template/ RepeatButton". A name then narrows it to
            // "^ /template/ RepeatButton#PART_ForegroundButton".
            var selector = Selectors.OfType(Selectors.Template(Selectors.Nesting(null)), partType);
            if (partName != null)
            {
                selector = Selectors.Name(selector, partName);
            }

            var style = new Style
            {
                Selector = selector
            };
            style.Add(CreateDynamicSetter(property, resourceKey));
            return style;
        }

        private static Style CreateTickBarVisibilityStyle(TickPlacement placement, string tickBarName)
        {
            // The Or makes the bar visible when TickPlacement equals the given side or Outside.
            // For any other value, IsVisible keeps whatever the template sets.
            var style = new Style
            {
                Selector = Selectors.Or(
                    CreateTickBarSelector(placement, tickBarName),
                    CreateTickBarSelector(TickPlacement.Outside, tickBarName))
            };
            // Only true is ever set here, so hiding a tick bar relies on its default in the
            // template.
            style.Add(new Setter(Visual.IsVisibleProperty, true));
            return style;
        }

        private static Selector CreateTickBarSelector(TickPlacement placement, string tickBarName)
        {
            // Builds the selector "^[TickPlacement=placement] /template/ TickBar#tickBarName". The
            // property test is on the slider, and the type and name tests are on the template
            // part.
            return Selectors.Name(
                Selectors.OfType(
                    Selectors.Template(
                        Selectors.PropertyEquals(Selectors.Nesting(null), RangeSliderControl.TickPlacementProperty, placement)),
                    typeof(TickBar)),
                tickBarName);
        }
    }
}

/*
 * Builds and returns the control theme for SizeListField. Base setters fix colours, font, spacing,
 * caret and selection brushes, alignment, placeholder text and hidden scroll bars. The template is
 * left as a deferred factory that calls Build_144 with the same services. Nested styles then run a
 * short fade-and-slide animation on the PART_MenuSurface border, and recolour PART_BorderElement
 * for hover, keyboard focus within the control, and the :error class. A :disabled style greys the
 * foreground, mark colour and placeholder text.
 */
using System;
using System.Globalization;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Animation.Easings;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input.TextInput;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using Belrirel.AvaloniaTheme;
namespace Belrirel.AvaloniaControls;

public partial class IxbeToTheme : Styles
{
    private partial class bt
    {
        /// <summary>
        /// Declared unsafe because the template factory is passed as a raw function pointer to
        /// Build_144, cast to nint.
        /// </summary>
        public static unsafe object Build_143(IServiceProvider services)
        {
            var theme = new ControlTheme { TargetType = typeof(SizeListField) };

            theme.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("BrushTextFieldBorder")));
            theme.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale050")));
            theme.Setters.Add(new Setter(SizeListField.MarkForegroundProperty, new DynamicResourceExtension("BrushGreyscale200")));
            // Alpha byte is zero, so the default border is fully transparent while still taking
            // its 1-pixel thickness. Hover, focus and error can then change only the colour
            // without resizing the field.
            theme.Setters.Add(new Setter(TemplatedControl.BorderBrushProperty, new ImmutableSolidColorBrush(0x00FFFFFFu)));
            theme.Setters.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(1, 1, 1, 1)));
            theme.Setters.Add(new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(6, 6, 6, 6)));
            // Horizontal padding only: 10 on the left and right, 0 top and bottom, because
            // vertical placement is handled by the centred content alignment below.
            theme.Setters.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(10, 0, 10, 0)));
            theme.Setters.Add(new Setter(TemplatedControl.FontFamilyProperty, GlobalFonts.SpaceMono));
            theme.Setters.Add(new Setter(TemplatedControl.FontSizeProperty, 12.8));
            theme.Setters.Add(new Setter(TemplatedControl.FontWeightProperty, FontWeight.Normal));
            theme.Setters.Add(new Setter(TemplatedControl.LetterSpacingProperty, 0d));
            theme.Setters.Add(new Setter(TextBox.CaretBrushProperty, new DynamicResourceExtension("BrushGreyscale050")));
            theme.Setters.Add(new Setter(TextBox.SelectionBrushProperty, new DynamicResourceExtension("BrushSizeListSelection")));
            theme.Setters.Add(new Setter(TextBox.SelectionForegroundBrushProperty, new DynamicResourceExtension("BrushGreyscale050")));
            theme.Setters.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch));
            theme.Setters.Add(new Setter(TextBox.VerticalContentAlignmentProperty, VerticalAlignment.Center));
            theme.Setters.Add(new Setter(TextBox.PlaceholderTextProperty, "None"));
            // With no focus adorner, keyboard focus is shown only by the :focus-within border
            // colour further down.
            theme.Setters.Add(new Setter(Control.FocusAdornerProperty, null));
            theme.Setters.Add(new Setter(ScrollViewer.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Hidden));
            theme.Setters.Add(new Setter(ScrollViewer.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Hidden));
            theme.Setters.Add(new Setter(TextInputOptions.AutoCapitalizationProperty, false));
            theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty, new ControlTemplate
            {
                TargetType = typeof(SizeListField),
                Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((nint)(delegate*<IServiceProvider, object>)&Build_144, services)
            }));

            // Targets only a Border named PART_MenuSurface inside this control's template.
            // Controls without such a part are left unaffected.
            var menuSurfaceStyle = new Style
            {
                Selector = Selectors.Nesting(null).Template().OfType<Border>().Name("PART_MenuSurface")
            };
            // Runs once whenever the style starts matching the menu surface. Over 120 ms with
            // cubic ease-out, opacity goes from 0 to 1 while the Y offset settles from -3 to 0, a
            // 3-pixel downward slide into place.
            menuSurfaceStyle.Animations.Add(new Animation
            {
                Easing = Easing.Parse("CubicEaseOut"),
                Duration = TimeSpan.FromMilliseconds(120),
                Children =
                {
                    new KeyFrame
                    {
                        // Cues are parsed with the invariant culture so "0%" and "100%" read the
                        // same under any UI culture.
                        Cue = Cue.Parse("0%", CultureInfo.InvariantCulture),
                        Setters =
                        {
                            new Setter(Visual.OpacityProperty, 0d),
                            new Setter(TranslateTransform.YProperty, -3d)
                        }
                    },
                    new KeyFrame
                    {
                        Cue = Cue.Parse("100%", CultureInfo.InvariantCulture),
                        Setters =
                        {
                            new Setter(Visual.OpacityProperty, 1d),
                            new Setter(TranslateTransform.YProperty, 0d)
                        }
                    }
                }
            });
            // Child styles are added in order. Where two of them match at once and set the same
            // property, the one added later takes effect.
            theme.Children.Add(menuSurfaceStyle);

            var pointerOverStyle = new Style
            {
                Selector = Selectors.Nesting(null).Class(":pointerover").Template().OfType<Border>().Name("PART_BorderElement")
            };
            pointerOverStyle.Setters.Add(new Setter(Border.BorderBrushProperty, new DynamicResourceExtension("BrushGreyscale700")));
            // When hover and focus match together, the focus style added next supplies the border
            // brush.
            theme.Children.Add(pointerOverStyle);

            var focusWithinStyle = new Style
            {
                Selector = Selectors.Nesting(null).Class(":focus-within").Template().OfType<Border>().Name("PART_BorderElement")
            };
            focusWithinStyle.Setters.Add(new Setter(Border.BorderBrushProperty, new DynamicResourceExtension("BrushPurple400")));
            theme.Children.Add(focusWithinStyle);

            var disabledStyle = new Style
            {
                Selector = Selectors.Nesting(null).Class(":disabled")
            };
            disabledStyle.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale600")));
            disabledStyle.Setters.Add(new Setter(SizeListField.MarkForegroundProperty, new DynamicResourceExtension("BrushGreyscale600")));
            var disabledPlaceholderStyle = new Style
            {
                Selector = Selectors.Nesting(null).Template().OfType<TextBlock>().Name("PART_Placeholder")
            };
            disabledPlaceholderStyle.Setters.Add(new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale600")));
            disabledStyle.Children.Add(disabledPlaceholderStyle);
            theme.Children.Add(disabledStyle);

            var errorStyle = new Style
            {
                Selector = Selectors.Nesting(null).Class(":error").Template().OfType<Border>().Name("PART_BorderElement")
            };
            errorStyle.Setters.Add(new Setter(Border.BorderBrushProperty, new DynamicResourceExtension("BrushError500")));
            // Added last, so the error brush wins over the hover and focus brushes when the :error
            // class is set.
            theme.Children.Add(errorStyle);

            return theme;
        }
    }
}

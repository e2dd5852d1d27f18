/*
 * Builds the Avalonia control theme for TextField: base setters for colours, shape, typography and
 * text-box behaviour, then a template from Build.TextFieldTemplate, then nested styles. The size
 * classes xs, s and m override font, spacing and padding, and reach into the template's
 * PART_BorderElement and PART_Header. Pseudo-class styles recolour or thicken that border for
 * hover, focus and error, and dim the text and placeholder when disabled. Most brushes are dynamic
 * resources and follow later resource changes, while the default border brush is read once when
 * the theme is created.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Core;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.Converters;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Styling;
using Avalonia.Svg.Skia;
using System.Linq;

namespace Belrirel.AvaloniaTheme
{
    public partial class DesignTheme : Styles
    {
        /// <summary>
        /// Returns a new, unregistered ControlTheme on each call; the order of theme.Add calls
        /// matters because a later style overrides an earlier one that sets the same property.
        /// </summary>
        private ControlTheme CreateTextFieldTheme()
        {
            var theme = new ControlTheme(typeof(TextField));

            // Resolved once with no theme variant, so its value is fixed and later changes to
            // BrushTextFieldBorder do not reach it; if the key is missing, the border brush setter
            // receives null.
            this.TryGetResource("BrushTextFieldBorder", null, out var textFieldBorder);

            theme.Add(new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale800")));
            theme.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale050")));
            theme.Add(new Setter(TemplatedControl.BorderBrushProperty, textFieldBorder));
            theme.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(2)));
            theme.Add(new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(12)));
            theme.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(16, 10, 16, 10)));
            theme.Add(new Setter(TemplatedControl.FontFamilyProperty, GlobalFonts.Montserrat));
            theme.Add(new Setter(TemplatedControl.FontSizeProperty, 14d));
            theme.Add(new Setter(TemplatedControl.FontWeightProperty, FontWeight.Medium));
            // Letter spacing tracks font size at 1%: 14 × 0.01 = 0.14; the m class uses 18 ×
            // -0.022 = -0.396.
            theme.Add(new Setter(TextBox.LetterSpacingProperty, 0.14));
            theme.Add(new Setter(TextBox.CaretBrushProperty, new DynamicResourceExtension("BrushGreyscale050")));
            theme.Add(new Setter(TextBox.SelectionBrushProperty, new DynamicResourceExtension("BrushPurple500")));
            theme.Add(new Setter(TextBox.SelectionForegroundBrushProperty, new DynamicResourceExtension("BrushGreyscale050")));
            theme.Add(new Setter(TextBox.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch));
            theme.Add(new Setter(TextBox.VerticalContentAlignmentProperty, VerticalAlignment.Center));
            theme.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch));
            theme.Add(new Setter(Layoutable.MinWidthProperty, 280d));
            // Clearing the focus adorner leaves the focus-visible border style below as the only
            // keyboard-focus cue.
            theme.Add(new Setter(Control.FocusAdornerProperty, null));
            theme.Add(new Setter(ScrollViewer.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Hidden));
            theme.Add(new Setter(ScrollViewer.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Hidden));
            // The lambda ignores the control and passes only the name scope, so template parts are
            // found by name rather than through the instance.
            theme.Add(new Setter(TemplatedControl.TemplateProperty,
                new FuncControlTemplate<TextField>((control, scope) => Build.TextFieldTemplate(scope))));

            // Nesting() makes each selector match the TextField itself, here when it carries class
            // xs; MinWidth 0 removes the 280 floor set above.
            var extraSmall = new Style(x => x.Nesting().Class("xs"));
            extraSmall.Add(new Setter(TemplatedControl.FontSizeProperty, 12d));
            extraSmall.Add(new Setter(TextBox.LetterSpacingProperty, 0d));
            extraSmall.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(10, 2, 10, 2)));
            extraSmall.Add(new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(8)));
            extraSmall.Add(new Setter(Layoutable.MinWidthProperty, 0d));
            // Template() descends into the control's templated children; this only takes effect if
            // the template contains a Border named PART_BorderElement.
            var extraSmallBorder = new Style(x => x.Nesting().Template().OfType<Border>().Name("PART_BorderElement"));
            extraSmallBorder.Add(new Setter(Layoutable.MinHeightProperty, 28d));
            extraSmall.Add(extraSmallBorder);
            theme.Add(extraSmall);

            // Its font, spacing and padding equal the base values; s and m differ from xs in also
            // styling PART_Header.
            var small = new Style(x => x.Nesting().Class("s"));
            small.Add(new Setter(TemplatedControl.FontSizeProperty, 14d));
            small.Add(new Setter(TextBox.LetterSpacingProperty, 0.14));
            small.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(16, 10, 16, 10)));
            var smallBorder = new Style(x => x.Nesting().Template().OfType<Border>().Name("PART_BorderElement"));
            smallBorder.Add(new Setter(Layoutable.MinHeightProperty, 40d));
            small.Add(smallBorder);
            var smallHeader = new Style(x => x.Nesting().Template().OfType<TextBlock>().Name("PART_Header"));
            smallHeader.Add(new Setter(TextBlock.FontSizeProperty, 14d));
            smallHeader.Add(new Setter(TextBlock.LetterSpacingProperty, 0.14));
            // Line height is 1.3 × font size: 14 × 1.3 = 18.2, and 16 × 1.3 = 20.8 for m.
            smallHeader.Add(new Setter(TextBlock.LineHeightProperty, 18.2));
            small.Add(smallHeader);
            theme.Add(small);

            var medium = new Style(x => x.Nesting().Class("m"));
            medium.Add(new Setter(TemplatedControl.FontSizeProperty, 18d));
            medium.Add(new Setter(TextBox.LetterSpacingProperty, -0.396));
            medium.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(16, 12, 16, 12)));
            var mediumBorder = new Style(x => x.Nesting().Template().OfType<Border>().Name("PART_BorderElement"));
            mediumBorder.Add(new Setter(Layoutable.MinHeightProperty, 48d));
            medium.Add(mediumBorder);
            var mediumHeader = new Style(x => x.Nesting().Template().OfType<TextBlock>().Name("PART_Header"));
            mediumHeader.Add(new Setter(TextBlock.FontSizeProperty, 16d));
            mediumHeader.Add(new Setter(TextBlock.LetterSpacingProperty, 0.16));
            mediumHeader.Add(new Setter(TextBlock.LineHeightProperty, 20.8));
            medium.Add(mediumHeader);
            theme.Add(medium);

            var pointerOver = new Style(x => x.Nesting().Class(":pointerover").Template().OfType<Border>().Name("PART_BorderElement"));
            pointerOver.Add(new Setter(Border.BorderBrushProperty, new DynamicResourceExtension("BrushGreyscale400")));
            theme.Add(pointerOver);

            // Added before focus-visible, so when both pseudo-classes apply, the focus-visible
            // brush wins.
            var focusWithin = new Style(x => x.Nesting().Class(":focus-within").Template().OfType<Border>().Name("PART_BorderElement"));
            focusWithin.Add(new Setter(Border.BorderBrushProperty, new DynamicResourceExtension("BrushPurple500")));
            theme.Add(focusWithin);

            var focusVisible = new Style(x => x.Nesting().Class(":focus-visible").Template().OfType<Border>().Name("PART_BorderElement"));
            focusVisible.Add(new Setter(Border.BorderBrushProperty, new DynamicResourceExtension("BrushGreyscale100")));
            // Thickness grows from 2 to 4, adding 2 on each side.
            focusVisible.Add(new Setter(Border.BorderThicknessProperty, new Thickness(4)));
            // Padding 14,8 is 2 less per side than the base 16,10, offsetting the 2 extra border
            // pixels.
            focusVisible.Add(new Setter(Decorator.PaddingProperty, new Thickness(14, 8, 14, 8)));
            theme.Add(focusVisible);

            // Size-specific focus padding comes after the generic focus-visible style so it
            // overrides it: xs 10,2 minus 2 gives 8,0.
            var extraSmallFocusVisible = new Style(x => x.Nesting().Class("xs").Class(":focus-visible").Template().OfType<Border>().Name("PART_BorderElement"));
            extraSmallFocusVisible.Add(new Setter(Decorator.PaddingProperty, new Thickness(8, 0, 8, 0)));
            theme.Add(extraSmallFocusVisible);

            // Same as the generic focus-visible padding; s restates the base padding of 16,10.
            var smallFocusVisible = new Style(x => x.Nesting().Class("s").Class(":focus-visible").Template().OfType<Border>().Name("PART_BorderElement"));
            smallFocusVisible.Add(new Setter(Decorator.PaddingProperty, new Thickness(14, 8, 14, 8)));
            theme.Add(smallFocusVisible);

            // m padding 16,12 minus 2 per side gives 14,10.
            var mediumFocusVisible = new Style(x => x.Nesting().Class("m").Class(":focus-visible").Template().OfType<Border>().Name("PART_BorderElement"));
            mediumFocusVisible.Add(new Setter(Decorator.PaddingProperty, new Thickness(14, 10, 14, 10)));
            theme.Add(mediumFocusVisible);

            // Disabled dims only the typed text and the placeholder; border, header and help text
            // keep their colours.
            var disabled = new Style(x => x.Nesting().Class(":disabled"));
            // TextPresenter text is coloured through the attached TextElement.Foreground property.
            var disabledText = new Style(x => x.Nesting().Template().OfType<TextPresenter>().Name("PART_TextPresenter"));
            disabledText.Add(new Setter(TextElement.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale600")));
            disabled.Add(disabledText);
            var disabledPlaceholder = new Style(x => x.Nesting().Template().OfType<TextBlock>().Name("PART_Placeholder"));
            disabledPlaceholder.Add(new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale600")));
            disabled.Add(disabledPlaceholder);
            theme.Add(disabled);

            // Added after the hover and focus styles, so an error keeps the error border even
            // while hovered or focused.
            var errorBorder = new Style(x => x.Nesting().Class(":error").Template().OfType<Border>().Name("PART_BorderElement"));
            errorBorder.Add(new Setter(Border.BorderBrushProperty, new DynamicResourceExtension("BrushError500")));
            theme.Add(errorBorder);

            // Recolours PART_HelpText only in the error state, with a lighter error shade than the
            // border.
            var errorHelpText = new Style(x => x.Nesting().Class(":error").Template().OfType<TextBlock>().Name("PART_HelpText"));
            errorHelpText.Add(new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("BrushError400")));
            theme.Add(errorHelpText);

            return theme;
        }
    }
}

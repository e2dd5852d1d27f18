/*
 * Builds the control theme for BadgeStatus: a horizontal row holding a coloured dot and a text
 * label, sized by the "s" and "m" classes and tinted by status classes. Build_232 collects the
 * setters and nested styles and resolves each brush key as a dynamic resource through the supplied
 * service provider. BuildTemplate creates fresh named parts for each templated control, and the
 * nested selectors reach those parts by type and name. DotStyle turns one selector and brush key
 * into one background style.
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
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme : Avalonia.Styling.Styles
{
    private partial class d
    {
        public static object Build_232(IServiceProvider serviceProvider)
        {
            var theme = new ControlTheme { TargetType = typeof(BadgeStatus) };
            // The foreground comes from a dynamic resource, so it follows resource changes; the
            // label picks it up through the TemplateBinding in BuildTemplate.
            theme.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale050").ProvideValue(serviceProvider)));
            // The badge is display-only: with hit testing and focus turned off, pointer and
            // keyboard input pass it by.
            theme.Add(new Setter(InputElement.IsHitTestVisibleProperty, false));
            theme.Add(new Setter(InputElement.FocusableProperty, false));
            theme.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left));
            // The control argument is ignored; each instance gets its own parts from
            // BuildTemplate.
            theme.Add(new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<BadgeStatus>((_, scope) => BuildTemplate(scope))));

            // With no size class, the row has 4 units between the dot and the text.
            var root = new Style(x => x.Nesting().Template().OfType<StackPanel>().Name("PART_Root"));
            root.Add(new Setter(StackPanel.SpacingProperty, 4.0));
            theme.Add(root);

            var text = new Style(x => x.Nesting().Template().OfType<TextBlock>().Name("PART_Text"));
            text.Add(new Setter(TextBlock.FontSizeProperty, 12.0));
            text.Add(new Setter(TextBlock.FontWeightProperty, FontWeight.SemiBold));
            text.Add(new Setter(TextBlock.LetterSpacingProperty, -0.264));
            text.Add(new Setter(TextBlock.LineHeightProperty, 16.0));
            theme.Add(text);

            // The "s" styles repeat the unclassed values, so a badge with "s" gets spacing 4 and
            // 12/16 text, the same as a badge with no size class.
            var smallRoot = new Style(x => x.Nesting().Class("s").Template().OfType<StackPanel>().Name("PART_Root"));
            smallRoot.Add(new Setter(StackPanel.SpacingProperty, 4.0));
            theme.Add(smallRoot);

            var smallText = new Style(x => x.Nesting().Class("s").Template().OfType<TextBlock>().Name("PART_Text"));
            smallText.Add(new Setter(TextBlock.FontSizeProperty, 12.0));
            smallText.Add(new Setter(TextBlock.FontWeightProperty, FontWeight.SemiBold));
            smallText.Add(new Setter(TextBlock.LetterSpacingProperty, -0.264));
            smallText.Add(new Setter(TextBlock.LineHeightProperty, 16.0));
            theme.Add(smallText);

            // The "m" styles are added after the base ones, so they win when the class is set:
            // spacing 8, 14/18 text, medium weight and positive letter spacing.
            var mediumRoot = new Style(x => x.Nesting().Class("m").Template().OfType<StackPanel>().Name("PART_Root"));
            mediumRoot.Add(new Setter(StackPanel.SpacingProperty, 8.0));
            theme.Add(mediumRoot);

            var mediumText = new Style(x => x.Nesting().Class("m").Template().OfType<TextBlock>().Name("PART_Text"));
            mediumText.Add(new Setter(TextBlock.FontSizeProperty, 14.0));
            mediumText.Add(new Setter(TextBlock.FontWeightProperty, FontWeight.Medium));
            mediumText.Add(new Setter(TextBlock.LetterSpacingProperty, 0.14));
            mediumText.Add(new Setter(TextBlock.LineHeightProperty, 18.0));
            theme.Add(mediumText);

            // The unclassed dot uses the same brush as "brand-info", so a badge with no status
            // class looks like brand-info.
            theme.Add(DotStyle(x => x.Nesting().Template().OfType<BadgeDot>().Name("PART_Dot"), "BrushPurple500", serviceProvider));
            theme.Add(DotStyle(x => x.Nesting().Class("brand-info").Template().OfType<BadgeDot>().Name("PART_Dot"), "BrushPurple500", serviceProvider));
            theme.Add(DotStyle(x => x.Nesting().Class("success").Template().OfType<BadgeDot>().Name("PART_Dot"), "BrushGreen600", serviceProvider));
            theme.Add(DotStyle(x => x.Nesting().Class("tertiary").Template().OfType<BadgeDot>().Name("PART_Dot"), "BrushOrange500", serviceProvider));
            theme.Add(DotStyle(x => x.Nesting().Class("neutral").Template().OfType<BadgeDot>().Name("PART_Dot"), "BrushGreyscale200", serviceProvider));
            theme.Add(DotStyle(x => x.Nesting().Class("white").Template().OfType<BadgeDot>().Name("PART_Dot"), "BrushGreyscale050", serviceProvider));
            theme.Add(DotStyle(x => x.Nesting().Class("error").Template().OfType<BadgeDot>().Name("PART_Dot"), "BrushError400", serviceProvider));
            theme.Add(DotStyle(x => x.Nesting().Class("warning").Template().OfType<BadgeDot>().Name("PART_Dot"), "BrushWarning400", serviceProvider));
            theme.Add(DotStyle(x => x.Nesting().Class("info").Template().OfType<BadgeDot>().Name("PART_Dot"), "BrushInfo400", serviceProvider));

            return theme;
        }

        /// <summary>
        /// Builds one style that sets the Background of whatever the selector matches to the
        /// dynamic resource named by brushKey.
        /// </summary>
        private static Style DotStyle(Func<Selector?, Selector> selector, string brushKey, IServiceProvider serviceProvider)
        {
            var style = new Style(selector);
            style.Add(new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension(brushKey).ProvideValue(serviceProvider)));
            return style;
        }

        private static Control BuildTemplate(INameScope scope)
        {
            var root = new StackPanel { Name = "PART_Root" };
            // The registered names must match the Name() parts in the theme selectors exactly, or
            // those styles will not apply.
            scope.Register("PART_Root", root);
            // The values are set at Template priority instead of as local values, so local values
            // set on a part can still override them.
            root.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            root.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal, BindingPriority.Template);

            var dot = new BadgeDot { Name = "PART_Dot" };
            root.Children.Add(dot);
            scope.Register("PART_Dot", dot);

            var text = new TextBlock { Name = "PART_Text" };
            root.Children.Add(text);
            scope.Register("PART_Text", text);
            text.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            text.SetValue(TextBlock.FontFamilyProperty, GlobalFonts.Montserrat, BindingPriority.Template);
            // The text follows the badge's own Foreground and Text through template bindings, so
            // setting either on the badge updates the label.
            text[!TextBlock.ForegroundProperty] = new TemplateBinding(TemplatedControl.ForegroundProperty);
            text[!TextBlock.TextProperty] = new TemplateBinding(BadgeStatus.TextProperty);

            return root;
        }
    }
}

/*
 * Builds, in code, the control theme for BadgeStatus: a display-only, left-aligned badge whose
 * template is a horizontal StackPanel holding a BadgeDot and a TextBlock. Build_128 creates the
 * theme and passes Build_129 to a FuncControlTemplate, so each templated badge gets its own parts
 * tree. Child styles reach those parts by name through TemplatePart. They set spacing and
 * typography for no class, "s" and "m", and pick the dot's background brush from a style class
 * through DotStyle.
 */
using System;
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

public partial class DesignTheme : Styles
{
    private partial class XamlClosure_4
    {
        public static object Build_128(IServiceProvider provider)
        {
            var theme = new ControlTheme
            {
                TargetType = typeof(BadgeStatus)
            };

            // A dynamic resource, so the brush follows later changes to the resource; the
            // template's TextBlock takes this foreground through a TemplateBinding.
            theme.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale050")));
            // With hit testing and focus both off, the badge takes no pointer or keyboard input.
            theme.Setters.Add(new Setter(InputElement.IsHitTestVisibleProperty, false));
            theme.Setters.Add(new Setter(InputElement.FocusableProperty, false));
            theme.Setters.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left));
            // The lambda ignores the badge argument and builds a new tree each time the template
            // is applied.
            theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty,
                new FuncControlTemplate<BadgeStatus>((badge, scope) => Build_129(scope))));

            // The unclassed styles match every badge. A class style added later in this list
            // overrides them where both match, so the order of these Add calls matters.
            var rootStyle = new Style { Selector = TemplatePart(null, typeof(StackPanel), "PART_Root") };
            rootStyle.Setters.Add(new Setter(StackPanel.SpacingProperty, 4d));
            theme.Children.Add(rootStyle);

            var textStyle = new Style { Selector = TemplatePart(null, typeof(TextBlock), "PART_Text") };
            textStyle.Setters.Add(new Setter(TextBlock.FontSizeProperty, 12d));
            textStyle.Setters.Add(new Setter(TextBlock.FontWeightProperty, FontWeight.SemiBold));
            // -0.264 is -0.022 × 12, and the medium value 0.14 below is 0.01 × 14.
            textStyle.Setters.Add(new Setter(TextBlock.LetterSpacingProperty, -0.264));
            textStyle.Setters.Add(new Setter(TextBlock.LineHeightProperty, 16d));
            theme.Children.Add(textStyle);

            // The "s" styles repeat the unclassed values exactly, so "s" looks the same as no size
            // class.
            var smallRootStyle = new Style { Selector = TemplatePart("s", typeof(StackPanel), "PART_Root") };
            smallRootStyle.Setters.Add(new Setter(StackPanel.SpacingProperty, 4d));
            theme.Children.Add(smallRootStyle);

            var smallTextStyle = new Style { Selector = TemplatePart("s", typeof(TextBlock), "PART_Text") };
            smallTextStyle.Setters.Add(new Setter(TextBlock.FontSizeProperty, 12d));
            smallTextStyle.Setters.Add(new Setter(TextBlock.FontWeightProperty, FontWeight.SemiBold));
            smallTextStyle.Setters.Add(new Setter(TextBlock.LetterSpacingProperty, -0.264));
            smallTextStyle.Setters.Add(new Setter(TextBlock.LineHeightProperty, 16d));
            theme.Children.Add(smallTextStyle);

            var mediumRootStyle = new Style { Selector = TemplatePart("m", typeof(StackPanel), "PART_Root") };
            mediumRootStyle.Setters.Add(new Setter(StackPanel.SpacingProperty, 8d));
            theme.Children.Add(mediumRootStyle);

            var mediumTextStyle = new Style { Selector = TemplatePart("m", typeof(TextBlock), "PART_Text") };
            mediumTextStyle.Setters.Add(new Setter(TextBlock.FontSizeProperty, 14d));
            mediumTextStyle.Setters.Add(new Setter(TextBlock.FontWeightProperty, FontWeight.Medium));
            mediumTextStyle.Setters.Add(new Setter(TextBlock.LetterSpacingProperty, 0.14));
            mediumTextStyle.Setters.Add(new Setter(TextBlock.LineHeightProperty, 18d));
            theme.Children.Add(mediumTextStyle);

            // A badge with no colour class gets purple, the same as "brand-info". If a badge
            // carries two colour classes, such as "success" and "error", the one added later here
            // wins, so error red.
            theme.Children.Add(DotStyle(null, "BrushPurple500"));
            theme.Children.Add(DotStyle("brand-info", "BrushPurple500"));
            theme.Children.Add(DotStyle("success", "BrushGreen600"));
            theme.Children.Add(DotStyle("tertiary", "BrushOrange500"));
            theme.Children.Add(DotStyle("neutral", "BrushGreyscale200"));
            theme.Children.Add(DotStyle("white", "BrushGreyscale050"));
            theme.Children.Add(DotStyle("error", "BrushError400"));
            theme.Children.Add(DotStyle("warning", "BrushWarning400"));
            theme.Children.Add(DotStyle("info", "BrushInfo400"));

            return theme;
        }

        public static Control Build_129(INameScope scope)
        {
            var root = new StackPanel { Name = "PART_Root" };
            // Registering in the template's name scope lets "#PART_Root" selectors and name
            // lookups find the panel.
            root.RegisterInNameScope(scope);
            // Template priority lets theme styles and local values override these defaults.
            root.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            root.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal, BindingPriority.Template);

            var dot = new BadgeDot { Name = "PART_Dot" };
            root.Children.Add(dot);
            dot.RegisterInNameScope(scope);

            var text = new TextBlock { Name = "PART_Text" };
            root.Children.Add(text);
            text.RegisterInNameScope(scope);
            text.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            text.SetValue(TextBlock.FontFamilyProperty, GlobalFonts.Montserrat, BindingPriority.Template);
            text[!TextBlock.ForegroundProperty] = new TemplateBinding(TemplatedControl.ForegroundProperty);
            // Text shown is the badge's Text property, updated whenever it changes.
            text[!TextBlock.TextProperty] = new TemplateBinding(BadgeStatus.TextProperty);

            return root;
        }

        /// <summary>
        /// Produces selectors of the form ^.cls /template/ Type#Name, where ^ is the themed badge.
        /// For example, ("m", TextBlock, "PART_Text") gives ^.m /template/ TextBlock#PART_Text. A
        /// null class leaves out the class step and matches any badge.
        /// </summary>
        private static Selector TemplatePart(string? styleClass, Type type, string name)
        {
            var owner = Selectors.Nesting(null);
            if (styleClass != null)
                owner = Selectors.Class(owner, styleClass);
            return Selectors.Name(Selectors.OfType(Selectors.Template(owner), type), name);
        }

        /// <summary>
        /// Sets the PART_Dot background to the named brush resource, looked up dynamically, for
        /// badges with the given class, or for all badges when the class is null.
        /// </summary>
        private static Style DotStyle(string? styleClass, string brushKey)
        {
            var style = new Style { Selector = TemplatePart(styleClass, typeof(BadgeDot), "PART_Dot") };
            style.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension(brushKey)));
            return style;
        }
    }
}

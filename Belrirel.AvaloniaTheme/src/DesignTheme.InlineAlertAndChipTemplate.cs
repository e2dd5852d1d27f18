/*
 * Builds two parts of the theme in code: the control template for a Chip and the full ControlTheme
 * for InlineAlert. The chip template is a bordered horizontal row made of an optional left
 * presenter, a text block and an optional right presenter, each tied back to the chip's own
 * properties through TemplateBinding. The inline alert theme sets default values, attaches a
 * template produced by Build_22, and then adds nested styles. These styles pick parts named
 * PART_Icon and PART_Text by size class, and they switch the foreground by tone class. Each chip
 * part is registered in the template's name scope under the same string as its Name, so name-based
 * lookups and styles can find it.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Styling;
namespace Belrirel.AvaloniaTheme
{
    public partial class DesignTheme : Styles
    {
        private partial class Builders
        {
            /// <summary>
            /// Returns the Border as the template root. All visual values reach the parts through
            /// TemplateBinding to the control the template is applied to.
            /// </summary>
            public static Control BuildChipTemplate(TemplatedControl parent, INameScope scope)
            {
                var border = new Border
                {
                    Name = "PART_Border"
                };
                scope.Register("PART_Border", border);
                // The `!` indexer turns each property into a binding target. Padding, background,
                // border brush, thickness and corner radius set on the Chip therefore style this
                // outer box directly.
                border[!Decorator.PaddingProperty] = new TemplateBinding(TemplatedControl.PaddingProperty);
                border[!Border.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty);
                border[!Border.BorderBrushProperty] = new TemplateBinding(TemplatedControl.BorderBrushProperty);
                border[!Border.BorderThicknessProperty] = new TemplateBinding(TemplatedControl.BorderThicknessProperty);
                border[!Border.CornerRadiusProperty] = new TemplateBinding(TemplatedControl.CornerRadiusProperty);

                // Spacing of 4.0 is placed only between visible children. For example, with no
                // left content but with text and right content, the row gets a single 4-unit gap.
                var layout = new StackPanel
                {
                    Name = "PART_Layout",
                    VerticalAlignment = VerticalAlignment.Center,
                    Orientation = Orientation.Horizontal,
                    Spacing = 4.0
                };
                border.Child = layout;
                scope.Register("PART_Layout", layout);

                var innerLeft = new ContentPresenter
                {
                    Name = "PART_InnerLeftContent",
                    VerticalAlignment = VerticalAlignment.Center
                };
                layout.Children.Add(innerLeft);
                scope.Register("PART_InnerLeftContent", innerLeft);
                // The presenter shows whatever InnerLeftContent holds.
                innerLeft[!ContentPresenter.ContentProperty] = new TemplateBinding(Chip.InnerLeftContentProperty);
                // IsNotNull maps null to hidden and any other value to shown. When the chip has no
                // left content, this presenter takes no room in the row.
                innerLeft[!Visual.IsVisibleProperty] = new TemplateBinding(Chip.InnerLeftContentProperty)
                {
                    Converter = ObjectConverters.IsNotNull
                };

                // The font family is fixed here rather than bound, so a FontFamily set on the Chip
                // does not reach this text.
                var text = new TextBlock
                {
                    Name = "PART_Text",
                    VerticalAlignment = VerticalAlignment.Center,
                    FontFamily = GlobalFonts.Montserrat
                };
                layout.Children.Add(text);
                scope.Register("PART_Text", text);
                // Foreground is bound only on the text. Presenter content sets its own colours.
                text[!TextBlock.ForegroundProperty] = new TemplateBinding(TemplatedControl.ForegroundProperty);
                // Both Inlines and Text are bound, so the chip can supply either rich inlines or a
                // plain string.
                text[!TextBlock.InlinesProperty] = new TemplateBinding(Chip.InlinesProperty);
                text[!TextBlock.TextProperty] = new TemplateBinding(Chip.TextProperty);

                var innerRight = new ContentPresenter
                {
                    Name = "PART_InnerRightContent",
                    VerticalAlignment = VerticalAlignment.Center
                };
                layout.Children.Add(innerRight);
                scope.Register("PART_InnerRightContent", innerRight);
                // This works the same way as the left presenter: it is hidden while
                // InnerRightContent is null.
                innerRight[!ContentPresenter.ContentProperty] = new TemplateBinding(Chip.InnerRightContentProperty);
                innerRight[!Visual.IsVisibleProperty] = new TemplateBinding(Chip.InnerRightContentProperty)
                {
                    Converter = ObjectConverters.IsNotNull
                };

                return border;
            }

            public static ControlTheme BuildInlineAlertTheme()
            {
                // The base setters below apply to every InlineAlert, whatever classes it carries.
                var theme = new ControlTheme(typeof(InlineAlert));
                // The default foreground is the same brush the "primary" class sets, so an alert
                // with no tone class looks primary.
                theme.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("BrushPurple400")));
                // With hit testing and focus turned off, pointer input passes through to what lies
                // beneath, and the alert is never a keyboard focus target.
                theme.Setters.Add(new Setter(InputElement.IsHitTestVisibleProperty, false));
                theme.Setters.Add(new Setter(InputElement.FocusableProperty, false));
                // Left alignment lets the alert size to its content instead of stretching across
                // its container.
                theme.Setters.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left));
                // FuncControlTemplate calls Build_22 each time the template is applied, so every
                // alert instance gets its own visual tree.
                theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty,
                    new FuncControlTemplate((parent, scope) => Build_22(parent, scope))));

                // Nesting().Template() reaches into the alert's template and matches only a
                // SingleToneSvg named PART_Icon.
                var iconStyle = new Style(x => x.Nesting().Template().OfType<SingleToneSvg>().Name("PART_Icon"));
                iconStyle.Setters.Add(new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top));
                theme.Children.Add(iconStyle);

                // These default text metrics (12, SemiBold, -0.264 letter spacing, 16 line height)
                // are identical to the "s" values below. An alert with no size class therefore
                // renders as small.
                var textStyle = new Style(x => x.Nesting().Template().OfType<TextBlock>().Name("PART_Text"));
                textStyle.Setters.Add(new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top));
                textStyle.Setters.Add(new Setter(TextBlock.FontSizeProperty, 12.0));
                textStyle.Setters.Add(new Setter(TextBlock.FontWeightProperty, FontWeight.SemiBold));
                textStyle.Setters.Add(new Setter(TextBlock.LetterSpacingProperty, -0.264));
                textStyle.Setters.Add(new Setter(TextBlock.LineHeightProperty, 16.0));
                theme.Children.Add(textStyle);

                // The "s" styles repeat the base values, so adding the class changes nothing
                // visually.
                var smallIconStyle = new Style(x => x.Nesting().Class("s").Template().OfType<SingleToneSvg>().Name("PART_Icon"));
                smallIconStyle.Setters.Add(new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top));
                theme.Children.Add(smallIconStyle);

                var smallTextStyle = new Style(x => x.Nesting().Class("s").Template().OfType<TextBlock>().Name("PART_Text"));
                smallTextStyle.Setters.Add(new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top));
                smallTextStyle.Setters.Add(new Setter(TextBlock.FontSizeProperty, 12.0));
                smallTextStyle.Setters.Add(new Setter(TextBlock.FontWeightProperty, FontWeight.SemiBold));
                smallTextStyle.Setters.Add(new Setter(TextBlock.LetterSpacingProperty, -0.264));
                smallTextStyle.Setters.Add(new Setter(TextBlock.LineHeightProperty, 16.0));
                theme.Children.Add(smallTextStyle);

                // The "m" styles are added after the "s" styles. If an alert carries both classes,
                // these later setters take effect.
                var mediumIconStyle = new Style(x => x.Nesting().Class("m").Template().OfType<SingleToneSvg>().Name("PART_Icon"));
                mediumIconStyle.Setters.Add(new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
                theme.Children.Add(mediumIconStyle);

                // Medium size centres the text and uses 14 / Medium / 0.14 / 18 instead of the
                // small metrics.
                var mediumTextStyle = new Style(x => x.Nesting().Class("m").Template().OfType<TextBlock>().Name("PART_Text"));
                mediumTextStyle.Setters.Add(new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
                mediumTextStyle.Setters.Add(new Setter(TextBlock.FontSizeProperty, 14.0));
                mediumTextStyle.Setters.Add(new Setter(TextBlock.FontWeightProperty, FontWeight.Medium));
                mediumTextStyle.Setters.Add(new Setter(TextBlock.LetterSpacingProperty, 0.14));
                mediumTextStyle.Setters.Add(new Setter(TextBlock.LineHeightProperty, 18.0));
                theme.Children.Add(mediumTextStyle);

                // Tone classes change only Foreground. DynamicResourceExtension looks each brush
                // up by key at runtime, so the colour follows later changes to that resource.
                var primaryStyle = new Style(x => x.Nesting().Class("primary"));
                primaryStyle.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("BrushPurple400")));
                theme.Children.Add(primaryStyle);

                // Neutral uses a greyscale brush in place of the purple default.
                var neutralStyle = new Style(x => x.Nesting().Class("neutral"));
                neutralStyle.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale100")));
                theme.Children.Add(neutralStyle);

                var dangerStyle = new Style(x => x.Nesting().Class("danger"));
                dangerStyle.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("BrushError400")));
                theme.Children.Add(dangerStyle);

                var infoStyle = new Style(x => x.Nesting().Class("info"));
                infoStyle.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("BrushInfo300")));
                theme.Children.Add(infoStyle);

                var successStyle = new Style(x => x.Nesting().Class("success"));
                successStyle.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("BrushSuccess400")));
                theme.Children.Add(successStyle);

                // Warning is the last tone style added. If several tone classes are set together,
                // its brush is the one applied.
                var warningStyle = new Style(x => x.Nesting().Class("warning"));
                warningStyle.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("BrushWarning500")));
                theme.Children.Add(warningStyle);

                // The caller receives the finished theme, including all nested styles.
                return theme;
            }
        }
    }
}

/*
 * Builds the ControlTheme for ToggleButton. Base setters fix font, brushes, border, padding,
 * alignment and cursor, and the template is built lazily from Build_213. Nested styles keyed on
 * pseudo-classes then restyle the template part PART_ContentPresenter for hover, focus, press,
 * checked and disabled states. Dynamic resource keys are looked up at runtime and follow later
 * resource changes, while static ones are resolved once while the theme is built. The context is
 * pushed as parent before any markup extension is resolved and popped only after the last style is
 * added.
 */
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Avalonia;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;

namespace Belrirel.AvaloniaTheme
{
    public partial class DesignTheme : Styles
    {
        private partial class ThemeBuilders
        {
            public static unsafe object? Build_212(IServiceProvider _)
            {
                // Markup extensions resolve their resource keys through this context, so it must
                // exist before any ProvideValue call below.
                var context = CreateContext(_);
                var result = new ControlTheme();
                // Keeps the theme on the context's parent stack while its values are provided; it
                // must stay balanced with the PopParent at the end.
                context.PushParent(result);
                result.TargetType = typeof(ToggleButton);
                result.Add(new Setter { Property = TemplatedControl.FontFamilyProperty, Value = GlobalFonts.Montserrat });
                result.Add(new Setter { Property = TemplatedControl.FontSizeProperty, Value = 12.0 });
                result.Add(new Setter { Property = TemplatedControl.FontWeightProperty, Value = FontWeight.SemiBold });
                result.Add(new Setter { Property = TemplatedControl.BackgroundProperty, Value = new DynamicResourceExtension("BrushToggleButtonBackground").ProvideValue(context) });
                result.Add(new Setter { Property = TemplatedControl.ForegroundProperty, Value = new DynamicResourceExtension("BrushGreyscale200").ProvideValue(context) });
                result.Add(new Setter { Property = TemplatedControl.BorderBrushProperty, Value = new DynamicResourceExtension("BrushGreyscale600").ProvideValue(context) });
                result.Add(new Setter { Property = TemplatedControl.BorderThicknessProperty, Value = new Thickness(1.0, 1.0, 1.0, 1.0) });
                result.Add(new Setter { Property = TemplatedControl.CornerRadiusProperty, Value = new CornerRadius(8.0, 8.0, 8.0, 8.0) });
                // Static lookup: the padding value is taken once, here, and does not follow later
                // changes to the ToggleButtonPadding resource.
                result.Add(new Setter { Property = TemplatedControl.PaddingProperty, Value = new StaticResourceExtension("ToggleButtonPadding").ProvideValue(context) });
                result.Add(new Setter { Property = Layoutable.HorizontalAlignmentProperty, Value = HorizontalAlignment.Left });
                result.Add(new Setter { Property = Layoutable.VerticalAlignmentProperty, Value = VerticalAlignment.Center });
                result.Add(new Setter { Property = ContentControl.HorizontalContentAlignmentProperty, Value = HorizontalAlignment.Center });
                result.Add(new Setter { Property = ContentControl.VerticalContentAlignmentProperty, Value = VerticalAlignment.Center });
                // Zero lets the button shrink to its content plus padding instead of keeping a
                // larger minimum height.
                result.Add(new Setter { Property = Layoutable.MinHeightProperty, Value = 0.0 });
                // Removes the default focus adorner; keyboard focus is instead shown by the
                // :focus-visible style's purple 2-pixel border.
                result.Add(new Setter { Property = Control.FocusAdornerProperty, Value = null });
                result.Add(new Setter { Property = InputElement.CursorProperty, Value = new Cursor(StandardCursorType.Hand) });
                // Template content is not built now: the deferred factory calls Build_213 through
                // a function pointer each time a ToggleButton applies the template, passing along
                // this context.
                result.Add(new Setter { Property = TemplatedControl.TemplateProperty, Value = new ControlTemplate
                {
                            Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((nint)(delegate*<IServiceProvider, object?>)&d.Build_213, context)
                        } });
                // Reaches every TextBlock inside the presenter. 14.4 equals 1.2 times the 12.0
                // font size and -0.264 equals -0.022 times it; they are fixed numbers, so they do
                // not scale if FontSize changes.
                result.Add(new Style(x => x.Nesting().Template().OfType(typeof(ContentPresenter)).Name("PART_ContentPresenter").Descendant().OfType(typeof(TextBlock)))
            {
                Setters =
                    {
                        new Setter { Property = TextBlock.LineHeightProperty, Value = 14.4 },
                        new Setter { Property = TextBlock.LetterSpacingProperty, Value = -0.264 }
                    }
            });
                // Hover changes only the presenter's border brush and the inherited text
                // foreground; the background set above stays as it is.
                result.Add(new Style(x => x.Nesting().Class(":pointerover").Template().OfType(typeof(ContentPresenter)).Name("PART_ContentPresenter"))
            {
                Setters =
                    {
                        new Setter { Property = ContentPresenter.BorderBrushProperty, Value = new DynamicResourceExtension("BrushGreyscale500").ProvideValue(context) },
                        new Setter { Property = TextElement.ForegroundProperty, Value = new DynamicResourceExtension("BrushGreyscale050").ProvideValue(context) }
                    }
            });
                // While the border grows from 1 to 2 pixels, padding switches to
                // ToggleButtonFocusPadding. Both values are restored by the disabled style further
                // down.
                result.Add(new Style(x => x.Nesting().Class(":focus-visible").Template().OfType(typeof(ContentPresenter)).Name("PART_ContentPresenter"))
            {
                Setters =
                    {
                        new Setter { Property = ContentPresenter.BorderBrushProperty, Value = new DynamicResourceExtension("BrushPurple500").ProvideValue(context) },
                        new Setter { Property = ContentPresenter.BorderThicknessProperty, Value = new Thickness(2.0, 2.0, 2.0, 2.0) },
                        new Setter { Property = ContentPresenter.PaddingProperty, Value = new StaticResourceExtension("ToggleButtonFocusPadding").ProvideValue(context) }
                    }
            });
                // Added after :pointerover, so while both classes hold during a press, these
                // brushes win over the hover ones.
                result.Add(new Style(x => x.Nesting().Class(":pressed").Template().OfType(typeof(ContentPresenter)).Name("PART_ContentPresenter"))
            {
                Setters =
                    {
                        new Setter { Property = ContentPresenter.BorderBrushProperty, Value = new DynamicResourceExtension("BrushGreyscale400").ProvideValue(context) },
                        new Setter { Property = TextElement.ForegroundProperty, Value = new DynamicResourceExtension("BrushGreyscale050").ProvideValue(context) }
                    }
            });
                // Checked styles come after the unchecked state styles so that their purple
                // brushes take over whenever :checked is set alongside them.
                result.Add(new Style(x => x.Nesting().Class(":checked").Template().OfType(typeof(ContentPresenter)).Name("PART_ContentPresenter"))
            {
                Setters =
                    {
                        new Setter { Property = ContentPresenter.BorderBrushProperty, Value = new DynamicResourceExtension("BrushPurple500").ProvideValue(context) },
                        new Setter { Property = TextElement.ForegroundProperty, Value = new DynamicResourceExtension("BrushPurple300").ProvideValue(context) }
                    }
            });
                // A checked button under the pointer matches both the :checked and the
                // :pointerover styles. This combined style is added later, so its Purple400 border
                // and Purple200 text are what show.
                result.Add(new Style(x => x.Nesting().Class(":checked").Class(":pointerover").Template().OfType(typeof(ContentPresenter)).Name("PART_ContentPresenter"))
            {
                Setters =
                    {
                        new Setter { Property = ContentPresenter.BorderBrushProperty, Value = new DynamicResourceExtension("BrushPurple400").ProvideValue(context) },
                        new Setter { Property = TextElement.ForegroundProperty, Value = new DynamicResourceExtension("BrushPurple200").ProvideValue(context) }
                    }
            });
                // Repeats the focus border, thickness and padding, but keeps the checked Purple300
                // foreground instead of taking no text color from the plain focus style.
                result.Add(new Style(x => x.Nesting().Class(":checked").Class(":focus-visible").Template().OfType(typeof(ContentPresenter)).Name("PART_ContentPresenter"))
            {
                Setters =
                    {
                        new Setter { Property = ContentPresenter.BorderBrushProperty, Value = new DynamicResourceExtension("BrushPurple500").ProvideValue(context) },
                        new Setter { Property = ContentPresenter.BorderThicknessProperty, Value = new Thickness(2.0, 2.0, 2.0, 2.0) },
                        new Setter { Property = ContentPresenter.PaddingProperty, Value = new StaticResourceExtension("ToggleButtonFocusPadding").ProvideValue(context) },
                        new Setter { Property = TextElement.ForegroundProperty, Value = new DynamicResourceExtension("BrushPurple300").ProvideValue(context) }
                    }
            });
                // The last checked variant: pressing a checked button darkens the border to
                // Purple600 and the text to Purple400.
                result.Add(new Style(x => x.Nesting().Class(":checked").Class(":pressed").Template().OfType(typeof(ContentPresenter)).Name("PART_ContentPresenter"))
            {
                Setters =
                    {
                        new Setter { Property = ContentPresenter.BorderBrushProperty, Value = new DynamicResourceExtension("BrushPurple600").ProvideValue(context) },
                        new Setter { Property = TextElement.ForegroundProperty, Value = new DynamicResourceExtension("BrushPurple400").ProvideValue(context) }
                    }
            });
                // Built as a separate object because it carries both its own setters and a nested
                // child style, and it is added last so it overrides every state style above.
                var disabledStyle = new Style(x => x.Nesting().Class(":disabled"));
                // Opacity applies to the whole control and so multiplies with the greyed presenter
                // colors below.
                disabledStyle.Add(new Setter { Property = Visual.OpacityProperty, Value = 0.6 });
                // Resets the Hand cursor from the base setters, since a disabled button takes no
                // clicks.
                disabledStyle.Add(new Setter { Property = InputElement.CursorProperty, Value = new Cursor(StandardCursorType.Arrow) });
                // Its Nesting() resolves against the :disabled parent, so this style matches only
                // the presenter of a disabled ToggleButton.
                var disabledPresenterStyle = new Style(x => x.Nesting().Template().OfType(typeof(ContentPresenter)).Name("PART_ContentPresenter"));
                disabledPresenterStyle.Add(new Setter { Property = ContentPresenter.BackgroundProperty, Value = new DynamicResourceExtension("BrushGreyscale800").ProvideValue(context) });
                disabledPresenterStyle.Add(new Setter { Property = ContentPresenter.BorderBrushProperty, Value = new DynamicResourceExtension("BrushToggleButtonBackground").ProvideValue(context) });
                // Thickness and padding are set back to the base values because a disabled button
                // can still carry :checked or :focus-visible, whose styles would otherwise keep
                // the 2-pixel border.
                disabledPresenterStyle.Add(new Setter { Property = ContentPresenter.BorderThicknessProperty, Value = new Thickness(1.0, 1.0, 1.0, 1.0) });
                disabledPresenterStyle.Add(new Setter { Property = ContentPresenter.PaddingProperty, Value = new StaticResourceExtension("ToggleButtonPadding").ProvideValue(context) });
                disabledPresenterStyle.Add(new Setter { Property = TextElement.ForegroundProperty, Value = new DynamicResourceExtension("BrushGreyscale500").ProvideValue(context) });
                disabledStyle.Add(disabledPresenterStyle);
                // Added last among the styles, so a disabled button keeps these values even while
                // other pseudo-classes still match.
                result.Add(disabledStyle);
                context.PopParent();
                // Returns the finished theme; the IServiceProvider argument is used only to create
                // the context above.
                return result;
            }
        }
    }
}

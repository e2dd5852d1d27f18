/*
 * Builds the Avalonia ControlTheme for the Link control in code. It first adds base setters and a
 * template built by BuildLinkTemplate, then nested styles for the size classes, icon and underline
 * visibility, and foreground colors per state and per color variant. Brushes are resolved through
 * DynamicResourceExtension against one context made from the service provider, so they follow
 * resource changes at runtime. Styles are appended in order, so the variant foregrounds come after
 * the generic state foregrounds.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Controls.Templates;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme
{
    public partial class DesignTheme : Styles
    {
        private partial class d
        {
            public static object Build_23(IServiceProvider services)
            {
                // The template lambda captures this context, so it must be created before any
                // setter or template that resolves resources.
                var context = CreateContext(services);

                // Each call makes a new dynamic resource reference by key, rather than looking the
                // brush up once.
                object Resource(string key) => new DynamicResourceExtension(key).ProvideValue(context);

                // Wraps a single Foreground setter in a nested style, so each state or variant
                // color is one line below.
                Style ForegroundOn(Func<Selector?, Selector> selector, string key) =>
                    On(selector, new Setter(TemplatedControl.ForegroundProperty, Resource(key)));

                var theme = new ControlTheme { TargetType = typeof(Link) };

                theme.Add(new Setter(TemplatedControl.FontFamilyProperty, GlobalFonts.Montserrat));
                // The alpha byte is zero, so this brush is fully transparent.
                theme.Add(new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFFu)));
                theme.Add(new Setter(TemplatedControl.ForegroundProperty, Resource("BrushPurple400")));
                theme.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left));
                theme.Add(new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
                theme.Add(new Setter(ContentControl.HorizontalContentAlignmentProperty, HorizontalAlignment.Left));
                theme.Add(new Setter(ContentControl.VerticalContentAlignmentProperty, VerticalAlignment.Center));
                // Clears any inherited minimum height, so the link's height comes from its text
                // and icons.
                theme.Add(new Setter(Layoutable.MinHeightProperty, 0.0));
                // Removes the default focus adorner; keyboard focus is shown instead by
                // PART_FocusRing, made visible further down.
                theme.Add(new Setter(Control.FocusAdornerProperty, null));
                theme.Add(new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Hand)));
                // The template is built per Link instance from the shared context and the
                // template's name scope.
                theme.Add(new Setter(TemplatedControl.TemplateProperty,
                    new FuncControlTemplate<Link>((_, scope) => BuildLinkTemplate(context, scope))));

                // A link with no size class gets the same text metrics as the "m" class.
                theme.Add(TextPart(x => x.Nesting(), 16.0, 20.8, -0.352));

                // Each size class sets text metrics and square icon sizes; for example "m" uses 16
                // px text, a 20.8 line height (1.3 × 16) and -0.352 letter spacing.
                theme.Add(TextPart(x => x.Nesting().Class("m"), 16.0, 20.8, -0.352));
                theme.Add(IconPart(x => x.Nesting().Class("m"), "PART_LeftIcon", 16.0));
                theme.Add(IconPart(x => x.Nesting().Class("m"), "PART_RightIcon", 16.0));

                // The "s" class uses 14 px text with an 18.2 line height (1.3 × 14).
                theme.Add(TextPart(x => x.Nesting().Class("s"), 14.0, 18.2, 0.14));
                theme.Add(IconPart(x => x.Nesting().Class("s"), "PART_LeftIcon", 14.0));
                theme.Add(IconPart(x => x.Nesting().Class("s"), "PART_RightIcon", 14.0));

                theme.Add(TextPart(x => x.Nesting().Class("xs"), 12.0, 14.4, 0.0));
                theme.Add(IconPart(x => x.Nesting().Class("xs"), "PART_LeftIcon", 12.0));
                theme.Add(IconPart(x => x.Nesting().Class("xs"), "PART_RightIcon", 12.0));

                // These styles only set IsVisible to true, and only while the matching icon
                // pseudo-class is present.
                theme.Add(On(x => x.Nesting().Class(":has-left-icon").Template().OfType<SingleToneSvg>().Name("PART_LeftIcon"),
                    new Setter(Visual.IsVisibleProperty, true)));
                theme.Add(On(x => x.Nesting().Class(":has-right-icon").Template().OfType<SingleToneSvg>().Name("PART_RightIcon"),
                    new Setter(Visual.IsVisibleProperty, true)));

                // Adds one style per state, so the underline border is hidden when any one of
                // these classes applies.
                foreach (var state in new[] { ":no-underline", ":pointerover", ":pressed", ":disabled", ":focus-visible" })
                {
                    theme.Add(On(x => x.Nesting().Class(state).Template().OfType<Border>().Name("PART_Underline"),
                        new Setter(Visual.IsVisibleProperty, false)));
                }

                // Focus is made visible only for keyboard-style focus, matching the removed
                // default adorner.
                theme.Add(On(x => x.Nesting().Class(":focus-visible").Template().OfType<Border>().Name("PART_FocusRing"),
                    new Setter(Visual.IsVisibleProperty, true)));

                // A disabled link shows the arrow cursor instead of the hand set in the base
                // setters.
                theme.Add(On(x => x.Nesting().Class(":disabled"),
                    new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Arrow))));

                // State colors for a link with no variant class.
                theme.Add(ForegroundOn(x => x.Nesting().Class(":focus-visible"), "BrushPurple500"));
                theme.Add(ForegroundOn(x => x.Nesting().Class(":pointerover"), "BrushPurple600"));
                theme.Add(ForegroundOn(x => x.Nesting().Class(":pressed"), "BrushPurple400"));
                theme.Add(ForegroundOn(x => x.Nesting().Class(":disabled"), "BrushGreyscale700"));

                // Each row names a variant class and its brush keys for the normal, focus-visible,
                // pointer-over and pressed states; "primary" repeats the default colors.
                var variants = new[]
                {
                    (Name: "primary", Normal: "BrushPurple400", Focused: "BrushPurple500", Hovered: "BrushPurple600", Pressed: "BrushPurple400"),
                    (Name: "neutral", Normal: "BrushGreyscale100", Focused: "BrushGreyscale100", Hovered: "BrushPurple400", Pressed: "BrushGreyscale300"),
                    (Name: "danger", Normal: "BrushError500", Focused: "BrushError500", Hovered: "BrushError600", Pressed: "BrushError300"),
                    (Name: "info", Normal: "BrushInfo500", Focused: "BrushInfo500", Hovered: "BrushInfo600", Pressed: "BrushInfo400"),
                    (Name: "success", Normal: "BrushSuccess500", Focused: "BrushSuccess500", Hovered: "BrushSuccess600", Pressed: "BrushSuccess400"),
                    (Name: "warning", Normal: "BrushWarning500", Focused: "BrushWarning500", Hovered: "BrushWarning600", Pressed: "BrushWarning400"),
                };

                // Each of the six variants adds five styles, 30 in all.
                foreach (var variant in variants)
                {
                    theme.Add(ForegroundOn(x => x.Nesting().Class(variant.Name), variant.Normal));
                    theme.Add(ForegroundOn(x => x.Nesting().Class(variant.Name).Class(":focus-visible"), variant.Focused));
                    theme.Add(ForegroundOn(x => x.Nesting().Class(variant.Name).Class(":pointerover"), variant.Hovered));
                    theme.Add(ForegroundOn(x => x.Nesting().Class(variant.Name).Class(":pressed"), variant.Pressed));
                    // Disabled uses the same grey for every variant.
                    theme.Add(ForegroundOn(x => x.Nesting().Class(variant.Name).Class(":disabled"), "BrushGreyscale700"));
                }

                return theme;

                // Builds one Style from a selector function and any number of setters, in the
                // order given.
                static Style On(Func<Selector?, Selector> selector, params SetterBase[] setters)
                {
                    var style = new Style(selector);
                    foreach (var setter in setters)
                        style.Add(setter);
                    return style;
                }

                // Targets the PART_Text TextBlock inside the template of whatever host the
                // selector matches, and always sets the weight to Medium.
                static Style TextPart(Func<Selector?, Selector> host, double fontSize, double lineHeight, double letterSpacing) =>
                    On(x => host(x).Template().OfType<TextBlock>().Name("PART_Text"),
                        new Setter(TextBlock.FontSizeProperty, fontSize),
                        new Setter(TextBlock.FontWeightProperty, FontWeight.Medium),
                        new Setter(TextBlock.LineHeightProperty, lineHeight),
                        new Setter(TextBlock.LetterSpacingProperty, letterSpacing));

                // Gives the named icon part a square size, for example 12 × 12 for "xs".
                static Style IconPart(Func<Selector?, Selector> host, string partName, double size) =>
                    On(x => host(x).Template().OfType<SingleToneSvg>().Name(partName),
                        new Setter(Layoutable.WidthProperty, size),
                        new Setter(Layoutable.HeightProperty, size));
            }
        }
    }
}

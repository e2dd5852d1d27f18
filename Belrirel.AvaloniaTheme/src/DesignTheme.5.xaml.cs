/*
 * Builds the control theme for SelectionToggleCard: base property values, a deferred control
 * template, and nested styles for each size class and interaction state. All values are set on one
 * ControlTheme object that is returned. Brushes come from resource keys: dynamic ones follow later
 * resource changes, while static ones are fixed when the theme is built. The size styles (l, m, s,
 * xs) set the card height and restyle template parts by name. The state styles (checked, pointer
 * over, pressed, focus visible, disabled) are added after them, in an order that matters because
 * later styles win when several match. Each named-part selector assumes the template built by
 * Build_222 contains those parts.
 */
namespace Belrirel.AvaloniaTheme;

using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using global::Avalonia;
using global::Avalonia.Animation;
using global::Avalonia.Animation.Easings;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Documents;
using global::Avalonia.Controls.Presenters;
using global::Avalonia.Controls.Primitives;
using global::Avalonia.Controls.Primitives.PopupPositioning;
using global::Avalonia.Controls.Shapes;
using global::Avalonia.Data;
using global::Avalonia.Layout;
using global::Avalonia.Markup.Xaml.MarkupExtensions;
using global::Avalonia.Media;
using global::Avalonia.Media.Immutable;
using global::Avalonia.Media.Transformation;
using global::Avalonia.Platform;
using global::Avalonia.Styling;
using Belrirel.AvaloniaTheme;
using CompiledAvaloniaXaml;

    public partial class DesignTheme : global::Avalonia.Styling.Styles
    {
        private partial class d
        {
            public static unsafe object Build_221(global::System.IServiceProvider provider)
            {
                // The context carries the service provider into every ProvideValue call below, so
                // all resource lookups in this method resolve through it.
                var context = CreateContext(provider);
                // Every setter and nested style is added to this one theme object, and the method
                // returns it, so the theme is complete only once the method reaches its end.
                var parent = new global::Avalonia.Styling.ControlTheme(){};
                // Pushing the theme as the current parent brackets every ProvideValue call below.
                // The matching PopParent just before the return must stay in place so the
                // context's parent stack ends as it began.
                context.PushParent(parent);
                // The theme applies only to SelectionToggleCard, and Nesting(null) in the
                // selectors below stands for a card of this type.
                parent
.TargetType = typeof(SelectionToggleCard);
                // DynamicResource lets the foreground follow a runtime change to BrushGreyscale100
                // rather than keeping the brush found at build time.
                parent
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.Primitives.TemplatedControl.ForegroundProperty, Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushGreyscale100").ProvideValue(context)});
                parent
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty, Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushGreyscale700").ProvideValue(context)});
                // A StaticResource is resolved once, here. The card's own Padding uses the large
                // value whatever size class is set, and each size style then sets padding on
                // PART_Border itself.
                parent
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty, Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension("SelectionCardLargePadding").ProvideValue(context)});
                // Stretch makes the card fill the width its parent gives it. Height comes only
                // from a size class, so a card with none of l, m, s or xs gets no fixed height
                // from this theme.
                parent
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Layout.Layoutable.HorizontalAlignmentProperty, Value = global::Avalonia.Layout.HorizontalAlignment.Stretch});
                // Content is centred vertically and pushed to the right edge horizontally. These
                // values apply to the ContentControl part of the card, not to the title or
                // description text.
                parent
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.ContentControl.VerticalContentAlignmentProperty, Value = global::Avalonia.Layout.VerticalAlignment.Center});
                parent
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.ContentControl.HorizontalContentAlignmentProperty, Value = global::Avalonia.Layout.HorizontalAlignment.Right});
                // A null focus adorner removes the default keyboard-focus decoration. Focus is
                // shown instead by the focus-visible style below, which changes the border colour
                // and thickness.
                parent
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.Control.FocusAdornerProperty, Value = null});
                // The hand cursor makes the whole card look clickable under the pointer, including
                // its padding and border.
                parent
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Input.InputElement.CursorProperty, Value = new global::Avalonia.Input.Cursor(global::Avalonia.Input.StandardCursorType.Hand)});
                // The default border is 2 on each side. The focus-visible style raises it to 4, so
                // when a card takes keyboard focus its border grows by 2 on each side.
                parent
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty, Value = new global::Avalonia.Thickness(2, 2, 2, 2)});
                parent
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty, Value = new global::Avalonia.CornerRadius(16, 16, 16, 16)});
                // This border brush is a fixed literal rather than a resource, so unlike the other
                // brushes it does not follow a resource change. The checked and focus-visible
                // styles replace it on PART_Border.
                parent
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty, Value = new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(16777215)});
                // Build_222 is passed as a function pointer inside a deferred factory, so the
                // template's control tree is built each time a card applies its template, not
                // while this theme is built. The named parts that the styles below select
                // (PART_Border, PART_DockPanel, PART_Title, PART_Description,
                // PART_ContentPresenter) must exist in that tree for those styles to match.
                parent
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.Primitives.TemplatedControl.TemplateProperty, Value = new global::Avalonia.Markup.Xaml.Templates.ControlTemplate(){ Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((nint)(delegate*<global::System.IServiceProvider, object>)&Build_222, context)}});

                // The selector matches a card that carries the style class "l". Size styles are
                // added in the order l, m, s, xs, so a card given two size classes takes
                // conflicting values from the later one. For example, with both "l" and "s" the
                // height is 56, not 72.
                var largeStyle = new global::Avalonia.Styling.Style(){ Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(null), "l") };
                // The heights step down 72, 64, 56 and 52 across l, m, s and xs, and each is a
                // fixed height in device-independent units.
                largeStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Layout.Layoutable.HeightProperty, Value = 72.0});
                // Template(Nesting) reaches into the card's own template, so this style changes
                // the Border named PART_Border there, not any Border the caller places in the
                // content.
                var largeBorderStyle = new global::Avalonia.Styling.Style(){ Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(null)), typeof(Border)), "PART_Border") };
                // Padding and corner radius for the large size come from static resources, so
                // editing those resource values changes every large card built after that.
                largeBorderStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.Decorator.PaddingProperty, Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension("SelectionCardLargePadding").ProvideValue(context)});
                largeBorderStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.Border.CornerRadiusProperty, Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension("SelectionCardLargeCornerRadius").ProvideValue(context)});
                largeStyle.Add(largeBorderStyle);
                // This nested style selects PART_DockPanel but sets no properties. Its selector
                // has the same shape as the title and description selectors that follow.
                largeStyle.Add(new global::Avalonia.Styling.Style(){ Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(null)), typeof(DockPanel)), "PART_DockPanel") });
                // The title selector needs a TextBlock named PART_Title below PART_DockPanel in
                // the template. If the title is moved outside that panel, the size-based font
                // settings stop applying.
                var largeTitleStyle = new global::Avalonia.Styling.Style(){ Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Descendant(global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(null)), typeof(DockPanel)), "PART_DockPanel")), typeof(TextBlock)), "PART_Title") };
                largeTitleStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.TextBlock.FontSizeProperty, Value = 16.0});
                largeTitleStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.TextBlock.FontWeightProperty, Value = global::Avalonia.Media.FontWeight.SemiBold});
                largeStyle.Add(largeTitleStyle);
                // The description gets 14 at the large size, against 16 for the title, and both
                // are SemiBold.
                var largeDescriptionStyle = new global::Avalonia.Styling.Style(){ Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Descendant(global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(null)), typeof(DockPanel)), "PART_DockPanel")), typeof(TextBlock)), "PART_Description") };
                largeDescriptionStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.TextBlock.FontSizeProperty, Value = 14.0});
                largeDescriptionStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.TextBlock.FontWeightProperty, Value = global::Avalonia.Media.FontWeight.SemiBold});
                largeStyle.Add(largeDescriptionStyle);
                parent.Add(largeStyle);

                // The medium class uses the same nested structure as large and differs only in
                // height, 64 instead of 72.
                var mediumStyle = new global::Avalonia.Styling.Style(){ Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(null), "m") };
                mediumStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Layout.Layoutable.HeightProperty, Value = 64.0});
                var mediumBorderStyle = new global::Avalonia.Styling.Style(){ Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(null)), typeof(Border)), "PART_Border") };
                // Medium reuses the large padding and corner-radius resources, so a change to
                // those resources affects both l and m cards.
                mediumBorderStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.Decorator.PaddingProperty, Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension("SelectionCardLargePadding").ProvideValue(context)});
                mediumBorderStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.Border.CornerRadiusProperty, Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension("SelectionCardLargeCornerRadius").ProvideValue(context)});
                mediumStyle.Add(mediumBorderStyle);
                mediumStyle.Add(new global::Avalonia.Styling.Style(){ Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(null)), typeof(DockPanel)), "PART_DockPanel") });
                var mediumTitleStyle = new global::Avalonia.Styling.Style(){ Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Descendant(global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(null)), typeof(DockPanel)), "PART_DockPanel")), typeof(TextBlock)), "PART_Title") };
                mediumTitleStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.TextBlock.FontSizeProperty, Value = 16.0});
                mediumTitleStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.TextBlock.FontWeightProperty, Value = global::Avalonia.Media.FontWeight.SemiBold});
                mediumStyle.Add(mediumTitleStyle);
                var mediumDescriptionStyle = new global::Avalonia.Styling.Style(){ Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Descendant(global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(null)), typeof(DockPanel)), "PART_DockPanel")), typeof(TextBlock)), "PART_Description") };
                mediumDescriptionStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.TextBlock.FontSizeProperty, Value = 14.0});
                mediumDescriptionStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.TextBlock.FontWeightProperty, Value = global::Avalonia.Media.FontWeight.SemiBold});
                mediumStyle.Add(mediumDescriptionStyle);
                parent.Add(mediumStyle);

                // The small class drops the height to 56 and switches the border to the small
                // padding and corner-radius resources.
                var smallStyle = new global::Avalonia.Styling.Style(){ Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(null), "s") };
                smallStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Layout.Layoutable.HeightProperty, Value = 56.0});
                var smallBorderStyle = new global::Avalonia.Styling.Style(){ Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(null)), typeof(Border)), "PART_Border") };
                // These keys are shared with the xs style below for the corner radius, but xs uses
                // its own padding keys.
                smallBorderStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.Decorator.PaddingProperty, Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension("SelectionCardSmallPadding").ProvideValue(context)});
                smallBorderStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.Border.CornerRadiusProperty, Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension("SelectionCardSmallCornerRadius").ProvideValue(context)});
                smallStyle.Add(smallBorderStyle);
                smallStyle.Add(new global::Avalonia.Styling.Style(){ Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(null)), typeof(DockPanel)), "PART_DockPanel") });
                var smallTitleStyle = new global::Avalonia.Styling.Style(){ Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Descendant(global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(null)), typeof(DockPanel)), "PART_DockPanel")), typeof(TextBlock)), "PART_Title") };
                smallTitleStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.TextBlock.FontSizeProperty, Value = 16.0});
                smallTitleStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.TextBlock.FontWeightProperty, Value = global::Avalonia.Media.FontWeight.SemiBold});
                smallStyle.Add(smallTitleStyle);
                // The small description shrinks to 12 while the title stays at 16. For example, an
                // "s" card shows a 16-point SemiBold title over a 12-point SemiBold description.
                var smallDescriptionStyle = new global::Avalonia.Styling.Style(){ Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Descendant(global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(null)), typeof(DockPanel)), "PART_DockPanel")), typeof(TextBlock)), "PART_Description") };
                smallDescriptionStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.TextBlock.FontSizeProperty, Value = 12.0});
                smallDescriptionStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.TextBlock.FontWeightProperty, Value = global::Avalonia.Media.FontWeight.SemiBold});
                smallStyle.Add(smallDescriptionStyle);
                parent.Add(smallStyle);

                // The xs class is the only size with a further nested variant, :single-line, which
                // changes its padding.
                var extraSmallStyle = new global::Avalonia.Styling.Style(){ Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(null), "xs") };
                extraSmallStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Layout.Layoutable.HeightProperty, Value = 52.0});
                var extraSmallBorderStyle = new global::Avalonia.Styling.Style(){ Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(null)), typeof(Border)), "PART_Border") };
                // Here corner radius is set before padding, unlike the other sizes. Within one
                // style the order of setters for different properties does not change the result.
                extraSmallBorderStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.Border.CornerRadiusProperty, Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension("SelectionCardSmallCornerRadius").ProvideValue(context)});
                // The two-line padding is the default for xs. The :single-line style below
                // replaces it when that pseudo-class is present.
                extraSmallBorderStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.Decorator.PaddingProperty, Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension("SelectionCardExtraSmallTwoLinePadding").ProvideValue(context)});
                extraSmallStyle.Add(extraSmallBorderStyle);
                extraSmallStyle.Add(new global::Avalonia.Styling.Style(){ Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(null)), typeof(DockPanel)), "PART_DockPanel") });
                // At xs the title drops to 14 and the description stays at 12, the smallest pair
                // of text sizes in this theme.
                var extraSmallTitleStyle = new global::Avalonia.Styling.Style(){ Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Descendant(global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(null)), typeof(DockPanel)), "PART_DockPanel")), typeof(TextBlock)), "PART_Title") };
                extraSmallTitleStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.TextBlock.FontSizeProperty, Value = 14.0});
                extraSmallTitleStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.TextBlock.FontWeightProperty, Value = global::Avalonia.Media.FontWeight.SemiBold});
                extraSmallStyle.Add(extraSmallTitleStyle);
                var extraSmallDescriptionStyle = new global::Avalonia.Styling.Style(){ Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Descendant(global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(null)), typeof(DockPanel)), "PART_DockPanel")), typeof(TextBlock)), "PART_Description") };
                extraSmallDescriptionStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.TextBlock.FontSizeProperty, Value = 12.0});
                extraSmallDescriptionStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.TextBlock.FontWeightProperty, Value = global::Avalonia.Media.FontWeight.SemiBold});
                extraSmallStyle.Add(extraSmallDescriptionStyle);
                // This style is nested inside the xs style, so Nesting(null) here means an xs
                // card. It matches only a card that has both the "xs" class and the :single-line
                // pseudo-class, never a card of another size.
                var singleLineStyle = new global::Avalonia.Styling.Style(){ Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(null), ":single-line") };
                var singleLineBorderStyle = new global::Avalonia.Styling.Style(){ Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(null)), typeof(Border)), "PART_Border") };
                // This style sets Padding on the same PART_Border as the xs border style. Because
                // it is added to the xs style afterwards, its single-line padding is the one
                // applied when both match.
                singleLineBorderStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.Decorator.PaddingProperty, Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension("SelectionCardExtraSmallSingleLinePadding").ProvideValue(context)});
                singleLineStyle.Add(singleLineBorderStyle);
                singleLineStyle.Add(new global::Avalonia.Styling.Style(){ Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(null)), typeof(DockPanel)), "PART_DockPanel") });
                // The single-line style is attached before the xs style is added to the theme, so
                // it ends up in the tree as a child of xs.
                extraSmallStyle.Add(singleLineStyle);
                parent.Add(extraSmallStyle);

                // A checked card keeps the base greyscale-700 background and changes its
                // PART_Border border brush to BrushPurple500. Only the template border is
                // restyled, not the card's own Background property.
                var checkedStyle = new global::Avalonia.Styling.Style(){ Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(null), ":checked")), typeof(Border)), "PART_Border") };
                checkedStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.Border.BackgroundProperty, Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushGreyscale700").ProvideValue(context)});
                checkedStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.Border.BorderBrushProperty, Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushPurple500").ProvideValue(context)});
                parent.Add(checkedStyle);

                // The pointer-over style is added after the checked style, so on a checked card
                // under the pointer it would replace the checked background with greyscale 600.
                // The combined style below handles that case.
                var pointerOverStyle = new global::Avalonia.Styling.Style(){ Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(null), ":pointerover")), typeof(Border)), "PART_Border") };
                pointerOverStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.Border.BackgroundProperty, Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushGreyscale600").ProvideValue(context)});
                parent.Add(pointerOverStyle);

                // Both pseudo-classes are chained on the same card, so this matches only a checked
                // card under the pointer. Added after the plain pointer-over style, it puts back
                // the checked background and purple border and adds the GlowMedium shadow.
                var checkedPointerOverStyle = new global::Avalonia.Styling.Style(){ Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(null), ":checked"), ":pointerover")), typeof(Border)), "PART_Border") };
                checkedPointerOverStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.Border.BackgroundProperty, Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushGreyscale700").ProvideValue(context)});
                checkedPointerOverStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.Border.BorderBrushProperty, Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushPurple500").ProvideValue(context)});
                // The glow is a static resource and appears only in this combined state. It is not
                // used for checked alone or for pointer over alone.
                checkedPointerOverStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.Border.BoxShadowProperty, Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension("GlowMedium").ProvideValue(context)});
                parent.Add(checkedPointerOverStyle);

                // Pressed comes after the hover styles, so while pressed the background is
                // greyscale 500 even if the card is also under the pointer or checked.
                var pressedStyle = new global::Avalonia.Styling.Style(){ Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(null), ":pressed")), typeof(Border)), "PART_Border") };
                pressedStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.Border.BackgroundProperty, Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushGreyscale500").ProvideValue(context)});
                parent.Add(pressedStyle);

                // Focus-visible is added after pressed and hover, so when a card shows keyboard
                // focus it gets the greyscale-700 background and greyscale-400 border, overriding
                // those states.
                var focusVisibleStyle = new global::Avalonia.Styling.Style(){ Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(null), ":focus-visible")), typeof(Border)), "PART_Border") };
                focusVisibleStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.Border.BackgroundProperty, Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushGreyscale700").ProvideValue(context)});
                focusVisibleStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.Border.BorderBrushProperty, Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushGreyscale400").ProvideValue(context)});
                // The focused border thickness of 4 replaces the base thickness of 2 on
                // PART_Border, which also changes the space left for the content inside it.
                focusVisibleStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.Border.BorderThicknessProperty, Value = new global::Avalonia.Thickness(4, 4, 4, 4)});
                parent.Add(focusVisibleStyle);

                // Disabled is the last state style, so its background takes priority over every
                // earlier state style that also matches.
                var disabledStyle = new global::Avalonia.Styling.Style(){ Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(null), ":disabled") };
                // The disabled background is greyscale 700, the same as the base card background,
                // so the disabled look comes mainly from the greyed text below.
                var disabledBorderStyle = new global::Avalonia.Styling.Style(){ Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(null)), typeof(Border)), "PART_Border") };
                disabledBorderStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.Border.BackgroundProperty, Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushGreyscale700").ProvideValue(context)});
                disabledStyle.Add(disabledBorderStyle);
                // Unlike the size styles, this selector looks for PART_Title anywhere in the
                // template rather than only under PART_DockPanel, so it still matches if the title
                // sits elsewhere in the template.
                var disabledTitleStyle = new global::Avalonia.Styling.Style(){ Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(null)), typeof(TextBlock)), "PART_Title") };
                disabledTitleStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.TextBlock.ForegroundProperty, Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushGreyscale500").ProvideValue(context)});
                disabledStyle.Add(disabledTitleStyle);
                // The description is greyed with the same greyscale-500 brush as the title.
                var disabledDescriptionStyle = new global::Avalonia.Styling.Style(){ Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(null)), typeof(TextBlock)), "PART_Description") };
                disabledDescriptionStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.TextBlock.ForegroundProperty, Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushGreyscale500").ProvideValue(context)});
                disabledStyle.Add(disabledDescriptionStyle);
                // The content presenter's foreground is greyed too, so text inside the card's
                // content that inherits its foreground also looks disabled.
                var disabledContentStyle = new global::Avalonia.Styling.Style(){ Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(null)), typeof(ContentPresenter)), "PART_ContentPresenter") };
                disabledContentStyle
.Add(new global::Avalonia.Styling.Setter(){ Property = global::Avalonia.Controls.Presenters.ContentPresenter.ForegroundProperty, Value = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushGreyscale500").ProvideValue(context)});
                disabledStyle.Add(disabledContentStyle);
                parent.Add(disabledStyle);

                // PopParent undoes the PushParent made at the start, after the last ProvideValue
                // call.
                context.PopParent();
                // The theme is returned complete, with all nested styles attached, for the caller
                // to register.
                return parent;
            }
        }
    }

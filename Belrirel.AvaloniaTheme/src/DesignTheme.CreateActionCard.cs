/*
 * Builds the ControlTheme for CreateActionCard in code. Base setters give a transparent, rounded,
 * bordered card with a hand cursor, and the template is attached as a deferred factory. Nested
 * styles then resize named template parts, and the size classes l and m plus the pointer-over,
 * pressed, focus-visible and disabled pseudo-classes layer their setters over those base values.
 * One context is created first and shared by every dynamic-resource lookup and by the template
 * factory.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media.Immutable;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme
{
    public partial class DesignTheme : Styles
    {
        private partial class XamlClosure
        {
            // Control theme of the create action card.
            public static unsafe object Build_12(IServiceProvider serviceProvider)
            {
                // Must run before any setter below, since both the resource lookups and the
                // template factory resolve through this context.
                var context = CreateContext(serviceProvider);

                // Each call wraps the key in a DynamicResourceExtension, so the setter tracks the
                // resource and picks up a new brush when the resource changes, instead of copying
                // one value now.
                object DynamicResource(string key) =>
                    new DynamicResourceExtension(key).ProvideValue(context);

                var theme = new ControlTheme { TargetType = typeof(CreateActionCard) };
                // The alpha byte of this ARGB value is zero, so the card has no visible background
                // of its own.
                theme.Add(new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFFu)));
                theme.Add(new Setter(TemplatedControl.BorderBrushProperty, DynamicResource("BrushGreyscale700")));
                theme.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(2, 2, 2, 2)));
                theme.Add(new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(16, 16, 16, 16)));
                theme.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(20, 32, 20, 32)));
                theme.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch));
                theme.Add(new Setter(ContentControl.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch));
                theme.Add(new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Hand)));
                // Clears the default focus adorner; keyboard focus is shown instead by the
                // focus-visible style that recolours PART_Border's stroke.
                theme.Add(new Setter(Control.FocusAdornerProperty, null));
                // The visual tree is not built here: the deferred factory gets a function pointer
                // and the shared context and creates the template content each time the template
                // is applied.
                theme.Add(new Setter(TemplatedControl.TemplateProperty, new ControlTemplate
                {
                    Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>(
                        (nint)(delegate*<IServiceProvider, object>)&d.Build_13, context)
                }));

                // Nesting().Template() matches parts inside this control's own template, so only a
                // Border named PART_IconBadge is sized, not arbitrary borders.
                var iconBadge = new Style(x => x.Nesting().Template().OfType<Border>().Name("PART_IconBadge"));
                iconBadge.Add(new Setter(Layoutable.WidthProperty, 32d));
                iconBadge.Add(new Setter(Layoutable.HeightProperty, 32d));
                iconBadge.Add(new Setter(Border.CornerRadiusProperty, new CornerRadius(8, 8, 8, 8)));
                theme.Add(iconBadge);

                var icon = new Style(x => x.Nesting().Template().OfType<Avalonia.Svg.Skia.Svg>().Name("PART_Icon"));
                icon.Add(new Setter(Layoutable.WidthProperty, 20d));
                icon.Add(new Setter(Layoutable.HeightProperty, 20d));
                theme.Add(icon);

                // Large size
                var large = new Style(x => x.Nesting().Class("l"));
                // Repeats the base padding, so class l looks the same as no size class.
                large.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(20, 32, 20, 32)));
                theme.Add(large);

                // Medium size
                var medium = new Style(x => x.Nesting().Class("m"));
                medium.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(16, 24, 16, 24)));

                // Nested inside the m style, so these smaller badge and icon sizes apply only
                // while class m is set and win over the base 32 and 20 sizes.
                var mediumIconBadge = new Style(x => x.Nesting().Template().OfType<Border>().Name("PART_IconBadge"));
                mediumIconBadge.Add(new Setter(Layoutable.WidthProperty, 24d));
                mediumIconBadge.Add(new Setter(Layoutable.HeightProperty, 24d));
                mediumIconBadge.Add(new Setter(Border.CornerRadiusProperty, new CornerRadius(6, 6, 6, 6)));
                medium.Add(mediumIconBadge);

                var mediumIcon = new Style(x => x.Nesting().Template().OfType<Avalonia.Svg.Skia.Svg>().Name("PART_Icon"));
                mediumIcon.Add(new Setter(Layoutable.WidthProperty, 16d));
                mediumIcon.Add(new Setter(Layoutable.HeightProperty, 16d));
                medium.Add(mediumIcon);

                var mediumTitle = new Style(x => x.Nesting().Template().OfType<TextBlock>().Name("PART_Title"));
                mediumTitle.Add(new Setter(TextBlock.FontSizeProperty, 16d));
                medium.Add(mediumTitle);

                var mediumDescription = new Style(x => x.Nesting().Template().OfType<TextBlock>().Name("PART_Description"));
                mediumDescription.Add(new Setter(TextBlock.FontSizeProperty, 12d));
                medium.Add(mediumDescription);

                theme.Add(medium);

                // Hover and press recolour the template Rectangle PART_Border, not the card's own
                // Background or BorderBrush.
                var pointerOver = new Style(x => x.Nesting().Class(":pointerover").Template().OfType<Rectangle>().Name("PART_Border"));
                pointerOver.Add(new Setter(Shape.FillProperty, DynamicResource("BrushGreyscale800")));
                pointerOver.Add(new Setter(Shape.StrokeProperty, DynamicResource("BrushPurple500")));
                theme.Add(pointerOver);

                // Added after pointerOver, so when a card is both hovered and pressed these later
                // setters override the hover colours.
                var pressed = new Style(x => x.Nesting().Class(":pressed").Template().OfType<Rectangle>().Name("PART_Border"));
                pressed.Add(new Setter(Shape.FillProperty, DynamicResource("BrushGreyscale700")));
                pressed.Add(new Setter(Shape.StrokeProperty, DynamicResource("BrushPurple600")));
                theme.Add(pressed);

                var focusVisible = new Style(x => x.Nesting().Class(":focus-visible").Template().OfType<Rectangle>().Name("PART_Border"));
                focusVisible.Add(new Setter(Shape.StrokeProperty, DynamicResource("BrushPurple400")));
                // Only the property is named here; no Value is given.
                focusVisible.Add(new Setter { Property = Shape.StrokeDashArrayProperty });
                theme.Add(focusVisible);

                var disabled = new Style(x => x.Nesting().Class(":disabled"));
                // Overrides the Hand cursor from the base setters, and the 0.5 opacity fades the
                // whole card.
                disabled.Add(new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Arrow)));
                disabled.Add(new Setter(Visual.OpacityProperty, 0.5));
                theme.Add(disabled);

                return theme;
            }
        }
    }
}

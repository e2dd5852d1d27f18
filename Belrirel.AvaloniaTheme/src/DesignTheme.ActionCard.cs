/*
 * Builds the control theme for ActionCard in code: base setters first, then a deferred control
 * template, then nested styles for size classes, edge highlight, pointer-over, pressed, keyboard
 * focus, the subtle variant, press shrinking and the disabled state. Each nested style uses the
 * nesting selector, so it applies only to an ActionCard that uses this theme. Styles that reach
 * into the template select parts by type and name (a Border "PART_Border", a SingleToneSvg
 * "PART_Icon", a TextBlock "PART_Title"), so the template must supply parts with those types and
 * names.
 */
using System;
using System.Globalization;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme
{
    public partial class DesignTheme : Styles
    {
        /// <summary>
        /// Marked unsafe only because the template factory receives a function pointer to
        /// BuildActionCardTemplate. The service provider is used to resolve the static and dynamic
        /// resources and is passed on to the template factory.
        /// </summary>
        private static unsafe ControlTheme BuildActionCardTheme(IServiceProvider serviceProvider)
        {
            ControlTheme theme = new ControlTheme();
            theme.TargetType = typeof(ActionCard);

            // StaticResource values are looked up once, when this theme is built, while
            // DynamicResource values follow later changes to the resource, such as a theme switch.
            theme.Add(new Setter() { Property = TemplatedControl.BackgroundProperty, Value = new StaticResourceExtension("BrushActionCardSurface").ProvideValue(serviceProvider) });
            theme.Add(new Setter() { Property = TemplatedControl.BorderBrushProperty, Value = new StaticResourceExtension("ActionCardSoftEdge").ProvideValue(serviceProvider) });
            theme.Add(new Setter() { Property = TemplatedControl.BorderThicknessProperty, Value = new Thickness(2d, 2d, 2d, 2d) });
            theme.Add(new Setter() { Property = TemplatedControl.CornerRadiusProperty, Value = new CornerRadius(12d, 12d, 12d, 12d) });
            theme.Add(new Setter() { Property = TemplatedControl.PaddingProperty, Value = new Thickness(16d, 16d, 16d, 16d) });
            // With no size class the card is 96 tall with padding 16, the same height the "m"
            // class sets.
            theme.Add(new Setter() { Property = Layoutable.HeightProperty, Value = 96d });
            theme.Add(new Setter() { Property = Layoutable.HorizontalAlignmentProperty, Value = HorizontalAlignment.Stretch });
            theme.Add(new Setter() { Property = ContentControl.HorizontalContentAlignmentProperty, Value = HorizontalAlignment.Stretch });
            theme.Add(new Setter() { Property = ContentControl.VerticalContentAlignmentProperty, Value = VerticalAlignment.Stretch });
            theme.Add(new Setter() { Property = InputElement.CursorProperty, Value = new Cursor(StandardCursorType.Hand) });
            // The default focus adorner is removed; keyboard focus is shown instead by the
            // :focus-visible border brush set further down.
            theme.Add(new Setter() { Property = Control.FocusAdornerProperty, Value = null });
            theme.Add(new Setter() { Property = ActionCard.IconFillProperty, Value = new DynamicResourceExtension("BrushGreyscale600").ProvideValue(serviceProvider) });
            theme.Add(new Setter() { Property = ActionCard.IconStrokeProperty, Value = new ImmutableSolidColorBrush(16777215u) });
            theme.Add(new Setter() { Property = Visual.ClipToBoundsProperty, Value = false });

            ControlTemplate template = new ControlTemplate();
            // Template content is not built here: the factory calls BuildActionCardTemplate with
            // this service provider each time the template is applied, so each card gets its own
            // visual tree.
            template.Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((IntPtr)(delegate*<IServiceProvider, object>)&BuildActionCardTemplate, serviceProvider);
            theme.Add(new Setter() { Property = TemplatedControl.TemplateProperty, Value = template });

            // Size classes: "l" gives height 112 with padding 20, "m" gives 96 and "s" gives 72
            // with padding 12. A card with more than one size class gets whichever of these styles
            // comes later in the theme.
            Style largeStyle = new Style() { Selector = Selectors.Class(Selectors.Nesting(null), "l") };
            largeStyle.Add(new Setter() { Property = Layoutable.HeightProperty, Value = 112d });
            largeStyle.Add(new Setter() { Property = TemplatedControl.PaddingProperty, Value = new Thickness(20d, 20d, 20d, 20d) });
            theme.Add(largeStyle);

            Style mediumStyle = new Style() { Selector = Selectors.Class(Selectors.Nesting(null), "m") };
            mediumStyle.Add(new Setter() { Property = Layoutable.HeightProperty, Value = 96d });
            theme.Add(mediumStyle);

            Style smallStyle = new Style() { Selector = Selectors.Class(Selectors.Nesting(null), "s") };
            smallStyle.Add(new Setter() { Property = Layoutable.HeightProperty, Value = 72d });
            smallStyle.Add(new Setter() { Property = TemplatedControl.PaddingProperty, Value = new Thickness(12d, 12d, 12d, 12d) });
            // Nested inside the "s" style, so the title's font size drops to 18 only on small
            // cards.
            Style smallTitleStyle = new Style() { Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Nesting(null)), typeof(TextBlock)), "PART_Title") };
            smallTitleStyle.Add(new Setter() { Property = TextBlock.FontSizeProperty, Value = 18d });
            smallStyle.Add(smallTitleStyle);
            theme.Add(smallStyle);

            // Only the card's own BorderBrush changes here. The pointer-over, pressed, focus and
            // disabled styles set the brush on PART_Border directly, so they can show a different
            // edge even when this class is set.
            Style edgeHighlightStyle = new Style() { Selector = Selectors.Class(Selectors.Nesting(null), "edge-highlight") };
            edgeHighlightStyle.Add(new Setter() { Property = TemplatedControl.BorderBrushProperty, Value = new StaticResourceExtension("ActionCardHighlightEdge").ProvideValue(serviceProvider) });
            theme.Add(edgeHighlightStyle);

            // Pointer-over changes the border's background and edge and the icon fill inside the
            // template, without touching the card's own properties.
            Style pointerOverStyle = new Style() { Selector = Selectors.Class(Selectors.Nesting(null), ":pointerover") };
            Style pointerOverBorderStyle = new Style() { Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Nesting(null)), typeof(Border)), "PART_Border") };
            pointerOverBorderStyle.Add(new Setter() { Property = Border.BackgroundProperty, Value = new DynamicResourceExtension("BrushGreyscale600").ProvideValue(serviceProvider) });
            pointerOverBorderStyle.Add(new Setter() { Property = Border.BorderBrushProperty, Value = new DynamicResourceExtension("BrushPurple500").ProvideValue(serviceProvider) });
            pointerOverStyle.Add(pointerOverBorderStyle);
            Style pointerOverIconStyle = new Style() { Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Nesting(null)), typeof(SingleToneSvg)), "PART_Icon") };
            pointerOverIconStyle.Add(new Setter() { Property = SingleToneSvg.FillProperty, Value = new DynamicResourceExtension("BrushGreyscale500").ProvideValue(serviceProvider) });
            pointerOverStyle.Add(pointerOverIconStyle);
            theme.Add(pointerOverStyle);

            // While pressed the pointer is usually also over the card. This style comes after the
            // pointer-over style in the theme, so its background and edge take precedence on
            // PART_Border.
            Style pressedStyle = new Style() { Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.Nesting(null), ":pressed")), typeof(Border)), "PART_Border") };
            pressedStyle.Add(new Setter() { Property = Border.BackgroundProperty, Value = new DynamicResourceExtension("BrushGreyscale800").ProvideValue(serviceProvider) });
            pressedStyle.Add(new Setter() { Property = Border.BorderBrushProperty, Value = new DynamicResourceExtension("BrushPurple600").ProvideValue(serviceProvider) });
            theme.Add(pressedStyle);

            // Focus styling only changes the edge brush, so a focused card that is hovered or
            // pressed keeps the background those states set.
            Style focusVisibleStyle = new Style() { Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.Nesting(null), ":focus-visible")), typeof(Border)), "PART_Border") };
            focusVisibleStyle.Add(new Setter() { Property = Border.BorderBrushProperty, Value = new DynamicResourceExtension("BrushPurple400").ProvideValue(serviceProvider) });
            theme.Add(focusVisibleStyle);

            // The subtle variant replaces the card background and gives its own backgrounds for
            // hover and press on PART_Border. Because it is added after the general state styles,
            // these backgrounds replace theirs.
            Style subtleStyle = new Style() { Selector = Selectors.Class(Selectors.Nesting(null), "subtle") };
            subtleStyle.Add(new Setter() { Property = TemplatedControl.BackgroundProperty, Value = new DynamicResourceExtension("BrushGreyscale800").ProvideValue(serviceProvider) });
            Style subtleIconStyle = new Style() { Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Nesting(null)), typeof(SingleToneSvg)), "PART_Icon") };
            // Vertical gradient from the top edge (0,0) to the bottom edge (0,1) in relative
            // units. Used as an opacity mask, it makes the icon's opacity follow the alpha of the
            // two stop colours from top to bottom.
            LinearGradientBrush iconMask = new LinearGradientBrush();
            iconMask.SetValue(LinearGradientBrush.StartPointProperty, new RelativePoint(0d, 0d, RelativeUnit.Relative), BindingPriority.Template);
            iconMask.SetValue(LinearGradientBrush.EndPointProperty, new RelativePoint(0d, 1d, RelativeUnit.Relative), BindingPriority.Template);
            GradientStop firstStop = new GradientStop();
            firstStop.SetValue(GradientStop.OffsetProperty, 0d, BindingPriority.Template);
            firstStop.SetValue(GradientStop.ColorProperty, Color.FromUInt32(uint.MaxValue), BindingPriority.Template);
            iconMask.GradientStops.Add(firstStop);
            GradientStop lastStop = new GradientStop();
            lastStop.SetValue(GradientStop.OffsetProperty, 1d, BindingPriority.Template);
            lastStop.SetValue(GradientStop.ColorProperty, Color.FromUInt32(234881023u), BindingPriority.Template);
            iconMask.GradientStops.Add(lastStop);
            subtleIconStyle.Add(new Setter() { Property = Visual.OpacityMaskProperty, Value = iconMask });
            subtleStyle.Add(subtleIconStyle);
            // On hover a subtle card's border shows the normal surface brush, so it looks like a
            // regular card under the pointer.
            Style subtlePointerOverStyle = new Style() { Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.Nesting(null), ":pointerover")), typeof(Border)), "PART_Border") };
            subtlePointerOverStyle.Add(new Setter() { Property = Border.BackgroundProperty, Value = new StaticResourceExtension("BrushActionCardSurface").ProvideValue(serviceProvider) });
            subtleStyle.Add(subtlePointerOverStyle);
            Style subtlePressedStyle = new Style() { Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.Nesting(null), ":pressed")), typeof(Border)), "PART_Border") };
            subtlePressedStyle.Add(new Setter() { Property = Border.BackgroundProperty, Value = new DynamicResourceExtension("BrushGreyscale900").ProvideValue(serviceProvider) });
            subtleStyle.Add(subtlePressedStyle);
            theme.Add(subtleStyle);

            // The "shrink" class turns on a 75 ms animation of RenderTransform, so the change made
            // by the nested :pressed style below eases in and out instead of jumping.
            Style shrinkStyle = new Style() { Selector = Selectors.Class(Selectors.Nesting(null), "shrink") };
            Transitions transitions = new Transitions();
            TransformOperationsTransition transformTransition = new TransformOperationsTransition();
            transformTransition.Property = Visual.RenderTransformProperty;
            transformTransition.Duration = TimeSpan.FromMilliseconds(75);
            transitions.Add(transformTransition);
            // The transition lives on the class style, not on the :pressed style, so it also
            // animates the return to normal size when the press ends.
            shrinkStyle.Add(new Setter() { Property = Animatable.TransitionsProperty, Value = transitions });
            Style shrinkPressedStyle = new Style() { Selector = Selectors.Class(Selectors.Nesting(null), ":pressed") };
            // The transform is parsed with the invariant culture so "0.98" reads the same in every
            // locale. A 96-tall card renders about 94.08 tall while pressed, and because this is a
            // render transform, layout and the space the card takes do not change.
            shrinkPressedStyle.Add(new Setter() { Property = Visual.RenderTransformProperty, Value = (ITransform)new TransformConverter().ConvertFrom(null, CultureInfo.InvariantCulture, "scale(0.98)") });
            shrinkStyle.Add(shrinkPressedStyle);
            theme.Add(shrinkStyle);

            // Disabled cards drop the hand cursor, render at half opacity and use a neutral edge
            // brush on PART_Border. This style comes after the pointer-over and focus styles, so
            // its edge brush takes precedence over theirs.
            Style disabledStyle = new Style() { Selector = Selectors.Class(Selectors.Nesting(null), ":disabled") };
            disabledStyle.Add(new Setter() { Property = InputElement.CursorProperty, Value = new Cursor(StandardCursorType.Arrow) });
            disabledStyle.Add(new Setter() { Property = Visual.OpacityProperty, Value = 0.5 });
            Style disabledBorderStyle = new Style() { Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Nesting(null)), typeof(Border)), "PART_Border") };
            disabledBorderStyle.Add(new Setter() { Property = Border.BorderBrushProperty, Value = new DynamicResourceExtension("BrushGreyscale600").ProvideValue(serviceProvider) });
            disabledStyle.Add(disabledBorderStyle);
            theme.Add(disabledStyle);

            // The caller receives a fully populated theme.
            return theme;
        }
    }
}

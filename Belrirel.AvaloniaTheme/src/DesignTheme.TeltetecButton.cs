/*
 * Defines the TeltetecButton control theme in code. Build_247 assembles the base property setters,
 * the state styles and the colour classes, and hands Build_248 to the template so that method
 * builds the visual tree each time the template is applied. The tree is a Panel holding a
 * ContentPresenter, which draws the background, border and content, with a Border layered above it
 * for hover and press tints. Brushes named by resource key are resolved through the
 * IServiceProvider passed to Build_247.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using System;

namespace Belrirel.AvaloniaTheme
{
    public partial class DesignTheme : Styles
    {
        /// <summary>
        /// Builds the TeltetecButton control theme in code. The style selectors here and the template
        /// in Build_248 must agree on the part names PART_ContentPresenter and PART_StateOverlay.
        /// </summary>
        private static class BuildHelper
        {
            /// <summary>
            /// Returns the finished ControlTheme typed as object. Plain setters come first, then
            /// the nested styles. No base setter here sets Background, so a button's fill comes
            /// from one of the class styles near the end or from a value set on the button itself.
            /// </summary>
            public static object Build_247(IServiceProvider s)
            {
                ControlTheme theme = new ControlTheme();
                theme.TargetType = typeof(TeltetecButton);
                var theme1 = theme;
                theme1.Add(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Primitives.TemplatedControl.FontFamilyProperty, Value = GlobalFonts.Montserrat });
                theme1.Add(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Primitives.TemplatedControl.FontWeightProperty, Value = FontWeight.Bold });
                // DynamicResourceExtension keeps the foreground tied to the BrushGreyscale900 key,
                // so it follows a change of that resource instead of keeping the brush found when
                // the theme was built.
                theme1.Add(new global::Avalonia.Styling.Setter
                {
                    Property = global::Avalonia.Controls.Primitives.TemplatedControl.ForegroundProperty,
                    Value = new DynamicResourceExtension("BrushGreyscale900").ProvideValue(s)
                });
                // The border is zero thick by default, so BorderBrush shows nothing on its own.
                // The :focus-visible style below is the one place that gives the presenter a
                // visible border.
                theme1.Add(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty, Value = new Thickness(0, 0, 0, 0) });
                theme1.Add(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty, Value = new ImmutableSolidColorBrush(16777215) });
                theme1.Add(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty, Value = new CornerRadius(12, 12, 12, 12) });
                theme1.Add(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty, Value = new Thickness(20, 8, 20, 8) });
                theme1.Add(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Layout.Layoutable.HorizontalAlignmentProperty, Value = HorizontalAlignment.Left });
                theme1.Add(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty, Value = VerticalAlignment.Center });
                theme1.Add(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.ContentControl.HorizontalContentAlignmentProperty, Value = HorizontalAlignment.Center });
                theme1.Add(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.ContentControl.VerticalContentAlignmentProperty, Value = VerticalAlignment.Center });
                // With no focus adorner, keyboard focus is shown only by the :focus-visible style
                // on the presenter.
                theme1.Add(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Control.FocusAdornerProperty, Value = null });
                theme1.Add(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Layout.Layoutable.MinHeightProperty, Value = (double)0 });
                theme1.Add(new global::Avalonia.Styling.Setter
                {
                    Property = global::Avalonia.Controls.Primitives.TemplatedControl.TemplateProperty,
                    Value = new FuncControlTemplate((control, scope) => Build_248(scope))
                });

                // Nesting() stands for the themed button and Template() steps into its template,
                // so this reads as ^:pointerover /template/ Border#PART_StateOverlay. While the
                // button is hovered, the overlay gets a fill drawn over the presenter.
                var style = new global::Avalonia.Styling.Style { Selector = ((Selector)null)
                    .Nesting()
                    .Class(":pointerover")
                    .Template()
                    .OfType(typeof(Border))
                    .Name("PART_StateOverlay") };
                style.Add(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Border.BackgroundProperty, Value = new ImmutableSolidColorBrush(553648127) });
                theme1.Add(style);

                // Hover and pressed can match at the same time. This style is added after the
                // hover one, so its overlay brush is the one that takes effect while the button is
                // held down.
                style = new global::Avalonia.Styling.Style { Selector = ((Selector)null)
                    .Nesting()
                    .Class(":pressed")
                    .Template()
                    .OfType(typeof(Border))
                    .Name("PART_StateOverlay") };
                style.Add(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Border.BackgroundProperty, Value = new ImmutableSolidColorBrush(536870912) });
                theme1.Add(style);

                // Keyboard-navigation focus draws a 4-unit border on the presenter. It targets the
                // presenter's BorderBrush and BorderThickness directly rather than the button's,
                // which keep their base values.
                style = new global::Avalonia.Styling.Style { Selector = ((Selector)null)
                    .Nesting()
                    .Class(":focus-visible")
                    .Template()
                    .OfType(typeof(ContentPresenter))
                    .Name("PART_ContentPresenter") };
                style.Add(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Presenters.ContentPresenter.BorderBrushProperty, Value = new ImmutableSolidColorBrush(1073741824) });
                style.Add(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Presenters.ContentPresenter.BorderThicknessProperty, Value = new Thickness(4, 4, 4, 4) });
                theme1.Add(style);

                // The inner style is nested under :disabled, so its ^ means a disabled button. It
                // swaps the presenter's background and sets TextElement.Foreground on the
                // presenter, which text content inside it inherits.
                style = new global::Avalonia.Styling.Style { Selector = ((Selector)null)
                    .Nesting()
                    .Class(":disabled") };
                var style2 = new global::Avalonia.Styling.Style { Selector = ((Selector)null)
                    .Nesting()
                    .Template()
                    .OfType(typeof(ContentPresenter))
                    .Name("PART_ContentPresenter") };
                style2.Add(new global::Avalonia.Styling.Setter
                {
                    Property = global::Avalonia.Controls.Presenters.ContentPresenter.BackgroundProperty,
                    Value = new DynamicResourceExtension("BrushGreyscale700").ProvideValue(s)
                });
                style2.Add(new global::Avalonia.Styling.Setter
                {
                    Property = global::Avalonia.Controls.Documents.TextElement.ForegroundProperty,
                    Value = new DynamicResourceExtension("BrushGreyscale600").ProvideValue(s)
                });
                style.Add(style2);
                theme1.Add(style);

                // pill sets every corner radius to 10000. The presenter and the overlay both bind
                // CornerRadius, so both take the new shape together.
                style = new global::Avalonia.Styling.Style { Selector = ((Selector)null)
                    .Nesting()
                    .Class("pill") };
                style.Add(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty, Value = new CornerRadius(10000, 10000, 10000, 10000) });
                theme1.Add(style);

                // This and the following classes each pick a background brush by resource key.
                // When a button carries several, the style added later here wins; for example,
                // fold plus betraise2 shows BrushTeltetecBet2.
                style = new global::Avalonia.Styling.Style { Selector = ((Selector)null)
                    .Nesting()
                    .Class("fold") };
                style.Add(new global::Avalonia.Styling.Setter
                {
                    Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty,
                    Value = new DynamicResourceExtension("BrushTeltetecFold").ProvideValue(s)
                });
                theme1.Add(style);

                style = new global::Avalonia.Styling.Style { Selector = ((Selector)null)
                    .Nesting()
                    .Class("checkcall") };
                style.Add(new global::Avalonia.Styling.Setter
                {
                    Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty,
                    Value = new DynamicResourceExtension("BrushTeltetecCheck").ProvideValue(s)
                });
                theme1.Add(style);

                style = new global::Avalonia.Styling.Style { Selector = ((Selector)null)
                    .Nesting()
                    .Class("betraise1") };
                style.Add(new global::Avalonia.Styling.Setter
                {
                    Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty,
                    Value = new DynamicResourceExtension("BrushTeltetecBet1").ProvideValue(s)
                });
                theme1.Add(style);

                style = new global::Avalonia.Styling.Style { Selector = ((Selector)null)
                    .Nesting()
                    .Class("betraise2") };
                style.Add(new global::Avalonia.Styling.Setter
                {
                    Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty,
                    Value = new DynamicResourceExtension("BrushTeltetecBet2").ProvideValue(s)
                });
                theme1.Add(style);

                style = new global::Avalonia.Styling.Style { Selector = ((Selector)null)
                    .Nesting()
                    .Class("betraise3") };
                style.Add(new global::Avalonia.Styling.Setter
                {
                    Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty,
                    Value = new DynamicResourceExtension("BrushTeltetecBet3").ProvideValue(s)
                });
                theme1.Add(style);

                return theme;
            }

            /// <summary>
            /// Builds the template tree. A Panel places its children over the same area in the
            /// order added, so the Border added second is drawn above the ContentPresenter.
            /// </summary>
            public static Control Build_248(INameScope scope)
            {
                var panel = new Panel();
                global::Avalonia.Controls.Presenters.ContentPresenter root = new global::Avalonia.Controls.Presenters.ContentPresenter();
                panel.Children.Add(root);
                global::Avalonia.Controls.Presenters.ContentPresenter property = root;
                // The part gets both a Name and a scope registration. The name is what the
                // /template/ selectors in Build_247 match on, and the registration lets the part
                // be found by name from the templated button.
                root.Name = "PART_ContentPresenter";
                scope.Register("PART_ContentPresenter", root);
                // Each TemplateBinding forwards a button property to the presenter. The presenter
                // therefore paints the button's background, border and corners, and lays out
                // content inside the button's Padding, which with the base values is 20 left and
                // right and 8 top and bottom.
                property[!global::Avalonia.Controls.Presenters.ContentPresenter.PaddingProperty] = new TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty);
                property[!global::Avalonia.Controls.Presenters.ContentPresenter.HorizontalContentAlignmentProperty] = new TemplateBinding(global::Avalonia.Controls.ContentControl.HorizontalContentAlignmentProperty);
                property[!global::Avalonia.Controls.Presenters.ContentPresenter.VerticalContentAlignmentProperty] = new TemplateBinding(global::Avalonia.Controls.ContentControl.VerticalContentAlignmentProperty);
                property[!global::Avalonia.Controls.Presenters.ContentPresenter.BackgroundProperty] = new TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty);
                property[!global::Avalonia.Controls.Presenters.ContentPresenter.BorderBrushProperty] = new TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty);
                property[!global::Avalonia.Controls.Presenters.ContentPresenter.BorderThicknessProperty] = new TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty);
                property[!global::Avalonia.Controls.Presenters.ContentPresenter.ContentProperty] = new TemplateBinding(global::Avalonia.Controls.ContentControl.ContentProperty);
                property[!global::Avalonia.Controls.Presenters.ContentPresenter.ContentTemplateProperty] = new TemplateBinding(global::Avalonia.Controls.ContentControl.ContentTemplateProperty);
                property[!global::Avalonia.Controls.Presenters.ContentPresenter.CornerRadiusProperty] = new TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty);

                global::Avalonia.Controls.Border root1 = new global::Avalonia.Controls.Border();
                panel.Children.Add(root1);
                global::Avalonia.Controls.Border border = root1;
                root1.Name = "PART_StateOverlay";
                scope.Register("PART_StateOverlay", root1);
                // The overlay binds only CornerRadius, so its tint follows the rounded shape. It
                // has no background of its own and stays invisible until the hover or pressed
                // style gives it one.
                border[!global::Avalonia.Controls.Border.CornerRadiusProperty] = new TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty);
                // Hit testing is turned off so pointer input passes through the overlay rather
                // than stopping at it. The value is set at Template priority, the level used for
                // values a template supplies.
                border.SetValue(global::Avalonia.Input.InputElement.IsHitTestVisibleProperty, false, BindingPriority.Template);
                return panel;
            }
        }
    }
}

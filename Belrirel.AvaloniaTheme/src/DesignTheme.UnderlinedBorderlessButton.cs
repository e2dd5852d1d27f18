/*
 * Builds the Avalonia control theme and control templates for a borderless button that shows
 * keyboard focus with an underline instead of a border. Build_177 assembles the ControlTheme: it
 * inherits from the BelrirelButton theme, sets flat defaults, and adds class and pseudo-class
 * styles for size padding, focus, hover, press and disabled states. The theme's Template setter
 * calls Build_178 for each templated button, with that button's name scope. The style selectors
 * find template parts by the names that Build_178 registers. Build_176 builds a separate panel
 * template whose focus indicator is a bordered ring rather than an underline.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media.Immutable;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme : Styles
{
    private partial class Build
    {
        /// <summary>
        /// Panel children share one layout slot, so the focus ring overlaps the content presenter
        /// and draws above it because it is added second. Both parts are registered in the name
        /// scope so that styles using /template/ selectors can find them by name.
        /// </summary>
        public static Control Build_176(INameScope nameScope)
        {
            var panel = new Panel();
            panel.BeginInit();

            var contentPresenter = new ContentPresenter();
            contentPresenter.BeginInit();
            panel.Children.Add(contentPresenter);
            contentPresenter.Name = "PART_ContentPresenter";
            nameScope.Register("PART_ContentPresenter", contentPresenter);
            // Each TemplateBinding forwards a property of the templated button to the presenter. A
            // setter in the theme then changes what the presenter shows without touching this
            // template.
            contentPresenter.Bind(ContentPresenter.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty).ProvideValue());
            contentPresenter.Bind(ContentPresenter.HorizontalContentAlignmentProperty, new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty).ProvideValue());
            contentPresenter.Bind(ContentPresenter.VerticalContentAlignmentProperty, new TemplateBinding(ContentControl.VerticalContentAlignmentProperty).ProvideValue());
            contentPresenter.Bind(ContentPresenter.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
            contentPresenter.Bind(ContentPresenter.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty).ProvideValue());
            contentPresenter.Bind(ContentPresenter.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty).ProvideValue());
            contentPresenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty).ProvideValue());
            contentPresenter.Bind(ContentPresenter.ContentTemplateProperty, new TemplateBinding(ContentControl.ContentTemplateProperty).ProvideValue());
            contentPresenter.Bind(ContentPresenter.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty).ProvideValue());
            contentPresenter.EndInit();

            var focusRing = new Border();
            focusRing.BeginInit();
            panel.Children.Add(focusRing);
            focusRing.Name = "PART_FocusRing";
            nameScope.Register("PART_FocusRing", focusRing);
            // The 4-pixel thickness is set at Template priority, which ranks below style values,
            // so a theme style can still override it. No brush is set here, so the ring draws
            // nothing unless a style supplies BorderBrush.
            focusRing.SetValue(Border.BorderThicknessProperty, new Thickness(4d, 4d, 4d, 4d), BindingPriority.Template);
            focusRing.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty).ProvideValue());
            // With hit testing off, pointer input over the ring reaches the content presenter
            // underneath instead of stopping at the ring.
            focusRing.SetValue(InputElement.IsHitTestVisibleProperty, false, BindingPriority.Template);
            focusRing.EndInit();

            panel.EndInit();
            return panel;
        }

        /// <summary>
        /// Builds the borderless button theme on top of the BelrirelButton theme. Only the setters and
        /// styles added here override that base.
        /// </summary>
        public static ControlTheme Build_177(IServiceProvider serviceProvider)
        {
            // Setters and styles added below take precedence over the BelrirelButton base for a
            // BorderlessButton. Any property not set here keeps the base theme's value.
            var controlTheme = new ControlTheme();
            controlTheme.BasedOn = (ControlTheme?)new StaticResourceExtension(typeof(BelrirelButton)).ProvideValue(serviceProvider);
            controlTheme.TargetType = typeof(BorderlessButton);

            // The alpha byte is zero, so this brush is non-null but paints nothing.
            controlTheme.Add(new Setter
            {
                Property = TemplatedControl.BackgroundProperty,
                Value = new ImmutableSolidColorBrush(0x00FFFFFFu)
            });
            // A dynamic resource is used so the foreground follows any later replacement of
            // BrushPurple050.
            controlTheme.Add(new Setter
            {
                Property = TemplatedControl.ForegroundProperty,
                Value = new DynamicResourceExtension("BrushPurple050").ProvideValue(serviceProvider)
            });
            controlTheme.Add(new Setter
            {
                Property = TemplatedControl.BorderThicknessProperty,
                Value = new Thickness(0d, 0d, 0d, 0d)
            });
            controlTheme.Add(new Setter
            {
                Property = TemplatedControl.CornerRadiusProperty,
                Value = new CornerRadius(0d, 0d, 0d, 0d)
            });
            // Left and right padding are 0 and top and bottom are 8. The 8-pixel bottom padding
            // leaves room for the 4-pixel underline from Build_178, which sits along the bottom
            // edge of the same grid cell.
            controlTheme.Add(new Setter
            {
                Property = TemplatedControl.PaddingProperty,
                Value = new Thickness(0d, 8d, 0d, 8d)
            });
            // A new control tree is built for each templated button, with that button's name
            // scope. Selectors that name PART_ parts depend on the names registered in Build_178.
            controlTheme.Add(new Setter
            {
                Property = TemplatedControl.TemplateProperty,
                Value = new FuncControlTemplate((_, nameScope) => Build_178(nameScope))
            });

            // A button with class s gets ButtonSmallPadding in place of the 0,8,0,8 default.
            // ButtonSmallPadding is a static resource, so it is resolved once, here.
            var smallStyle = new Style
            {
                Selector = Selectors.Class(Selectors.Nesting(null), "s")
            };
            smallStyle.Add(new Setter
            {
                Property = TemplatedControl.PaddingProperty,
                Value = new StaticResourceExtension("ButtonSmallPadding").ProvideValue(serviceProvider)
            });
            controlTheme.Add(smallStyle);

            var mediumStyle = new Style
            {
                Selector = Selectors.Class(Selectors.Nesting(null), "m")
            };
            mediumStyle.Add(new Setter
            {
                Property = TemplatedControl.PaddingProperty,
                Value = new StaticResourceExtension("ButtonMediumPadding").ProvideValue(serviceProvider)
            });
            controlTheme.Add(mediumStyle);

            var largeStyle = new Style
            {
                Selector = Selectors.Class(Selectors.Nesting(null), "l")
            };
            largeStyle.Add(new Setter
            {
                Property = TemplatedControl.PaddingProperty,
                Value = new StaticResourceExtension("ButtonLargePadding").ProvideValue(serviceProvider)
            });
            controlTheme.Add(largeStyle);

            // The selector matches the Border named PART_FocusUnderline inside this button's
            // template, only while the button is in the :focus-visible state. In Build_178 the
            // underline is hidden with IsVisible set to false at Template priority. That ranks
            // below this style trigger, so the trigger can show the underline and hides it again
            // when the state clears.
            var focusVisibleStyle = new Style
            {
                Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.Nesting(null), ":focus-visible")), typeof(Border)), "PART_FocusUnderline")
            };
            focusVisibleStyle.Add(new Setter
            {
                Property = Visual.IsVisibleProperty,
                Value = true
            });
            controlTheme.Add(focusVisibleStyle);

            var pointerOverStyle = new Style
            {
                Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.Nesting(null), ":pointerover")), typeof(ContentPresenter)), "PART_ContentPresenter")
            };
            // The foreground is set on the content presenter rather than on the button, so the
            // button's own Foreground setter stays BrushPurple050. Only the presented content is
            // recolored while the pointer is over the button.
            pointerOverStyle.Add(new Setter
            {
                Property = TextElement.ForegroundProperty,
                Value = new DynamicResourceExtension("BrushPurple500").ProvideValue(serviceProvider)
            });
            controlTheme.Add(pointerOverStyle);

            var pressedStyle = new Style
            {
                Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.Nesting(null), ":pressed")), typeof(ContentPresenter)), "PART_ContentPresenter")
            };
            pressedStyle.Add(new Setter
            {
                Property = TextElement.ForegroundProperty,
                Value = new DynamicResourceExtension("BrushPurple400").ProvideValue(serviceProvider)
            });
            controlTheme.Add(pressedStyle);

            var disabledStyle = new Style
            {
                Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.Nesting(null), ":disabled")), typeof(ContentPresenter)), "PART_ContentPresenter")
            };
            // If a disabled button still matches :pointerover, both styles target the same
            // presenter property.
            disabledStyle.Add(new Setter
            {
                Property = TextElement.ForegroundProperty,
                Value = new DynamicResourceExtension("BrushGreyscale700").ProvideValue(serviceProvider)
            });
            controlTheme.Add(disabledStyle);

            return controlTheme;
        }

        public static Control Build_178(INameScope nameScope)
        {
            // No rows or columns are defined, so the presenter and the underline share the grid's
            // single cell. The underline overlaps the bottom of the content area and draws above
            // it.
            var grid = new Grid();
            grid.BeginInit();

            var contentPresenter = new ContentPresenter();
            contentPresenter.BeginInit();
            grid.Children.Add(contentPresenter);
            contentPresenter.Name = "PART_ContentPresenter";
            nameScope.Register("PART_ContentPresenter", contentPresenter);
            // Unlike Build_176, this presenter binds no border brush, border thickness or corner
            // radius. The underline is therefore the template's only decoration.
            contentPresenter.Bind(ContentPresenter.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty).ProvideValue());
            contentPresenter.Bind(ContentPresenter.HorizontalContentAlignmentProperty, new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty).ProvideValue());
            contentPresenter.Bind(ContentPresenter.VerticalContentAlignmentProperty, new TemplateBinding(ContentControl.VerticalContentAlignmentProperty).ProvideValue());
            contentPresenter.Bind(ContentPresenter.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
            contentPresenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty).ProvideValue());
            contentPresenter.Bind(ContentPresenter.ContentTemplateProperty, new TemplateBinding(ContentControl.ContentTemplateProperty).ProvideValue());
            contentPresenter.EndInit();

            var focusUnderline = new Border();
            focusUnderline.BeginInit();
            grid.Children.Add(focusUnderline);
            focusUnderline.Name = "PART_FocusUnderline";
            nameScope.Register("PART_FocusUnderline", focusUnderline);
            // The height is fixed and the alignment is Bottom, so the underline spans the full
            // width and sits along the bottom 4 pixels of the cell. With the default 0,8,0,8
            // padding it stays within the bottom padding and does not cover the content.
            focusUnderline.SetValue(Layoutable.HeightProperty, 4d, BindingPriority.Template);
            focusUnderline.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Bottom, BindingPriority.Template);
            // GetResourceObservable keeps the underline brush in step with the BrushPurple050
            // resource, matching the dynamic foreground in the theme.
            focusUnderline.Bind(Border.BackgroundProperty, focusUnderline.GetResourceObservable("BrushPurple050"), BindingPriority.Template);
            focusUnderline.SetValue(InputElement.IsHitTestVisibleProperty, false, BindingPriority.Template);
            // Hidden by default. Only the :focus-visible style in Build_177 makes the underline
            // visible.
            focusUnderline.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
            focusUnderline.EndInit();

            grid.EndInit();
            return grid;
        }
    }
}

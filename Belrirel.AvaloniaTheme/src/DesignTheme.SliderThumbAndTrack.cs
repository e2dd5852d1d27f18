/*
 * Builds two code-defined control themes: one draws a RepeatButton as a rounded grey bar, the
 * other draws a Thumb as a round knob over a larger ring. Both templates use template bindings, so
 * brushes set on the control reach its visuals, and the default brushes are dynamic resources that
 * follow resource changes at runtime. The Thumb template registers its ring and knob by name in
 * the template scope so other code or styles can find them.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Media;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme : Styles
{
    private static ControlTheme CreateRepeatButtonTheme()
    {
        var theme = new ControlTheme(typeof(RepeatButton));
        // Zero minimum sizes let the button be laid out down to no length at all.
        theme.Setters.Add(new Setter(Layoutable.MinWidthProperty, 0d));
        theme.Setters.Add(new Setter(Layoutable.MinHeightProperty, 0d));
        theme.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale600")));
        theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<RepeatButton>((button, scope) =>
        {
            var border = new Border();
            // The bar keeps the button's set height and, being centered, sits mid-way when given
            // more vertical space.
            border[!Layoutable.HeightProperty] = new TemplateBinding(Layoutable.HeightProperty);
            border.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            border[!Border.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty);
            // A radius of 100 exceeds half of any small bar height, so the ends render fully
            // round.
            border.SetValue(Border.CornerRadiusProperty, new CornerRadius(100), BindingPriority.Template);
            return border;
        })));
        return theme;
    }

    private static ControlTheme CreateThumbTheme()
    {
        var theme = new ControlTheme(typeof(Thumb));
        theme.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("BrushPurple500")));
        // Clipping stays off because the ring's negative margin draws it outside the thumb's
        // bounds.
        theme.Setters.Add(new Setter(Visual.ClipToBoundsProperty, false));
        theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<Thumb>((thumb, scope) =>
        {
            var panel = new Panel();

            var ring = new Border { Name = "PART_Ring" };
            panel.Children.Add(ring);
            scope.Register("PART_Ring", ring);
            // A margin of -5 grows the ring by 5 on each side, so a 20 by 20 thumb gets a 30 by 30
            // ring.
            ring.SetValue(Layoutable.MarginProperty, new Thickness(-5), BindingPriority.Template);
            ring[!Border.BackgroundProperty] = new TemplateBinding(SliderHalo.RingBrushProperty);
            ring.SetValue(Border.CornerRadiusProperty, new CornerRadius(100), BindingPriority.Template);

            // The knob is added after the ring, so it draws on top of it.
            var knob = new Border { Name = "PART_Knob" };
            panel.Children.Add(knob);
            scope.Register("PART_Knob", knob);
            knob[!Border.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty);
            knob.SetValue(Border.CornerRadiusProperty, new CornerRadius(100), BindingPriority.Template);

            return panel;
        })));
        return theme;
    }
}

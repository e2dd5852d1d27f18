/*
 * Builds the control theme for SegmentedButtonItem in code. Base setters give the default
 * typography, a transparent background and border, 8px corners and a 48px minimum height. Nested
 * styles then override these by size class ("m", "s"), by pseudo-class state, and by a "compact"
 * class that carries its own size and state overrides. Three helpers build the selectors and
 * dynamic-resource brush setters used throughout. Border styles target the template part named
 * PART_Border, so the template from BuildSegmentedButtonItemTemplate must contain a Border with
 * that name for them to match.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme : Styles
{
    /// <summary>
    /// Creates a new theme on each call. The compact style is added after the plain size and state
    /// styles, so a control with both "compact" and "m" gets compactMedium's 32px minimum height
    /// rather than medium's 40px.
    /// </summary>
    private static ControlTheme BuildSegmentedButtonItemTheme()
    {
        ControlTheme theme = new ControlTheme(typeof(SegmentedButtonItem));
        theme.Add(new Setter(TemplatedControl.FontFamilyProperty, GlobalFonts.Montserrat));
        theme.Add(new Setter(TemplatedControl.FontSizeProperty, 16.0));
        theme.Add(new Setter(TemplatedControl.FontWeightProperty, FontWeight.Medium));
        theme.Add(new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(Colors.Transparent)));
        theme.Add(ResourceSetter(TemplatedControl.ForegroundProperty, "BrushGreyscale050"));
        // The 4px border stays transparent by default, so the focus style only recolors it and the
        // item's size does not change when focus becomes visible.
        theme.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(4.0)));
        theme.Add(new Setter(TemplatedControl.BorderBrushProperty, new ImmutableSolidColorBrush(Colors.Transparent)));
        theme.Add(new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(8.0)));
        theme.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(12.0, 6.0, 12.0, 6.0)));
        theme.Add(new Setter(Layoutable.MinHeightProperty, 48.0));
        theme.Add(new Setter(ContentControl.HorizontalContentAlignmentProperty, HorizontalAlignment.Center));
        theme.Add(new Setter(ContentControl.VerticalContentAlignmentProperty, VerticalAlignment.Center));
        theme.Add(new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Hand)));
        // Clears the default focus adorner; focus is shown by the PART_Border brush instead.
        theme.Add(new Setter(Control.FocusAdornerProperty, null));
        theme.Add(new Setter(TemplatedControl.TemplateProperty, BuildSegmentedButtonItemTemplate()));

        // Resolves to ^.m, so it applies only when the item carries the "m" class.
        Style medium = new Style { Selector = NestedClass("m") };
        medium.Add(new Setter(Layoutable.MinHeightProperty, 40.0));
        medium.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(12.0, 2.0, 12.0, 2.0)));
        theme.Add(medium);

        Style small = new Style { Selector = NestedClass("s") };
        small.Add(new Setter(Layoutable.MinHeightProperty, 32.0));
        small.Add(new Setter(TemplatedControl.FontSizeProperty, 14.0));
        small.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(8.0, 2.0, 8.0, 2.0)));
        theme.Add(small);

        // Resolves to ^:not(:selected):pointerover /template/ Border#PART_Border, so a selected
        // item keeps its background while hovered.
        Style hoverBorder = new Style
        {
            Selector = TemplateBorder(Selectors.Class(Selectors.Not(Selectors.Nesting(null), Selectors.Class(null, ":selected")), ":pointerover"))
        };
        hoverBorder.Add(ResourceSetter(Border.BackgroundProperty, "BrushGreyscale600"));
        theme.Add(hoverBorder);

        Style focusBorder = new Style { Selector = TemplateBorder(NestedClass(":focus-visible")) };
        focusBorder.Add(ResourceSetter(Border.BorderBrushProperty, "BrushPurple500"));
        theme.Add(focusBorder);

        // Besides greying the text, resets the hand cursor set above to an arrow.
        Style disabled = new Style { Selector = NestedClass(":disabled") };
        disabled.Add(ResourceSetter(TemplatedControl.ForegroundProperty, "BrushGreyscale500"));
        disabled.Add(new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Arrow)));
        theme.Add(disabled);

        Style selected = new Style { Selector = NestedClass(":selected") };
        selected.Add(ResourceSetter(TemplatedControl.ForegroundProperty, "BrushPurple050"));
        theme.Add(selected);

        // Compact variant: a thinner 2px border, smaller text and its own padding. Its nested
        // styles combine with this class, so they match only compact items.
        Style compact = new Style { Selector = NestedClass("compact") };
        compact.Add(new Setter(TemplatedControl.FontSizeProperty, 14.0));
        compact.Add(ResourceSetter(TemplatedControl.ForegroundProperty, "BrushGreyscale200"));
        compact.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(2.0)));
        compact.Add(new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(8.0)));
        compact.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(14.0, 9.0, 14.0, 9.0)));
        compact.Add(new Setter(Layoutable.MinHeightProperty, 40.0));

        // Nested under compact, so it resolves to ^.compact.m and overrides the radius, padding
        // and height of both the base and the plain "m" style.
        Style compactMedium = new Style { Selector = NestedClass("m") };
        compactMedium.Add(new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(7.0)));
        compactMedium.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(12.0, 5.0, 12.0, 5.0)));
        compactMedium.Add(new Setter(Layoutable.MinHeightProperty, 32.0));
        compact.Add(compactMedium);

        Style compactSmall = new Style { Selector = NestedClass("s") };
        compactSmall.Add(new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(6.0)));
        compactSmall.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(10.0, 1.0, 10.0, 1.0)));
        compactSmall.Add(new Setter(Layoutable.MinHeightProperty, 24.0));
        compact.Add(compactSmall);

        Style compactHover = new Style { Selector = NestedClass(":pointerover") };
        compactHover.Add(ResourceSetter(TemplatedControl.ForegroundProperty, "BrushGreyscale050"));
        compact.Add(compactHover);

        // Sets the hovered border back to transparent, undoing the grey hover background from
        // hoverBorder for compact items.
        Style compactHoverBorder = new Style { Selector = TemplateBorder(NestedClass(":pointerover")) };
        compactHoverBorder.Add(new Setter(Border.BackgroundProperty, new ImmutableSolidColorBrush(Colors.Transparent)));
        compact.Add(compactHoverBorder);

        Style compactFocusBorder = new Style { Selector = TemplateBorder(NestedClass(":focus-visible")) };
        compactFocusBorder.Add(ResourceSetter(Border.BorderBrushProperty, "BrushGreyscale600"));
        compact.Add(compactFocusBorder);

        Style compactSelected = new Style { Selector = NestedClass(":selected") };
        compactSelected.Add(ResourceSetter(TemplatedControl.ForegroundProperty, "BrushGreyscale050"));
        compact.Add(compactSelected);

        // Only compact items restyle their text while pressed; the base theme has no pressed
        // style.
        Style compactPressed = new Style { Selector = NestedClass(":pressed") };
        compactPressed.Add(ResourceSetter(TemplatedControl.ForegroundProperty, "BrushPurple200"));
        compact.Add(compactPressed);

        Style compactDisabled = new Style { Selector = NestedClass(":disabled") };
        compactDisabled.Add(ResourceSetter(TemplatedControl.ForegroundProperty, "BrushGreyscale500"));
        compact.Add(compactDisabled);

        theme.Add(compact);
        return theme;
    }

    /// <summary>
    /// Builds ^.className, where ^ is the control the enclosing theme or style matches.
    /// Pseudo-classes are passed with their colon, as in ":selected".
    /// </summary>
    private static Selector NestedClass(string className)
    {
        return Selectors.Class(Selectors.Nesting(null), className);
    }

    /// <summary>
    /// Turns an owner selector into a selector for the Border named PART_Border inside that owner's
    /// template. For example, NestedClass(":focus-visible") becomes ^:focus-visible /template/
    /// Border#PART_Border.
    /// </summary>
    private static Selector TemplateBorder(Selector owner)
    {
        return Selectors.Name(Selectors.OfType(Selectors.Template(owner), typeof(Border)), "PART_Border");
    }

    private static Setter ResourceSetter(AvaloniaProperty property, string resourceKey)
    {
        // Uses a dynamic resource, so the brush is looked up by key at runtime and updates when
        // the resource changes, such as on a theme variant switch.
        return new Setter(property, new DynamicResourceExtension(resourceKey));
    }
}

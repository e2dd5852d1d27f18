/*
 * Builds the Avalonia control theme for ActionRow: base setters for sizing, colors, cursor and
 * template, then nested styles for the pointer-over, pressed, focus-visible, disabled and "small"
 * states. The state styles reach into the generated template by part name (PART_IconBox,
 * PART_Chevron, PART_Layout, PART_Icon, PART_TitleRow), so those names must match what
 * BuildActionRowTemplate creates. Otherwise the selectors match nothing and the state styling is
 * lost without an error.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Styling;
using Belrirel.AvaloniaTheme.Responsive;

namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme : Styles
{
    /// <summary>
    /// Returns a fresh ControlTheme on each call. Setters added directly to the theme are the
    /// defaults, and the nested styles override them while their class or pseudo-class is present.
    /// </summary>
    private ControlTheme BuildActionRowTheme()
    {
        var theme = new ControlTheme(typeof(ActionRow));
        // The setter value comes from ResponsiveSizeClassSetters.Small; the "small" nested style
        // at the end applies only when the control has the "small" class.
        theme.Add(new Setter(ResponsiveSizing.BindClassesProperty, ResponsiveSizeClassSetters.Small));
        theme.Add(new Setter(TemplatedControl.FontFamilyProperty, GlobalFonts.Montserrat));
        theme.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch));
        theme.Add(new Setter(Layoutable.MinHeightProperty, 72d));
        theme.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(16, 12, 20, 12)));
        theme.Add(new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(16)));
        // Brushes set through DynamicResourceExtension are looked up by key from the control's
        // resources and follow later changes to that resource.
        theme.Add(new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale800")));
        theme.Add(new Setter(TemplatedControl.BorderBrushProperty, FindStaticResource("ActionCardSoftEdge")));
        theme.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(2)));
        theme.Add(new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Hand)));
        // With no focus adorner, keyboard focus is shown only by the border brush in the
        // :focus-visible style below.
        theme.Add(new Setter(Control.FocusAdornerProperty, null));
        theme.Add(new Setter(Visual.ClipToBoundsProperty, false));
        // Each template instantiation gets a new ThemeServices over this theme. The control
        // argument is ignored and only the name scope is passed on, which the nested PART_
        // selectors depend on.
        theme.Add(new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<ActionRow>((_, scope) => BuildActionRowTemplate(new ThemeServices(this), scope))));

        var pointerOver = new Style(s => s.Nesting().Class(":pointerover"));
        pointerOver.Add(new Setter(TemplatedControl.BackgroundProperty, FindStaticResource("BrushActionCardSurface")));
        pointerOver.Add(new Setter(TemplatedControl.BorderBrushProperty, new DynamicResourceExtension("BrushPurple500")));
        var pointerOverIconBox = new Style(s => s.Nesting().Template().OfType(typeof(Border)).Name("PART_IconBox"));
        pointerOverIconBox.Add(new Setter(Border.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale600")));
        pointerOver.Add(pointerOverIconBox);
        var pointerOverChevron = new Style(s => s.Nesting().Template().OfType(typeof(SingleToneSvg)).Name("PART_Chevron"));
        pointerOverChevron.Add(new Setter(SingleToneSvg.StrokeProperty, new DynamicResourceExtension("BrushGreyscale050")));
        pointerOver.Add(pointerOverChevron);
        theme.Add(pointerOver);

        // Pressed is added after pointer-over, so when both pseudo-classes are set, pressed's
        // background, border, icon box and chevron values take precedence.
        var pressed = new Style(s => s.Nesting().Class(":pressed"));
        pressed.Add(new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale900")));
        pressed.Add(new Setter(TemplatedControl.BorderBrushProperty, new DynamicResourceExtension("BrushPurple600")));
        var pressedIconBox = new Style(s => s.Nesting().Template().OfType(typeof(Border)).Name("PART_IconBox"));
        pressedIconBox.Add(new Setter(Border.BackgroundProperty, FindStaticResource("BrushActionCardSurface")));
        pressed.Add(pressedIconBox);
        var pressedChevron = new Style(s => s.Nesting().Template().OfType(typeof(SingleToneSvg)).Name("PART_Chevron"));
        pressedChevron.Add(new Setter(SingleToneSvg.StrokeProperty, new DynamicResourceExtension("BrushGreyscale200")));
        pressed.Add(pressedChevron);
        theme.Add(pressed);

        // Only the border changes, and because this style comes after pressed, a focused and
        // pressed row shows BrushPurple400 rather than BrushPurple600.
        var focusVisible = new Style(s => s.Nesting().Class(":focus-visible"));
        focusVisible.Add(new Setter(TemplatedControl.BorderBrushProperty, new DynamicResourceExtension("BrushPurple400")));
        theme.Add(focusVisible);

        // Added after the other state styles, so its border brush wins over hover, pressed and
        // focus, and the Arrow cursor replaces the base Hand cursor.
        var disabled = new Style(s => s.Nesting().Class(":disabled"));
        disabled.Add(new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Arrow)));
        disabled.Add(new Setter(Visual.OpacityProperty, 0.5));
        disabled.Add(new Setter(TemplatedControl.BorderBrushProperty, new DynamicResourceExtension("BrushGreyscale600")));
        theme.Add(disabled);

        // Compacts the base layout: MinHeight 72 becomes 64, padding (16,12,20,12) becomes a
        // uniform 12, and the corner radius 16 becomes 12.
        var small = new Style(s => s.Nesting().Class("small"));
        small.Add(new Setter(Layoutable.MinHeightProperty, 64d));
        small.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(12)));
        small.Add(new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(12)));
        var smallLayout = new Style(s => s.Nesting().Template().OfType(typeof(Grid)).Name("PART_Layout"));
        smallLayout.Add(new Setter(Grid.ColumnSpacingProperty, 10d));
        small.Add(smallLayout);
        var smallIconBox = new Style(s => s.Nesting().Template().OfType(typeof(Border)).Name("PART_IconBox"));
        smallIconBox.Add(new Setter(Layoutable.WidthProperty, 36d));
        smallIconBox.Add(new Setter(Layoutable.HeightProperty, 36d));
        small.Add(smallIconBox);
        var smallIcon = new Style(s => s.Nesting().Template().OfType(typeof(Avalonia.Svg.Skia.Svg)).Name("PART_Icon"));
        smallIcon.Add(new Setter(Layoutable.WidthProperty, 18d));
        smallIcon.Add(new Setter(Layoutable.HeightProperty, 18d));
        small.Add(smallIcon);
        var smallTitleRow = new Style(s => s.Nesting().Template().OfType(typeof(WrapPanel)).Name("PART_TitleRow"));
        smallTitleRow.Add(new Setter(WrapPanel.ItemSpacingProperty, 6d));
        small.Add(smallTitleRow);
        theme.Add(small);

        return theme;
    }
}

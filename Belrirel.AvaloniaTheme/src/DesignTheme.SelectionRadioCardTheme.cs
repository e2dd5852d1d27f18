/*
 * Builds the Avalonia control theme for SelectionRadioCard in code. BuildSelectionRadioCardTheme
 * sets base property values, attaches a template produced by BuildSelectionRadioCardTemplate, then
 * adds nested child styles for the size classes and the interaction pseudo-classes. Size styles
 * come from CreateSelectionRadioCardSizeStyle, which calls CreateSelectionRadioCardTextStyle for
 * the title and description text. Child styles reach into the template by type and name
 * (PART_Border, PART_DockPanel, PART_Title, PART_Description, PART_ContentPresenter), so the
 * template must create controls with those names and types or the styles match nothing. Brushes
 * use DynamicResourceExtension and are looked up by key at runtime, while padding, radius and glow
 * values come from FindStaticResource.
 */
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using Svg;
using Svg.Model;
using Svg.Transforms;
using Belrirel.AvaloniaTheme;

namespace Belrirel.AvaloniaTheme;
public partial class DesignTheme : Styles
{
    private ControlTheme BuildSelectionRadioCardTheme()
    {
        var theme = new ControlTheme(typeof(SelectionRadioCard));

        theme.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale100")));
        theme.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale700")));
        theme.Setters.Add(new Setter(TemplatedControl.PaddingProperty, FindStaticResource("SelectionCardLargePadding")));
        theme.Setters.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch));
        theme.Setters.Add(new Setter(ContentControl.VerticalContentAlignmentProperty, VerticalAlignment.Center));
        theme.Setters.Add(new Setter(ContentControl.HorizontalContentAlignmentProperty, HorizontalAlignment.Right));
        // Clearing the focus adorner removes the default focus rectangle; keyboard focus is shown
        // instead by the :focus-visible style further down.
        theme.Setters.Add(new Setter(Control.FocusAdornerProperty, null));
        theme.Setters.Add(new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Hand)));
        theme.Setters.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(2)));
        theme.Setters.Add(new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(16)));
        // Alpha is zero, so the 2-pixel border takes up layout space while invisible, and the
        // checked state only has to change the brush.
        theme.Setters.Add(new Setter(TemplatedControl.BorderBrushProperty, new ImmutableSolidColorBrush(0x00FFFFFFu)));
        // The template delegate runs for each SelectionRadioCard that the theme is applied to.
        theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<SelectionRadioCard>(BuildSelectionRadioCardTemplate)));

        // The "l" and "m" sizes share padding, radius and font sizes and differ only in height (72
        // against 64); "s" uses the small resources and a 12-point description.
        theme.Children.Add(CreateSelectionRadioCardSizeStyle("l", 72d, "SelectionCardLargePadding", "SelectionCardLargeCornerRadius", 16d, 14d));
        theme.Children.Add(CreateSelectionRadioCardSizeStyle("m", 64d, "SelectionCardLargePadding", "SelectionCardLargeCornerRadius", 16d, 14d));
        theme.Children.Add(CreateSelectionRadioCardSizeStyle("s", 56d, "SelectionCardSmallPadding", "SelectionCardSmallCornerRadius", 16d, 12d));

        // The "xs" style is built like the others and then extended. The :single-line child is
        // nested inside it, so its padding applies only when the control has both the xs class and
        // that pseudo-class.
        var extraSmall = CreateSelectionRadioCardSizeStyle("xs", 52d, "SelectionCardExtraSmallTwoLinePadding", "SelectionCardSmallCornerRadius", 14d, 12d);
        var singleLine = new Style(x => x.Nesting().Class(":single-line"));
        var singleLineBorder = new Style(x => x.Nesting().Template().OfType<Border>().Name("PART_Border"));
        singleLineBorder.Setters.Add(new Setter(Decorator.PaddingProperty, FindStaticResource("SelectionCardExtraSmallSingleLinePadding")));
        singleLine.Children.Add(singleLineBorder);
        singleLine.Children.Add(new Style(x => x.Nesting().Template().OfType<DockPanel>().Name("PART_DockPanel")));
        extraSmall.Children.Add(singleLine);
        theme.Children.Add(extraSmall);

        // Checked cards keep the resting background but get a purple border and a glow.
        var checkedBorder = new Style(x => x.Nesting().Class(":checked").Template().OfType<Border>().Name("PART_Border"));
        checkedBorder.Setters.Add(new Setter(Border.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale700")));
        checkedBorder.Setters.Add(new Setter(Border.BorderBrushProperty, new DynamicResourceExtension("BrushPurple500")));
        checkedBorder.Setters.Add(new Setter(Border.BoxShadowProperty, FindStaticResource("GlowMedium")));
        theme.Children.Add(checkedBorder);

        var pointerOverBorder = new Style(x => x.Nesting().Class(":pointerover").Template().OfType<Border>().Name("PART_Border"));
        pointerOverBorder.Setters.Add(new Setter(Border.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale600")));
        theme.Children.Add(pointerOverBorder);

        // When a card is both checked and under the pointer, the later pointerover style would set
        // background 600. This combined style repeats the checked setters and must stay after
        // pointerOverBorder so the checked look wins.
        var checkedPointerOverBorder = new Style(x => x.Nesting().Class(":checked").Class(":pointerover").Template().OfType<Border>().Name("PART_Border"));
        checkedPointerOverBorder.Setters.Add(new Setter(Border.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale700")));
        checkedPointerOverBorder.Setters.Add(new Setter(Border.BorderBrushProperty, new DynamicResourceExtension("BrushPurple500")));
        checkedPointerOverBorder.Setters.Add(new Setter(Border.BoxShadowProperty, FindStaticResource("GlowMedium")));
        theme.Children.Add(checkedPointerOverBorder);

        // Added after the hover styles so a pressed card, which is normally also under the
        // pointer, shows background 500. A checked, pressed card gets this background but keeps
        // the purple border from the checked styles, since this style sets no brush.
        var pressedBorder = new Style(x => x.Nesting().Class(":pressed").Template().OfType<Border>().Name("PART_Border"));
        pressedBorder.Setters.Add(new Setter(Border.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale500")));
        theme.Children.Add(pressedBorder);

        // The border thickens from 2 to 4 with a light grey brush, standing in for the cleared
        // focus adorner. Coming later, its background overrides the hover and pressed backgrounds
        // while focus is visible.
        var focusVisibleBorder = new Style(x => x.Nesting().Class(":focus-visible").Template().OfType<Border>().Name("PART_Border"));
        focusVisibleBorder.Setters.Add(new Setter(Border.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale700")));
        focusVisibleBorder.Setters.Add(new Setter(Border.BorderBrushProperty, new DynamicResourceExtension("BrushGreyscale400")));
        focusVisibleBorder.Setters.Add(new Setter(Border.BorderThicknessProperty, new Thickness(4)));
        theme.Children.Add(focusVisibleBorder);

        // Disabled is added last so its background overrides every earlier state, and it greys the
        // title, description and content text.
        var disabled = new Style(x => x.Nesting().Class(":disabled"));
        var disabledBorder = new Style(x => x.Nesting().Template().OfType<Border>().Name("PART_Border"));
        disabledBorder.Setters.Add(new Setter(Border.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale700")));
        disabled.Children.Add(disabledBorder);
        var disabledTitle = new Style(x => x.Nesting().Template().OfType<TextBlock>().Name("PART_Title"));
        disabledTitle.Setters.Add(new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale500")));
        disabled.Children.Add(disabledTitle);
        var disabledDescription = new Style(x => x.Nesting().Template().OfType<TextBlock>().Name("PART_Description"));
        disabledDescription.Setters.Add(new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale500")));
        disabled.Children.Add(disabledDescription);
        var disabledContent = new Style(x => x.Nesting().Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"));
        disabledContent.Setters.Add(new Setter(ContentPresenter.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale500")));
        disabled.Children.Add(disabledContent);
        theme.Children.Add(disabled);

        return theme;
    }

    /// <summary>
    /// Returns a style that matches a control with the given class and sets its height, the border
    /// padding and corner radius from resource keys, and the two text sizes. For example, "s" gives
    /// height 56, title 16 and description 12.
    /// </summary>
    private Style CreateSelectionRadioCardSizeStyle(string sizeClass, double height, string paddingKey, string cornerRadiusKey, double titleFontSize, double descriptionFontSize)
    {
        var sizeStyle = new Style(x => x.Nesting().Class(sizeClass));
        sizeStyle.Setters.Add(new Setter(Layoutable.HeightProperty, height));

        var border = new Style(x => x.Nesting().Template().OfType<Border>().Name("PART_Border"));
        border.Setters.Add(new Setter(Decorator.PaddingProperty, FindStaticResource(paddingKey)));
        border.Setters.Add(new Setter(Border.CornerRadiusProperty, FindStaticResource(cornerRadiusKey)));
        sizeStyle.Children.Add(border);

        sizeStyle.Children.Add(new Style(x => x.Nesting().Template().OfType<DockPanel>().Name("PART_DockPanel")));
        sizeStyle.Children.Add(CreateSelectionRadioCardTextStyle("PART_Title", titleFontSize));
        sizeStyle.Children.Add(CreateSelectionRadioCardTextStyle("PART_Description", descriptionFontSize));
        return sizeStyle;
    }

    /// <summary>
    /// Builds the font style for one named TextBlock. Both the title and the description get
    /// semi-bold weight, and only the size differs.
    /// </summary>
    private static Style CreateSelectionRadioCardTextStyle(string partName, double fontSize)
    {
        // Descendant matches at any depth, but the TextBlock must sit somewhere inside
        // PART_DockPanel in the template for this selector to reach it.
        var textStyle = new Style(x => x.Nesting().Template().OfType<DockPanel>().Name("PART_DockPanel").Descendant().OfType<TextBlock>().Name(partName));
        textStyle.Setters.Add(new Setter(TextBlock.FontSizeProperty, fontSize));
        textStyle.Setters.Add(new Setter(TextBlock.FontWeightProperty, FontWeight.SemiBold));
        return textStyle;
    }
}

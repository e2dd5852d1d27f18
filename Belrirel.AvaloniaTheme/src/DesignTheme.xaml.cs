/*
 * Builds, in code, the visual tree for a radio-style toggle template: a round glyph on the left
 * and the control's content on the right. Every named part is registered in the caller's name
 * scope so it can be found by name once the template is applied. The template bindings read the
 * templated control's properties, so the checked dot follows IsChecked and the label follows
 * Content.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme : Styles
{
    /// <summary>
    /// Each call returns a new tree, so every templated control gets its own parts. The nameScope
    /// passed in should be the template's scope, or lookups of the PART_ names will miss these
    /// parts.
    /// </summary>
    private static Control BuildRadioIndicatorTemplate(INameScope nameScope)
    {
        // The Auto column is only as wide as the glyph panel and the Star column takes the rest
        // for the content. The background is bound here so the whole row, gaps included, shows the
        // control's background.
        return new Grid
        {
            [!Panel.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty),
            ColumnDefinitions = [new ColumnDefinition(0, GridUnitType.Auto), new ColumnDefinition(1, GridUnitType.Star)],
            Children =
                {
                    new Panel
                    {
                        // A Panel overlays its children in order, so the halo is drawn under the
                        // 16-pixel ring and the ring under the 8-pixel dot. Fixed-size children
                        // are centred within it.
                        Name = "PART_GlyphPanel",
                        VerticalAlignment = VerticalAlignment.Center,
                        Children =
                        {
                            new Ellipse
                            {
                                // The halo has no fixed size, so it fills whatever size the panel
                                // arranges it to, which the 16-pixel ring sets here.
                                Name = "PART_OuterHalo",
                                Fill = new ImmutableSolidColorBrush(0xffffff)
                            }.RegisterInNameScope(nameScope),
                            new Ellipse
                            {
                                Name = "PART_Ring",
                                Width = 16,
                                Height = 16,
                                Fill = new ImmutableSolidColorBrush(0xffffff),
                                [!Shape.StrokeProperty] = new DynamicResourceExtension("BrushGreyscale400"),
                                StrokeThickness = 2
                            }.RegisterInNameScope(nameScope),
                            new Ellipse
                            {
                                Name = "PART_CheckGlyph",
                                Width = 8,
                                Height = 8,
                                [!Shape.FillProperty] = new DynamicResourceExtension("BrushPurple500"),
                                [!Visual.IsVisibleProperty] = new TemplateBinding(ToggleButton.IsCheckedProperty),
                            }.RegisterInNameScope(nameScope)
                        }
                    }.RegisterInNameScope(nameScope),
                    new ContentPresenter
                    {
                        Name = "PART_ContentPresenter",
                        [Grid.ColumnProperty] = 1,
                        [!Layoutable.HorizontalAlignmentProperty] = new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty),
                        [!Layoutable.VerticalAlignmentProperty] = new TemplateBinding(ContentControl.VerticalContentAlignmentProperty),
                        [!ContentPresenter.ContentProperty] = new TemplateBinding(ContentControl.ContentProperty),
                        [!ContentPresenter.ContentTemplateProperty] = new TemplateBinding(ContentControl.ContentTemplateProperty),
                        [!Visual.IsVisibleProperty] = new TemplateBinding(ContentControl.ContentProperty) { Converter = Avalonia.Data.Converters.ObjectConverters.IsNotNull },
                        [ContentPresenter.RecognizesAccessKeyProperty] = true,
                        [!TextBlock.ForegroundProperty] = new TemplateBinding(TemplatedControl.ForegroundProperty),
                        [ContentPresenter.TextWrappingProperty] = TextWrapping.Wrap
                    }.RegisterInNameScope(nameScope)
                }
        };
    }
}

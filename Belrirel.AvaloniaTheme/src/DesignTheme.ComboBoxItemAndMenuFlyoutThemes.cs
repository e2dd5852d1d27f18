/*
 * Builds control themes in code for combo box items and for the presenter that hosts menu flyouts,
 * plus small shared helpers for key-gesture text and two open stroke geometries. Each theme is a
 * ControlTheme subclass whose constructor sets its base setters first and then adds nested styles
 * that react to a class or pseudo-class. The item theme's nested styles reach into the template by
 * finding the presenter through the name it registers, so that name and the selectors must stay in
 * step. The flyout presenter theme sets its look here and leaves building its visual tree to a
 * separate method.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Converters;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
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
    /// A fresh converter is created on each call, so callers never share one instance.
    /// </summary>
    public static PlatformKeyGestureConverter KeyGestureConverter() => new PlatformKeyGestureConverter();

    /// <summary>
    /// Theme for combo box items: a single ContentPresenter draws the item, and the nested styles
    /// below recolour it by state.
    /// </summary>
    public sealed class ComboBoxItemTheme : ControlTheme
    {
        public ComboBoxItemTheme()
        {
            TargetType = typeof(Avalonia.Controls.ComboBoxItem);
            Setters.Add(new Setter
            {
                Property = TemplatedControl.ForegroundProperty,
                Value = new DynamicResourceExtension("BrushGreyscale050")
            });

            // The brush value is read as ARGB, so the alpha byte of 0xFFFFFF is zero and this
            // background draws nothing until a state style replaces it.
            Setters.Add(new Setter { Property = TemplatedControl.BackgroundProperty, Value = new ImmutableSolidColorBrush(0xFFFFFF) });
            Setters.Add(new Setter { Property = TemplatedControl.PaddingProperty, Value = new Thickness(16, 4, 16, 4) });
            Setters.Add(new Setter { Property = Layoutable.MinHeightProperty, Value = 32d });
            Setters.Add(new Setter { Property = TemplatedControl.FontFamilyProperty, Value = GlobalFonts.Montserrat });
            Setters.Add(new Setter { Property = TemplatedControl.FontSizeProperty, Value = 16d });
            Setters.Add(new Setter { Property = TemplatedControl.FontWeightProperty, Value = FontWeight.Medium });
            Setters.Add(new Setter { Property = ContentControl.HorizontalContentAlignmentProperty, Value = HorizontalAlignment.Left });
            Setters.Add(new Setter { Property = InputElement.CursorProperty, Value = new Cursor(StandardCursorType.Hand) });
            // The presenter is registered in the template's name scope so that the nested styles,
            // which select it by type and by the name PART_ContentPresenter, can reach it.
            // Renaming it in one place without the other makes those styles match nothing.
            Setters.Add(new Setter
            {
                Property = TemplatedControl.TemplateProperty,
                Value = new FuncControlTemplate<Avalonia.Controls.ComboBoxItem>((_, scope) =>
                    new ContentPresenter
                    {
                        Name = "PART_ContentPresenter",
                        [!ContentPresenter.PaddingProperty] = new TemplateBinding(TemplatedControl.PaddingProperty),
                        [!ContentPresenter.HorizontalContentAlignmentProperty] = new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty),
                        [!ContentPresenter.VerticalContentAlignmentProperty] = new TemplateBinding(ContentControl.VerticalContentAlignmentProperty),
                        [!ContentPresenter.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty),
                        [!ContentPresenter.ContentProperty] = new TemplateBinding(ContentControl.ContentProperty),
                        [!ContentPresenter.ContentTemplateProperty] = new TemplateBinding(ContentControl.ContentTemplateProperty),
                        [!ContentPresenter.ForegroundProperty] = new TemplateBinding(TemplatedControl.ForegroundProperty)
                    }.RegisterInNameScope(scope))
            });
            // Items with the class "m" get a taller row: vertical padding rises from 4 to 8 and
            // the minimum height from 32 to 40.
            Add(new Style(static s => s.Nesting().Class("m"))
            {
                Setters =
                {
                    new Setter { Property = TemplatedControl.PaddingProperty, Value = new Thickness(16, 8, 16, 8) },
                    new Setter { Property = Layoutable.MinHeightProperty, Value = 40d }
                }
            });

            // Hover changes only the presenter's background. The item's own Background setter
            // stays as it is.
            Add(new Style(static s => s.Nesting().Class(":pointerover").Template().OfType(typeof(ContentPresenter)).Name("PART_ContentPresenter"))
            {
                Setters =
                {
                    new Setter { Property = ContentPresenter.BackgroundProperty, Value = new DynamicResourceExtension("BrushGreyscale800") }
                }
            });

            Add(new Style(static s => s.Nesting().Class(":selected").Template().OfType(typeof(ContentPresenter)).Name("PART_ContentPresenter"))
            {
                Setters =
                {
                    new Setter { Property = ContentPresenter.BackgroundProperty, Value = new DynamicResourceExtension("BrushGreyscale600") }
                }
            });

            // With both :selected and :pointerover active, this style keeps the selected shade, so
            // hovering a selected item does not switch it to the hover colour.
            Add(new Style(static s => s.Nesting().Class(":selected").Class(":pointerover").Template().OfType(typeof(ContentPresenter)).Name("PART_ContentPresenter"))
            {
                Setters =
                {
                    new Setter { Property = ContentPresenter.BackgroundProperty, Value = new DynamicResourceExtension("BrushGreyscale600") }
                }
            });

            // A disabled item only changes the text colour, and its background is left to the
            // other styles.
            Add(new Style(static s => s.Nesting().Class(":disabled").Template().OfType(typeof(ContentPresenter)).Name("PART_ContentPresenter"))
            {
                Setters =
                {
                    new Setter { Property = ContentPresenter.ForegroundProperty, Value = new DynamicResourceExtension("BrushGreyscale600") }
                }
            });

            // Header rows are made compact and not clickable in look: the minimum height drops to
            // 0, the text is smaller and semibold, the top padding is larger, and the cursor
            // returns to an arrow.
            Add(new Style(static s => s.Nesting().Class(":header"))
            {
                Setters =
                {
                    new Setter { Property = TemplatedControl.PaddingProperty, Value = new Thickness(16, 12, 16, 4) },
                    new Setter { Property = Layoutable.MinHeightProperty, Value = 0d },
                    new Setter { Property = TemplatedControl.FontSizeProperty, Value = 12d },
                    new Setter { Property = TemplatedControl.FontWeightProperty, Value = FontWeight.SemiBold },
                    new Setter { Property = InputElement.CursorProperty, Value = new Cursor(StandardCursorType.Arrow) }
                },
                Children =
                {
                    new Style(static s => s.Nesting().Template().OfType(typeof(ContentPresenter)).Name("PART_ContentPresenter"))
                    {
                        // This child style sets the presenter's background and foreground again,
                        // which keeps header rows from taking on the hover or selected shades.
                        Setters =
                        {
                            new Setter { Property = ContentPresenter.BackgroundProperty, Value = new ImmutableSolidColorBrush(0xFFFFFF) },
                            new Setter { Property = ContentPresenter.ForegroundProperty, Value = new DynamicResourceExtension("BrushGreyscale400") }
                        }
                    }
                }
            });
        }
    }

    /// <summary>
    /// Each call parses the path again and returns a new geometry. The path is an open chevron that
    /// points right, from (2,2) to (8,8) and back to (2,14).
    /// </summary>
    public static StreamGeometry CheckedIconGeometry()
    {
        return StreamGeometry.Parse("M2,2 L8,8 L2,14");
    }

    /// <summary>
    /// The check mark is an open two-segment stroke, (2,8) to (6,12) to (14,4). It has no fill
    /// area, so it is only visible when stroked.
    /// </summary>
    public static StreamGeometry CheckGeometry()
    {
        return StreamGeometry.Parse("M2,8 L6,12 L14,4");
    }

    /// <summary>
    /// Theme for the popup surface of a menu flyout. The visual tree comes from
    /// BuildMenuFlyoutPresenterTemplate.
    /// </summary>
    public sealed class MenuFlyoutPresenterTheme : ControlTheme
    {
        public MenuFlyoutPresenterTheme()
        {
            TargetType = typeof(Avalonia.Controls.MenuFlyoutPresenter);
            Setters.Add(new Setter { Property = TemplatedControl.BackgroundProperty, Value = new DynamicResourceExtension("BrushGreyscale700") });
            Setters.Add(new Setter { Property = TemplatedControl.BorderBrushProperty, Value = new DynamicResourceExtension("BrushGreyscale600") });
            Setters.Add(new Setter { Property = TemplatedControl.BorderThicknessProperty, Value = new Thickness(2, 2, 2, 2) });
            Setters.Add(new Setter { Property = TemplatedControl.CornerRadiusProperty, Value = new CornerRadius(16, 16, 16, 16) });
            Setters.Add(new Setter { Property = TemplatedControl.PaddingProperty, Value = new Thickness(0, 8, 0, 8) });
            // The outer margin leaves space between the popup edge and the rounded border, with
            // more space below the menu than above it.
            Setters.Add(new Setter { Property = Layoutable.MarginProperty, Value = new Thickness(12, 4, 12, 12) });
            Setters.Add(new Setter { Property = InputElement.CursorProperty, Value = new Cursor(StandardCursorType.Arrow) });
            // Horizontal scrolling is disabled so items are laid out to the viewport width.
            // Vertical scrolling appears only when the items overflow the available height.
            Setters.Add(new Setter { Property = ScrollViewer.HorizontalScrollBarVisibilityProperty, Value = ScrollBarVisibility.Disabled });
            Setters.Add(new Setter { Property = ScrollViewer.VerticalScrollBarVisibilityProperty, Value = ScrollBarVisibility.Auto });
            Setters.Add(new Setter { Property = ScrollBarOptions.PlacementProperty, Value = ScrollBarPlacement.Overlay });
            Setters.Add(new Setter { Property = TemplatedControl.TemplateProperty, Value = new FuncControlTemplate<Avalonia.Controls.MenuFlyoutPresenter>(BuildMenuFlyoutPresenterTemplate) });
        }
    }
}

/*
 * Builds the control theme for ComboBoxItem from a fixed set of base setters, a template made of a
 * single content presenter, and nested styles that restyle that presenter for each state.
 * Build_120 creates the theme and hands Build_121 to a FuncControlTemplate, which calls it
 * whenever an item's template is applied. The state styles reach into the template through the
 * PART_ContentPresenter name, so the name registered in Build_121 and the name in each selector
 * must stay equal. Brushes come from dynamic resources, so they follow whatever the resource
 * dictionaries hold at run time.
 */
using System;

using Avalonia;
using Avalonia.Controls;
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

namespace Belrirel.AvaloniaTheme
{
    public partial class DesignTheme : global::Avalonia.Styling.Styles
    {
        private partial class XamlClosure_4
        {
            public static object? Build_120(global::System.IServiceProvider provider)
            {
                ControlTheme theme = new ControlTheme(typeof(ComboBoxItem));

                theme.Setters.Add(new Setter
                {
                    Property = TemplatedControl.ForegroundProperty,
                    Value = new DynamicResourceExtension("BrushGreyscale050")
                });
                // The top (alpha) byte of this ARGB value is zero, so the default background is
                // fully transparent, and an idle item shows whatever lies behind it until a state
                // style below paints the presenter.
                theme.Setters.Add(new Setter
                {
                    Property = TemplatedControl.BackgroundProperty,
                    Value = new ImmutableSolidColorBrush(0x00FFFFFFu)
                });
                theme.Setters.Add(new Setter
                {
                    Property = TemplatedControl.PaddingProperty,
                    Value = new Thickness(16d, 4d, 16d, 4d)
                });
                theme.Setters.Add(new Setter
                {
                    Property = Layoutable.MinHeightProperty,
                    Value = 32d
                });
                theme.Setters.Add(new Setter
                {
                    Property = TemplatedControl.FontFamilyProperty,
                    Value = GlobalFonts.Montserrat
                });
                theme.Setters.Add(new Setter
                {
                    Property = TemplatedControl.FontSizeProperty,
                    Value = 16d
                });
                theme.Setters.Add(new Setter
                {
                    Property = TemplatedControl.FontWeightProperty,
                    Value = FontWeight.Medium
                });
                theme.Setters.Add(new Setter
                {
                    Property = ContentControl.HorizontalContentAlignmentProperty,
                    Value = HorizontalAlignment.Stretch
                });
                theme.Setters.Add(new Setter
                {
                    Property = InputElement.CursorProperty,
                    Value = new Cursor(StandardCursorType.Hand)
                });
                // FuncControlTemplate calls Build_121 once for each item whose template is
                // applied, so every item gets its own presenter.
                theme.Setters.Add(new Setter
                {
                    Property = TemplatedControl.TemplateProperty,
                    Value = new FuncControlTemplate<ComboBoxItem>(Build_121)
                });

                // Matches an item that also carries the class m. Its setters replace the base
                // padding and height: vertical padding 4 becomes 8 and minimum height 32 becomes
                // 40, while the horizontal 16 stays.
                Style sizeM = new Style
                {
                    Selector = Selectors.Class(Selectors.Nesting(null), "m")
                };
                sizeM.Setters.Add(new Setter
                {
                    Property = TemplatedControl.PaddingProperty,
                    Value = new Thickness(16d, 8d, 16d, 8d)
                });
                sizeM.Setters.Add(new Setter
                {
                    Property = Layoutable.MinHeightProperty,
                    Value = 40d
                });
                theme.Children.Add(sizeM);

                // Targets the presenter inside the template rather than the item itself, so the
                // hover brush is set on the presenter in place of the Background that the template
                // binds down from the item.
                Style pointerOver = new Style
                {
                    Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.Nesting(null), ":pointerover")), typeof(ContentPresenter)), "PART_ContentPresenter")
                };
                pointerOver.Setters.Add(new Setter
                {
                    Property = ContentPresenter.BackgroundProperty,
                    Value = new DynamicResourceExtension("BrushGreyscale800")
                });
                theme.Children.Add(pointerOver);

                Style selected = new Style
                {
                    Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.Nesting(null), ":selected")), typeof(ContentPresenter)), "PART_ContentPresenter")
                };
                selected.Setters.Add(new Setter
                {
                    Property = ContentPresenter.BackgroundProperty,
                    Value = new DynamicResourceExtension("BrushGreyscale600")
                });
                theme.Children.Add(selected);

                // Matches when both pseudo-classes apply at once. It restates BrushGreyscale600 so
                // that a selected item under the pointer keeps the selected brush instead of the
                // hover one.
                Style selectedPointerOver = new Style
                {
                    Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.Class(Selectors.Nesting(null), ":selected"), ":pointerover")), typeof(ContentPresenter)), "PART_ContentPresenter")
                };
                selectedPointerOver.Setters.Add(new Setter
                {
                    Property = ContentPresenter.BackgroundProperty,
                    Value = new DynamicResourceExtension("BrushGreyscale600")
                });
                theme.Children.Add(selectedPointerOver);

                // Only the presenter's foreground changes when the item is disabled. The
                // background and the other base setters stay as they are.
                Style disabled = new Style
                {
                    Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.Nesting(null), ":disabled")), typeof(ContentPresenter)), "PART_ContentPresenter")
                };
                disabled.Setters.Add(new Setter
                {
                    Property = ContentPresenter.ForegroundProperty,
                    Value = new DynamicResourceExtension("BrushGreyscale600")
                });
                theme.Children.Add(disabled);

                return theme;
            }

            /// <summary>
            /// The template calls this for one item. Registering the presenter in the scope lets
            /// name-based lookups and the PART_ContentPresenter selectors above find it.
            /// </summary>
            public static Control Build_121(ComboBoxItem item, INameScope scope)
            {
                ContentPresenter presenter = new ContentPresenter();
                presenter.Name = "PART_ContentPresenter";
                scope.Register("PART_ContentPresenter", presenter);
                // Each template binding forwards one item property to the presenter. This way the
                // padding, alignments, brushes, content and content template set by the theme or
                // on the item show up in what is drawn. A property dropped from this list would no
                // longer reach the presenter.
                presenter[!ContentPresenter.PaddingProperty] = new TemplateBinding(TemplatedControl.PaddingProperty);
                presenter[!ContentPresenter.HorizontalContentAlignmentProperty] = new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty);
                presenter[!ContentPresenter.VerticalContentAlignmentProperty] = new TemplateBinding(ContentControl.VerticalContentAlignmentProperty);
                presenter[!ContentPresenter.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty);
                presenter[!ContentPresenter.ContentProperty] = new TemplateBinding(ContentControl.ContentProperty);
                presenter[!ContentPresenter.ContentTemplateProperty] = new TemplateBinding(ContentControl.ContentTemplateProperty);
                presenter[!ContentPresenter.ForegroundProperty] = new TemplateBinding(TemplatedControl.ForegroundProperty);
                // The presenter is the item's whole visual tree, with no border or panel wrapped
                // around it.
                return presenter;
            }
        }
    }
}

/*
 * Builds, in code, the visual tree of a text-input control template with a drop-down list of
 * options. The tree is a fixed-height border holding a scroll viewer, which stacks a placeholder,
 * a mirror text block and the real text presenter in one cell. A popup anchored below the border
 * lists the options. Build creates each element, registers it in the supplied name scope under its
 * PART_ name, and ties its properties to the owner through template bindings or theme resources.
 * Each SizeMarkOption item in the popup is built by BuildOption.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using Belrirel.AvaloniaTheme;
namespace Belrirel.AvaloniaControls;

partial class IxbeToTheme : global::Avalonia.Styling.Styles
{
    private static partial class SizeMarkInputTemplate
    {
        /// <summary>
        /// Returns a new root Panel on each call. The owner is read directly only to look up the
        /// option container theme; every other owner value arrives through template bindings.
        /// </summary>
        public static Control Build(TemplatedControl owner, INameScope scope)
        {
            var root = new Panel();

            var border = new Border { Name = "PART_BorderElement" };
            root.Children.Add(border);
            scope.Register("PART_BorderElement", border);
            // The height is fixed at 32 regardless of content, so multi-line text does not grow
            // the field.
            border.SetValue(Layoutable.HeightProperty, 32d, BindingPriority.Template);
            border.Bind(Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty));
            border.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty));
            border.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty));
            border.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty));
            border.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty));

            var scrollViewer = new ScrollViewer { Name = "PART_ScrollViewer" };
            border.Child = scrollViewer;
            scope.Register("PART_ScrollViewer", scrollViewer);
            // Centers the scroll viewer inside the 32-high border, so a shorter text line sits in
            // the middle rather than at the top.
            scrollViewer.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            scrollViewer.Bind(ScrollViewer.HorizontalScrollBarVisibilityProperty, new TemplateBinding(ScrollViewer.HorizontalScrollBarVisibilityProperty));
            scrollViewer.Bind(ScrollViewer.VerticalScrollBarVisibilityProperty, new TemplateBinding(ScrollViewer.VerticalScrollBarVisibilityProperty));

            // A Panel places all children in the same cell, and later children draw on top. The
            // order is therefore placeholder, then mirror, then presenter, with the presenter
            // topmost.
            var textPanel = new Panel();
            scrollViewer.Content = textPanel;

            var placeholder = new TextBlock { Name = "PART_Placeholder" };
            textPanel.Children.Add(placeholder);
            scope.Register("PART_Placeholder", placeholder);
            placeholder.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            // The placeholder font is fixed here, while the mirror below follows the owner's
            // FontFamily.
            placeholder.SetValue(TextBlock.FontFamilyProperty, GlobalFonts.Montserrat, BindingPriority.Template);
            placeholder.Bind(TextBlock.FontSizeProperty, new TemplateBinding(TemplatedControl.FontSizeProperty));
            // The resource observable re-resolves the brush when the theme's resources change, so
            // the placeholder color follows theme switches.
            placeholder.Bind(TextBlock.ForegroundProperty, placeholder.GetResourceObservable("BrushGreyscale500"), BindingPriority.Template);
            // The converter turns Text into a visibility flag: null or "" shows the placeholder,
            // and "a" hides it.
            placeholder.Bind(Visual.IsVisibleProperty, new TemplateBinding(TextBox.TextProperty) { Converter = StringConverters.IsNullOrEmpty });
            placeholder.Bind(TextBlock.TextProperty, new TemplateBinding(TextBox.PlaceholderTextProperty));

            // The mirror receives font family, size, weight, foreground and letter spacing from
            // the owner. No Text binding is set on it in this method.
            var mirror = new TextBlock { Name = "PART_Mirror" };
            textPanel.Children.Add(mirror);
            scope.Register("PART_Mirror", mirror);
            mirror.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            mirror.Bind(TextBlock.FontFamilyProperty, new TemplateBinding(TemplatedControl.FontFamilyProperty));
            mirror.Bind(TextBlock.FontSizeProperty, new TemplateBinding(TemplatedControl.FontSizeProperty));
            mirror.Bind(TextBlock.FontWeightProperty, new TemplateBinding(TemplatedControl.FontWeightProperty));
            mirror.Bind(TextBlock.ForegroundProperty, new TemplateBinding(TemplatedControl.ForegroundProperty));
            mirror.Bind(TextBlock.LetterSpacingProperty, new TemplateBinding(TemplatedControl.LetterSpacingProperty));

            var presenter = new TextPresenter { Name = "PART_TextPresenter" };
            textPanel.Children.Add(presenter);
            scope.Register("PART_TextPresenter", presenter);
            presenter.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            presenter.Bind(TextPresenter.CaretBrushProperty, new TemplateBinding(TextBox.CaretBrushProperty));
            presenter.Bind(TextPresenter.CaretIndexProperty, new TemplateBinding(TextBox.CaretIndexProperty));
            presenter.Bind(TextPresenter.SelectionBrushProperty, new TemplateBinding(TextBox.SelectionBrushProperty));
            presenter.Bind(TextPresenter.SelectionEndProperty, new TemplateBinding(TextBox.SelectionEndProperty));
            presenter.Bind(TextPresenter.SelectionForegroundBrushProperty, new TemplateBinding(TextBox.SelectionForegroundBrushProperty));
            presenter.Bind(TextPresenter.SelectionStartProperty, new TemplateBinding(TextBox.SelectionStartProperty));
            // TwoWay carries edits made in the presenter back to the TextBox's Text property.
            presenter.Bind(TextPresenter.TextProperty, new TemplateBinding(TextBox.TextProperty) { Mode = BindingMode.TwoWay });
            // Alpha byte 0x00 makes the presenter's glyphs fully transparent. The caret and
            // selection are still drawn with their own bound brushes.
            presenter.SetValue(TextElement.ForegroundProperty, new ImmutableSolidColorBrush(Color.FromUInt32(0x00FFFFFF)), BindingPriority.Template);

            var menu = new Popup { Name = "PART_Menu" };
            root.Children.Add(menu);
            scope.Register("PART_Menu", menu);
            // A -12 offset with bottom-left-edge placement starts the popup 12 to the left of the
            // border and 4 below it.
            menu.SetValue(Popup.HorizontalOffsetProperty, -12d, BindingPriority.Template);
            menu.SetValue(Popup.PlacementProperty, PlacementMode.BottomEdgeAlignedLeft, BindingPriority.Template);
            menu.SetValue(Popup.PlacementTargetProperty, border, BindingPriority.Template);
            menu.SetValue(Popup.VerticalOffsetProperty, 4d, BindingPriority.Template);

            var menuSurface = new Border { Name = "PART_MenuSurface" };
            menu.Child = menuSurface;
            scope.Register("PART_MenuSurface", menuSurface);
            // MinWidth follows the border's measured width, so the menu is never narrower than the
            // input and updates when the input is resized.
            menuSurface.Bind(Layoutable.MinWidthProperty, new Binding("Bounds.Width") { Source = border });
            // The left margin of 12 cancels the popup's -12 horizontal offset, so the surface's
            // edge lines up with the border. The outer margins leave room for the shadow defined
            // below, which has a 10 vertical offset and a 28 blur.
            menuSurface.SetValue(Layoutable.MarginProperty, new Thickness(12, 0, 12, 20), BindingPriority.Template);
            menuSurface.SetValue(Decorator.PaddingProperty, new Thickness(4), BindingPriority.Template);
            menuSurface.Bind(Border.BackgroundProperty, menuSurface.GetResourceObservable("BrushTextFieldBorder"), BindingPriority.Template);
            // Alpha 0x1A is 26 of 255, roughly 10% opacity, giving a faint outline.
            menuSurface.SetValue(Border.BorderBrushProperty, new ImmutableSolidColorBrush(Color.FromUInt32(0x1AF0F0F4)), BindingPriority.Template);
            menuSurface.SetValue(Border.BorderThicknessProperty, new Thickness(1), BindingPriority.Template);
            menuSurface.SetValue(Border.BoxShadowProperty, BoxShadows.Parse("0 10 28 0 #73000000"), BindingPriority.Template);
            menuSurface.SetValue(Border.CornerRadiusProperty, new CornerRadius(8), BindingPriority.Template);

            var options = new ItemsControl { Name = "PART_Options" };
            menuSurface.Child = options;
            scope.Register("PART_Options", options);
            // Lets grids inside option items that use SharedSizeGroup share column widths, so
            // columns line up across rows.
            options.SetValue(Grid.IsSharedSizeScopeProperty, true, BindingPriority.Template);
            // The theme is looked up once, from the owner, at build time. If the resource is
            // missing or is not a ControlTheme, the cast yields null and containers keep their
            // default theme.
            options.SetValue(ItemsControl.ItemContainerThemeProperty, owner.FindResource("SizeMarkOptionTheme") as ControlTheme, BindingPriority.Template);
            // The template matches only SizeMarkOption items. Each item, with its own scope, is
            // handed to BuildOption.
            options.SetValue(
                ItemsControl.ItemTemplateProperty,
                new FuncDataTemplate<SizeMarkOption>((option, optionScope) => BuildOption(option, optionScope)),
                BindingPriority.Template);

            // The popup is a sibling of the border under the root panel, so it stays in the
            // control's tree while it renders above other content.
            return root;
        }
    }
}

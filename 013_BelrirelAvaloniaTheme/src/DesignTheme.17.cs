using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme
{
    public partial class DesignTheme : Styles
    {
        public DesignTheme()
        {
            InitializeComponent();
        }

        private static FuncControlTemplate<TabControl> CreateTabControlTemplate()
        {
            return new FuncControlTemplate<TabControl>((control, scope) =>
            {
                var root = new DockPanel();

                var itemsPresenter = new ItemsPresenter();
                // The strip is added before the content presenter, so the content, as the last
                // DockPanel child, fills whatever space the strip leaves.
                root.Children.Add(itemsPresenter);
                itemsPresenter.Name = "PART_ItemsPresenter";
                // The styles in BuildSecondaryTabControlTheme select these parts by name, so
                // renaming either part breaks them.
                scope.Register("PART_ItemsPresenter", itemsPresenter);
                // Template priority rather than a local value, so the "vertical" and
                // bottom-placement styles below, which are triggered styles, can override the dock
                // and the panel.
                itemsPresenter.SetValue(DockPanel.DockProperty, Dock.Top, BindingPriority.Template);
                itemsPresenter.SetValue(ItemsPresenter.ItemsPanelProperty, new FuncTemplate<Panel?>(CreateTabStripPanel), BindingPriority.Template);

                var contentPresenter = new ContentPresenter();
                root.Children.Add(contentPresenter);
                contentPresenter.Name = "PART_SelectedContentHost";
                scope.Register("PART_SelectedContentHost", contentPresenter);
                // Padding becomes the content margin; the secondary theme sets it to 0.
                contentPresenter.Bind(Layoutable.MarginProperty, new TemplateBinding(TemplatedControl.PaddingProperty));
                contentPresenter.Bind(ContentPresenter.HorizontalContentAlignmentProperty, new TemplateBinding(TabControl.HorizontalContentAlignmentProperty));
                contentPresenter.Bind(ContentPresenter.VerticalContentAlignmentProperty, new TemplateBinding(TabControl.VerticalContentAlignmentProperty));
                contentPresenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(TabControl.SelectedContentProperty));
                contentPresenter.Bind(ContentPresenter.ContentTemplateProperty, new TemplateBinding(TabControl.SelectedContentTemplateProperty));

                return root;
            });
        }

        private static Panel CreateTabStripPanel()
        {
            // The "vertical" style matches this panel as a StackPanel; another panel type would
            // stop it rotating.
            var panel = new StackPanel();
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal, BindingPriority.Template);
            panel.SetValue(StackPanel.SpacingProperty, 4d, BindingPriority.Template);
            return panel;
        }

        private ControlTheme BuildSecondaryTabControlTheme()
        {
            var theme = new ControlTheme(typeof(BelrirelSecondaryTabControl));
            // Alpha 0x00 makes this fully transparent.
            theme.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFFu)));
            theme.Setters.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(0)));

            // If the resource is not found, itemTheme stays null and null is what the setter
            // stores.
            TryGetResource("BelrirelSecondaryTabItem", null, out var itemTheme);
            theme.Setters.Add(new Setter(ItemsControl.ItemContainerThemeProperty, itemTheme));

            theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty, CreateTabControlTemplate()));

            var vertical = new Style(x => x.Nesting().Class("vertical").Template().OfType<ItemsPresenter>().Name("PART_ItemsPresenter").Child().OfType<StackPanel>());
            vertical.Setters.Add(new Setter(StackPanel.OrientationProperty, Orientation.Vertical));
            theme.Children.Add(vertical);

            var bottom = new Style(x => x.Nesting().PropertyEquals(TabControl.TabStripPlacementProperty, Dock.Bottom).Template().OfType<ItemsPresenter>().Name("PART_ItemsPresenter"));
            bottom.Setters.Add(new Setter(DockPanel.DockProperty, Dock.Bottom));
            theme.Children.Add(bottom);

            return theme;
        }

        private ControlTheme BuildTabItemTheme()
        {
            var theme = new ControlTheme(typeof(BelrirelTabItem));
            theme.Setters.Add(new Setter(TemplatedControl.FontFamilyProperty, GlobalFonts.Montserrat));
            theme.Setters.Add(new Setter(TemplatedControl.FontSizeProperty, 14d));
            theme.Setters.Add(new Setter(TemplatedControl.FontWeightProperty, FontWeight.SemiBold));
            theme.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale700")));
            theme.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale050")));
            theme.Setters.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(2)));
            // A transparent 2px border keeps space reserved, so the focus border colour does not
            // shift layout.
            theme.Setters.Add(new Setter(TemplatedControl.BorderBrushProperty, new ImmutableSolidColorBrush(0x00FFFFFFu)));
            theme.Setters.Add(new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(8)));
            theme.Setters.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(16, 6)));
            // Zero lets padding and font size alone set the item height.
            theme.Setters.Add(new Setter(Layoutable.MinHeightProperty, 0d));
            theme.Setters.Add(new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Hand)));
            // Focus is shown by the :focus-visible border brush instead of an adorner.
            theme.Setters.Add(new Setter(Control.FocusAdornerProperty, null));
            theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty, CreateTabItemTemplate()));

            // Excluding :selected keeps hover and press from replacing the selected background.
            var pointerOver = new Style(x => x.Nesting().Not(y => y.Class(":selected")).Class(":pointerover").Template().OfType<Border>().Name("PART_Border"));
            pointerOver.Setters.Add(new Setter(Border.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale600")));
            theme.Children.Add(pointerOver);

            var pressed = new Style(x => x.Nesting().Not(y => y.Class(":selected")).Class(":pressed").Template().OfType<Border>().Name("PART_Border"));
            pressed.Setters.Add(new Setter(Border.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale800")));
            theme.Children.Add(pressed);

            var focusVisible = new Style(x => x.Nesting().Class(":focus-visible").Template().OfType<Border>().Name("PART_Border"));
            focusVisible.Setters.Add(new Setter(Border.BorderBrushProperty, new DynamicResourceExtension("BrushPurple400")));
            theme.Children.Add(focusVisible);

            var disabled = new Style(x => x.Nesting().Class(":disabled").Template().OfType<Border>().Name("PART_Border"));
            // Only the border fades, not the whole item.
            disabled.Setters.Add(new Setter(Visual.OpacityProperty, 0.4));
            theme.Children.Add(disabled);

            var selected = new Style(x => x.Nesting().Class(":selected").Template().OfType<Border>().Name("PART_Border"));
            selected.Setters.Add(new Setter(Border.BackgroundProperty, new DynamicResourceExtension("BrushPurple500")));
            theme.Children.Add(selected);

            return theme;
        }
    }
}

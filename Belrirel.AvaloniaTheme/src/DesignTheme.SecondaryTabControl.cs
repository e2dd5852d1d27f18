/*
 * Builds the control theme for BelrirelSecondaryTabControl in code. The theme sets a transparent
 * background and zero padding, takes the tab item theme from resources, and uses a template that
 * docks a horizontal tab strip above the selected content. Nested styles make the strip vertical
 * under the "vertical" class and dock it at the bottom when TabStripPlacement is Bottom.
 */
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
        private static FuncControlTemplate<TabControl> CreateTabControlTemplate()
        {
            return new FuncControlTemplate<TabControl>((control, scope) =>
            {
                var root = new DockPanel();

                var itemsPresenter = new ItemsPresenter();
                root.Children.Add(itemsPresenter);
                itemsPresenter.Name = "PART_ItemsPresenter";
                // TabControl looks up its presenters by these registered PART_ names, and the
                // bottom style below also selects this presenter by name.
                scope.Register("PART_ItemsPresenter", itemsPresenter);
                // Top is the default strip position; the bottom-placement style sets this same
                // Dock property.
                itemsPresenter.SetValue(DockPanel.DockProperty, Dock.Top, BindingPriority.Template);
                itemsPresenter.SetValue(ItemsPresenter.ItemsPanelProperty, new FuncTemplate<Panel?>(CreateTabStripPanel), BindingPriority.Template);

                var contentPresenter = new ContentPresenter();
                root.Children.Add(contentPresenter);
                contentPresenter.Name = "PART_SelectedContentHost";
                scope.Register("PART_SelectedContentHost", contentPresenter);
                // The control's Padding becomes the content margin, so the theme's zero padding
                // lets content fill the area.
                contentPresenter[!Layoutable.MarginProperty] = new TemplateBinding(TemplatedControl.PaddingProperty);
                contentPresenter[!ContentPresenter.HorizontalContentAlignmentProperty] = new TemplateBinding(TabControl.HorizontalContentAlignmentProperty);
                contentPresenter[!ContentPresenter.VerticalContentAlignmentProperty] = new TemplateBinding(TabControl.VerticalContentAlignmentProperty);
                // Only the selected tab's content and template are shown here.
                contentPresenter[!ContentPresenter.ContentProperty] = new TemplateBinding(TabControl.SelectedContentProperty);
                contentPresenter[!ContentPresenter.ContentTemplateProperty] = new TemplateBinding(TabControl.SelectedContentTemplateProperty);

                return root;
            });
        }

        /// <summary>
        /// Called through the ItemsPanel template, so it builds a new panel each time: tabs sit in
        /// a row with 4 units between them.
        /// </summary>
        private static Panel CreateTabStripPanel()
        {
            var panel = new StackPanel();
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal, BindingPriority.Template);
            panel.SetValue(StackPanel.SpacingProperty, 4d, BindingPriority.Template);
            return panel;
        }

        private ControlTheme BuildSecondaryTabControlTheme()
        {
            var theme = new ControlTheme(typeof(BelrirelSecondaryTabControl));
            // The alpha byte of this ARGB value is 00, so the brush is fully transparent.
            theme.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFFu)));
            theme.Setters.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(0)));

            // The setter below is added whatever this lookup returns.
            TryGetResource("BelrirelSecondaryTabItem", null, out var itemTheme);
            theme.Setters.Add(new Setter(ItemsControl.ItemContainerThemeProperty, itemTheme));

            theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty, CreateTabControlTemplate()));

            // Matches the strip's StackPanel inside this control's template only while the control
            // has the "vertical" class.
            var vertical = new Style(x => x.Nesting().Class("vertical").Template().OfType<ItemsPresenter>().Name("PART_ItemsPresenter").Child().OfType<StackPanel>());
            vertical.Setters.Add(new Setter(StackPanel.OrientationProperty, Orientation.Vertical));
            theme.Children.Add(vertical);

            var bottom = new Style(x => x.Nesting().PropertyEquals(TabControl.TabStripPlacementProperty, Dock.Bottom).Template().OfType<ItemsPresenter>().Name("PART_ItemsPresenter"));
            bottom.Setters.Add(new Setter(DockPanel.DockProperty, Dock.Bottom));
            theme.Children.Add(bottom);

            return theme;
        }
    }
}

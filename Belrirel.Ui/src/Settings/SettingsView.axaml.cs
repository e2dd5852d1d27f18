/*
 * Static factory helpers that build parts of the settings view in code instead of markup, each
 * returning a new control, template or converter and sharing no state. Helpers that take an
 * IServiceProvider pass it to markup extensions, which resolve size-dependent values and resources
 * from the surrounding context. Helpers that take an INameScope use it for name registration or
 * for element-name bindings.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Svg.Skia;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaTheme;
using Belrirel.AvaloniaTheme.Responsive;

namespace Belrirel.Ui.Features.Settings
{
    public partial class SettingsView : UserControl
    {
        /// <summary>
        /// Every visual and content property of the presenter is a TemplateBinding, so padding,
        /// alignment, background, border, content, content template and corner radius all follow
        /// the templated parent.
        /// </summary>
        private static ContentPresenter CreateContentPresenter(INameScope nameScope)
        {
            var presenter = new ContentPresenter();
            presenter.Name = "PART_ContentPresenter";
            // Setting Name alone does not add the presenter to the scope; registering it is what
            // lets lookups by name in that scope find it.
            nameScope.Register("PART_ContentPresenter", presenter);
            presenter.Bind(ContentPresenter.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty));
            presenter.Bind(ContentPresenter.HorizontalContentAlignmentProperty, new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty));
            presenter.Bind(ContentPresenter.VerticalContentAlignmentProperty, new TemplateBinding(ContentControl.VerticalContentAlignmentProperty));
            presenter.Bind(ContentPresenter.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty));
            presenter.Bind(ContentPresenter.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty));
            presenter.Bind(ContentPresenter.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty));
            presenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty));
            presenter.Bind(ContentPresenter.ContentTemplateProperty, new TemplateBinding(ContentControl.ContentTemplateProperty));
            presenter.Bind(ContentPresenter.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty));
            return presenter;
        }

        private static PositiveFloatConverter CreatePositiveFloatConverter()
        {
            return new PositiveFloatConverter();
        }

        private static IDataTemplate CreateSelectionOptionTemplate()
        {
            // The nameScope argument is unused; each item shows only its Label as text.
            return new FuncDataTemplate<ISelectionOption>((option, nameScope) =>
            {
                var textBlock = new TextBlock();
                textBlock.Bind(TextBlock.TextProperty, new Binding("Label"));
                return textBlock;
            });
        }

        private static StackPanel CreateResponsiveSpacingPanel(IServiceProvider serviceProvider)
        {
            var panel = new StackPanel();
            // Spacing is 4 at default size and 0 at small size, and binding the extension's
            // provided value applies the chosen value to the panel.
            var spacing = new ResponsiveDoubleExtension
            {
                Default = 4.0,
                Small = 0.0
            };
            panel.Bind(StackPanel.SpacingProperty, spacing.ProvideValue(serviceProvider));
            return panel;
        }

        /// <summary>
        /// The button's data context is one menu item: IsSelected, Text and the command parameter
        /// all read from it, while the command comes from the parent list.
        /// </summary>
        private static BelrirelButton CreateMenuItemButton(IServiceProvider serviceProvider, INameScope nameScope)
        {
            var button = new BelrirelButton();
            button.Classes.Add("menu-item");
            // The "is-small" and "m" classes follow the same small-size value, while "s" follows
            // the separate not-small value.
            button.BindClass("is-small", new IsSmallSizeExtension().ProvideValue(serviceProvider), null);
            button.BindClass("m", new IsSmallSizeExtension().ProvideValue(serviceProvider), null);
            button.BindClass("s", new IsNotSmallSizeExtension().ProvideValue(serviceProvider), null);
            button.BindClass("selected", new Binding("IsSelected"), null);
            // The command lives on the DataContext of the element named "items", not on the item,
            // so it is reached by ElementName through the given scope, which is held weakly.
            button.Bind(Button.CommandProperty, new Binding("DataContext.SelectMenuItemCommand")
            {
                ElementName = "items",
                NameScope = new WeakReference<INameScope>(nameScope)
            });
            // A Binding with no path passes the whole data context, the menu item itself, as the
            // command parameter.
            button.Bind(Button.CommandParameterProperty, new Binding());

            var dockPanel = new DockPanel();
            button.Content = dockPanel;

            var arrow = new Svg(serviceProvider);
            // The arrow is added before the label, so the label, as the DockPanel's last child,
            // fills the space left of the right-docked arrow.
            dockPanel.Children.Add(arrow);
            arrow.Width = 12.0;
            arrow.Height = 13.0;
            arrow.HorizontalAlignment = HorizontalAlignment.Right;
            arrow.VerticalAlignment = VerticalAlignment.Center;
            DockPanel.SetDock(arrow, Dock.Right);
            // The arrow is visible only at small size.
            arrow.Bind(Visual.IsVisibleProperty, new IsSmallSizeExtension().ProvideValue(serviceProvider));
            arrow.Path = "avares://Belrirel.AvaloniaTheme/Assets/Icons/arrows-button-right.svg";

            var label = new TextBlock();
            dockPanel.Children.Add(label);
            // The resource may resolve to a brush or to a binding, and each case is applied in its
            // own way. Any other result leaves the default foreground.
            var foreground = new StaticResourceExtension("BrushPurple050").ProvideValue(serviceProvider);
            if (foreground is IBrush brush)
                label.Foreground = brush;
            else if (foreground is IBinding foregroundBinding)
                label.Bind(TextBlock.ForegroundProperty, foregroundBinding);
            label.Bind(TextBlock.TextProperty, new Binding("Text"));
            label.TextAlignment = TextAlignment.Left;

            return button;
        }

        /// <summary>
        /// Unlike the responsive panel above, this spacing is a fixed 32 at every size.
        /// </summary>
        private static StackPanel CreateSectionsPanel()
        {
            var panel = new StackPanel();
            panel.Spacing = 32.0;
            return panel;
        }
    }
}

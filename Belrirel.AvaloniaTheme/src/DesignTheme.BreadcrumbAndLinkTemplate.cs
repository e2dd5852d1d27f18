/*
 * Builds in code the visual trees and control theme for the Link and Breadcrumb controls.
 * BuildLinkTemplate lays out one horizontal row: a left icon, then a text block above underline
 * and focus-ring bars, then a right icon, all coloured from the templated control's Foreground.
 * BuildBreadcrumbTheme puts together a ControlTheme. Its template places a back Link before the
 * items presenter, its items panel is a horizontal StackPanel, and its item template hands off to
 * BuildBreadcrumbItem. Each named part is registered in the given name scope under its PART_ name
 * so that styles and control code can find it.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using System;
using System.Linq;

namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme : Styles
{
    /// <summary>
    /// Fully transparent but non-null, so the empty gaps in a root panel using it still take hit
    /// tests; a null background would let pointer input fall through.
    /// </summary>
    private static readonly IBrush TransparentWhite = new ImmutableSolidColorBrush(0x00FFFFFFu);

    private static Control BuildLinkTemplate(IServiceProvider serviceProvider, INameScope nameScope)
    {
        var root = new StackPanel { Name = "PART_Root" };
        nameScope.Register("PART_Root", root);
        // Template priority lets styles and local values on the control override these defaults.
        root.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal, BindingPriority.Template);
        root.SetValue(StackPanel.SpacingProperty, 4d, BindingPriority.Template);
        root.SetValue(Panel.BackgroundProperty, TransparentWhite, BindingPriority.Template);

        root.Children.Add(BuildLinkIcon(serviceProvider, nameScope, "PART_LeftIcon", Link.LeftIconProperty));

        var textGrid = new Grid();
        root.Children.Add(textGrid);
        textGrid.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
        // Row 0 sizes to the text. Row 1 is a fixed 2-pixel strip that the underline and focus
        // ring share, so they overlap there.
        textGrid.RowDefinitions = new RowDefinitions
        {
            new RowDefinition(new GridLength(0d, GridUnitType.Auto)),
            new RowDefinition(new GridLength(2d, GridUnitType.Pixel)),
        };

        var text = new TextBlock { Name = "PART_Text" };
        textGrid.Children.Add(text);
        nameScope.Register("PART_Text", text);
        text.SetValue(Grid.RowProperty, 0, BindingPriority.Template);
        text.Bind(TextBlock.ForegroundProperty, new TemplateBinding(TemplatedControl.ForegroundProperty).ProvideValue());
        text.Bind(TextBlock.TextProperty, new TemplateBinding(ContentControl.ContentProperty).ProvideValue());

        // The underline is 1px tall and sits at the top of the 2px strip. The focus ring fills
        // both pixels.
        textGrid.Children.Add(BuildLinkLine(nameScope, "PART_Underline", 1d));

        var focusRing = BuildLinkLine(nameScope, "PART_FocusRing", 2d);
        // Starts hidden, so a style has to make it visible, for example on focus.
        focusRing.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
        textGrid.Children.Add(focusRing);

        root.Children.Add(BuildLinkIcon(serviceProvider, nameScope, "PART_RightIcon", Link.RightIconProperty));

        return root;
    }

    /// <summary>
    /// One helper serves both icons, because the bound path comes from the pathSource argument.
    /// Each icon is a fixed 16x16, starts hidden, and strokes in the control's Foreground.
    /// </summary>
    private static SingleToneSvg BuildLinkIcon(IServiceProvider serviceProvider, INameScope nameScope, string name, AvaloniaProperty pathSource)
    {
        var icon = new SingleToneSvg(serviceProvider) { Name = name };
        nameScope.Register(name, icon);
        icon.SetValue(Layoutable.WidthProperty, 16d, BindingPriority.Template);
        icon.SetValue(Layoutable.HeightProperty, 16d, BindingPriority.Template);
        icon.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
        icon.Bind(StyledSvg.PathProperty, new TemplateBinding(pathSource).ProvideValue());
        icon.Bind(SingleToneSvg.StrokeProperty, new TemplateBinding(TemplatedControl.ForegroundProperty).ProvideValue());
        icon.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
        return icon;
    }

    private static Border BuildLinkLine(INameScope nameScope, string name, double height)
    {
        var line = new Border { Name = name };
        nameScope.Register(name, line);
        // Always row 1, so this helper only fits the two-row text grid built in BuildLinkTemplate.
        line.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
        line.SetValue(Layoutable.HeightProperty, height, BindingPriority.Template);
        line.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top, BindingPriority.Template);
        line.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.ForegroundProperty).ProvideValue());
        // Hit testing is off so the bars never catch pointer input meant for the link.
        line.SetValue(InputElement.IsHitTestVisibleProperty, false, BindingPriority.Template);
        return line;
    }

    private static ControlTheme BuildBreadcrumbTheme(IServiceProvider serviceProvider)
    {
        var theme = new ControlTheme(typeof(Breadcrumb));
        theme.Setters.Add(new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
        theme.Setters.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left));
        // FuncTemplate runs BuildBreadcrumbItemsPanel each time a panel is needed, so no panel
        // instance is shared between breadcrumbs.
        theme.Setters.Add(new Setter(ItemsControl.ItemsPanelProperty, new FuncTemplate<Panel?>(BuildBreadcrumbItemsPanel)));
        theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate((owner, scope) => BuildBreadcrumbTemplate(scope))));
        // The item argument is ignored. Each item's tree comes from BuildBreadcrumbItem, with the
        // service provider captured here.
        theme.Setters.Add(new Setter(ItemsControl.ItemTemplateProperty,
            new FuncDataTemplate<IBreadcrumbSource>((item, scope) => BuildBreadcrumbItem(serviceProvider, scope))));

        // This style and the next work as a pair. The back button is hidden by default and shown
        // only while the Breadcrumb carries the :can-go-back pseudo-class.
        theme.Children.Add(new Style(x => x.Nesting().Template().OfType<Link>().Name("PART_BackButton"))
        {
            Setters = { new Setter(Visual.IsVisibleProperty, false) }
        });
        theme.Children.Add(new Style(x => x.Nesting().Class(":can-go-back").Template().OfType<Link>().Name("PART_BackButton"))
        {
            Setters = { new Setter(Visual.IsVisibleProperty, true) }
        });

        return theme;
    }

    private static Panel BuildBreadcrumbItemsPanel()
    {
        var panel = new StackPanel();
        panel.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
        panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal, BindingPriority.Template);
        panel.SetValue(StackPanel.SpacingProperty, 8d, BindingPriority.Template);
        return panel;
    }

    private static Control BuildBreadcrumbTemplate(INameScope nameScope)
    {
        var root = new StackPanel();
        root.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
        root.SetValue(Panel.BackgroundProperty, TransparentWhite, BindingPriority.Template);
        root.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal, BindingPriority.Template);
        root.SetValue(StackPanel.SpacingProperty, 8d, BindingPriority.Template);

        var backButton = new Link { Name = "PART_BackButton" };
        root.Children.Add(backButton);
        nameScope.Register("PART_BackButton", backButton);
        backButton.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
        // The neutral class, no underline and a left arrow icon set this link apart from the
        // breadcrumb item links.
        backButton.Classes.Add("neutral");
        backButton.SetValue(Link.IsUnderlinedProperty, false, BindingPriority.Template);
        backButton.SetValue(Link.LeftIconProperty, "/Assets/Icons/arrows-button-left.svg", BindingPriority.Template);

        var itemsPresenter = new ItemsPresenter { Name = "PART_ItemsPresenter" };
        root.Children.Add(itemsPresenter);
        nameScope.Register("PART_ItemsPresenter", itemsPresenter);
        itemsPresenter.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
        // Without this binding, the ItemsPanel setter in BuildBreadcrumbTheme would never reach
        // the presenter.
        itemsPresenter.Bind(ItemsPresenter.ItemsPanelProperty, new TemplateBinding(ItemsControl.ItemsPanelProperty).ProvideValue());

        return root;
    }
}

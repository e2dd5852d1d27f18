/*
 * Builds the visual tree for a SelectionRadioCard: a Border wrapping a DockPanel, with the title
 * and description stacked on the left and a ContentPresenter after them. Each named part is
 * registered in the given name scope under its PART_ name. Template bindings forward the card's
 * own padding, background, border, content and foreground properties into those parts, so setting
 * them on the card restyles the tree. The Border root is what gets returned as the template's
 * visual.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Styling;
using System;

namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme : Styles
{
    /// <summary>
    /// Builds the visual tree of the selection radio card template
    /// </summary>
    private static Control BuildSelectionRadioCardTemplate(SelectionRadioCard card, INameScope scope)
    {
        var border = new Border { Name = "PART_Border" };
        scope.Register("PART_Border", border);
        // The template bindings follow the card's current values, so later changes to the card's
        // padding, brushes or corners reach the Border without rebuilding the tree.
        border[!Decorator.PaddingProperty] = new TemplateBinding(TemplatedControl.PaddingProperty);
        border[!Border.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty);
        border[!Border.BorderBrushProperty] = new TemplateBinding(TemplatedControl.BorderBrushProperty);
        border[!Border.BorderThicknessProperty] = new TemplateBinding(TemplatedControl.BorderThicknessProperty);
        border[!Border.CornerRadiusProperty] = new TemplateBinding(TemplatedControl.CornerRadiusProperty);

        var dockPanel = new DockPanel { Name = "PART_DockPanel" };
        border.Child = dockPanel;
        scope.Register("PART_DockPanel", dockPanel);

        var textPanel = new StackPanel();
        dockPanel.Children.Add(textPanel);
        // Template priority lets styles or local values set on the panel take precedence over
        // these defaults.
        textPanel.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
        textPanel.SetValue(DockPanel.DockProperty, Dock.Left, BindingPriority.Template);

        var title = new TextBlock { Name = "PART_Title" };
        textPanel.Children.Add(title);
        scope.Register("PART_Title", title);
        // The brush is looked up as a resource observable, so the title's colour follows the
        // resource if the theme swaps it.
        title.Bind(TextBlock.ForegroundProperty, title.GetResourceObservable("BrushGreyscale050"));
        title[!TextBlock.TextProperty] = new TemplateBinding(SelectionRadioCard.TitleProperty);

        var description = new TextBlock { Name = "PART_Description" };
        textPanel.Children.Add(description);
        scope.Register("PART_Description", description);
        description.Bind(TextBlock.ForegroundProperty, description.GetResourceObservable("BrushGreyscale200"));
        // The description is hidden only while Description is null; an empty string still leaves
        // the block visible.
        description[!Visual.IsVisibleProperty] = new TemplateBinding(SelectionRadioCard.DescriptionProperty) { Converter = ObjectConverters.IsNotNull };
        description[!TextBlock.TextProperty] = new TemplateBinding(SelectionRadioCard.DescriptionProperty);

        var contentPresenter = new ContentPresenter { Name = "PART_ContentPresenter" };
        // Added after textPanel and without a Dock value, so it is the DockPanel's last child and
        // takes the space to the right of the text.
        dockPanel.Children.Add(contentPresenter);
        scope.Register("PART_ContentPresenter", contentPresenter);
        contentPresenter[!ContentPresenter.HorizontalContentAlignmentProperty] = new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty);
        contentPresenter[!ContentPresenter.VerticalContentAlignmentProperty] = new TemplateBinding(ContentControl.VerticalContentAlignmentProperty);
        contentPresenter[!ContentPresenter.ContentProperty] = new TemplateBinding(ContentControl.ContentProperty);
        contentPresenter[!ContentPresenter.ContentTemplateProperty] = new TemplateBinding(ContentControl.ContentTemplateProperty);
        contentPresenter[!ContentPresenter.ForegroundProperty] = new TemplateBinding(TemplatedControl.ForegroundProperty);
        // Wrapping is a template-priority default, so text content breaks across lines unless a
        // style overrides it.
        contentPresenter.SetValue(ContentPresenter.TextWrappingProperty, TextWrapping.Wrap, BindingPriority.Template);

        return border;
    }
}

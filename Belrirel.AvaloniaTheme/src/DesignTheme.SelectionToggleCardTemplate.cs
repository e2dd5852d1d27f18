/*
 * Builds the visual tree that a SelectionToggleCard template uses: a Border wraps a DockPanel that
 * puts a title and description stack on the left and the card's content beside it. Template
 * bindings carry the card's own properties onto these parts, so changing them on the card restyles
 * the template. Each named part is registered in the given scope so that code holding the scope
 * can look it up by name.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme
{
    public partial class DesignTheme : Styles
    {
        /// <summary>
        /// Runs once per templated card and returns the Border as the root, so the scope must
        /// belong to that instance.
        /// </summary>
        private static Control BuildSelectionToggleCardTemplate(INameScope scope)
        {
            var border = new Border { Name = "PART_Border" };
            scope.Register("PART_Border", border);
            // These bindings let the card's Padding, Background, BorderBrush, BorderThickness and
            // CornerRadius drive the outer frame.
            border[!Decorator.PaddingProperty] = new TemplateBinding(TemplatedControl.PaddingProperty);
            border[!Border.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty);
            border[!Border.BorderBrushProperty] = new TemplateBinding(TemplatedControl.BorderBrushProperty);
            border[!Border.BorderThicknessProperty] = new TemplateBinding(TemplatedControl.BorderThicknessProperty);
            border[!Border.CornerRadiusProperty] = new TemplateBinding(TemplatedControl.CornerRadiusProperty);

            var dockPanel = new DockPanel { Name = "PART_DockPanel" };
            border.Child = dockPanel;
            scope.Register("PART_DockPanel", dockPanel);
            // Sets 16 units of horizontal gap between the text stack and the content.
            dockPanel.HorizontalSpacing = 16d;

            var textPanel = new StackPanel();
            dockPanel.Children.Add(textPanel);
            textPanel.VerticalAlignment = VerticalAlignment.Center;
            // The content presenter is added after this panel with no dock set, and by default a
            // DockPanel stretches its last child, so the content fills the width left after the
            // text.
            DockPanel.SetDock(textPanel, Dock.Left);

            var title = new TextBlock { Name = "PART_Title" };
            textPanel.Children.Add(title);
            scope.Register("PART_Title", title);
            // A resource observable rather than a one-time lookup, so the brush follows later
            // changes to the resource.
            title.Bind(TextBlock.ForegroundProperty, title.GetResourceObservable("BrushGreyscale050"));
            title[!TextBlock.TextProperty] = new TemplateBinding(SelectionToggleCard.TitleProperty);

            var description = new TextBlock { Name = "PART_Description" };
            textPanel.Children.Add(description);
            scope.Register("PART_Description", description);
            description.Bind(TextBlock.ForegroundProperty, description.GetResourceObservable("BrushGreyscale200"));
            // The text block is visible only when Description is non-null: null hides it, while an
            // empty string keeps it visible but blank.
            description[!Visual.IsVisibleProperty] = new TemplateBinding(SelectionToggleCard.DescriptionProperty) { Converter = ObjectConverters.IsNotNull };
            description[!TextBlock.TextProperty] = new TemplateBinding(SelectionToggleCard.DescriptionProperty);

            var contentPresenter = new ContentPresenter { Name = "PART_ContentPresenter" };
            dockPanel.Children.Add(contentPresenter);
            scope.Register("PART_ContentPresenter", contentPresenter);
            contentPresenter[!ContentPresenter.HorizontalContentAlignmentProperty] = new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty);
            contentPresenter[!ContentPresenter.VerticalContentAlignmentProperty] = new TemplateBinding(ContentControl.VerticalContentAlignmentProperty);
            contentPresenter[!ContentPresenter.BorderThicknessProperty] = new TemplateBinding(TemplatedControl.BorderThicknessProperty);
            contentPresenter[!ContentPresenter.ContentProperty] = new TemplateBinding(ContentControl.ContentProperty);
            contentPresenter[!ContentPresenter.ContentTemplateProperty] = new TemplateBinding(ContentControl.ContentTemplateProperty);
            contentPresenter[!ContentPresenter.ForegroundProperty] = new TemplateBinding(TemplatedControl.ForegroundProperty);
            // Lets text content wrap inside the space the DockPanel leaves it.
            contentPresenter.TextWrapping = TextWrapping.Wrap;
            contentPresenter.UseLayoutRounding = false;

            return border;
        }
    }
}

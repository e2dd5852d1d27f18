/*
 * Builds the visual tree for a SelectionToggleCard template: a Border holding a DockPanel, with a
 * title-and-description stack docked left and a ContentPresenter taking the remaining space. The
 * Border and presenter mirror the templated control's padding, brushes, border thickness, corner
 * radius and content through template bindings, while the two text blocks show the card's Title
 * and Description. Each named part is registered in the name scope supplied by the service
 * provider, and the Border is returned as the template root.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;
#nullable disable
namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme : Styles
{
    private partial class XamlClosure_4
    {
        public static object Build_123(IServiceProvider serviceProvider)
        {
            // With a null provider or no INameScope service, nameScope is null and each Register
            // call below is skipped, so the parts are built but not registered by name.
            var nameScope = serviceProvider?.GetService(typeof(INameScope)) as INameScope;

            var border = new Border();
            border.Name = "PART_Border";
            nameScope?.Register("PART_Border", border);
            border.Bind(Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty));
            border.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty));
            border.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty));
            border.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty));
            border.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty));

            var dockPanel = new DockPanel();
            border.Child = dockPanel;
            dockPanel.Name = "PART_DockPanel";
            nameScope?.Register("PART_DockPanel", dockPanel);
            // Puts 16 pixels between the left-docked text stack and the presenter.
            dockPanel.SetValue(DockPanel.HorizontalSpacingProperty, 16d, BindingPriority.Template);

            var textPanel = new StackPanel();
            dockPanel.Children.Add(textPanel);
            textPanel.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            // Only this child sets a dock side; the presenter gets no Dock value and takes the
            // space the stack leaves.
            textPanel.SetValue(DockPanel.DockProperty, Dock.Left, BindingPriority.Template);

            var title = new TextBlock();
            textPanel.Children.Add(title);
            title.Name = "PART_Title";
            nameScope?.Register("PART_Title", title);
            // The brush comes from a resource observable, so it follows later changes to the
            // BrushGreyscale050 resource, and Template priority lets styles or local values
            // override it.
            title.Bind(TextBlock.ForegroundProperty, title.GetResourceObservable("BrushGreyscale050"), BindingPriority.Template);
            title.Bind(TextBlock.TextProperty, new TemplateBinding(SelectionToggleCard.TitleProperty));

            var description = new TextBlock();
            textPanel.Children.Add(description);
            description.Name = "PART_Description";
            nameScope?.Register("PART_Description", description);
            description.Bind(TextBlock.ForegroundProperty, description.GetResourceObservable("BrushGreyscale200"), BindingPriority.Template);
            // The description is hidden only when Description is null, so a card without one shows
            // just the title.
            description.Bind(Visual.IsVisibleProperty, new TemplateBinding(SelectionToggleCard.DescriptionProperty) { Converter = ObjectConverters.IsNotNull });
            description.Bind(TextBlock.TextProperty, new TemplateBinding(SelectionToggleCard.DescriptionProperty));

            var contentPresenter = new ContentPresenter();
            // Added after the text stack, this is the DockPanel's last child, which under the
            // default last-child fill stretches over the remaining width.
            dockPanel.Children.Add(contentPresenter);
            contentPresenter.Name = "PART_ContentPresenter";
            nameScope?.Register("PART_ContentPresenter", contentPresenter);
            contentPresenter.Bind(ContentPresenter.HorizontalContentAlignmentProperty, new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty));
            contentPresenter.Bind(ContentPresenter.VerticalContentAlignmentProperty, new TemplateBinding(ContentControl.VerticalContentAlignmentProperty));
            contentPresenter.Bind(ContentPresenter.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty));
            contentPresenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty));
            contentPresenter.Bind(ContentPresenter.ContentTemplateProperty, new TemplateBinding(ContentControl.ContentTemplateProperty));
            contentPresenter.Bind(ContentPresenter.ForegroundProperty, new TemplateBinding(TemplatedControl.ForegroundProperty));
            // Text content wraps within the fill area instead of running past it.
            contentPresenter.SetValue(ContentPresenter.TextWrappingProperty, TextWrapping.Wrap, BindingPriority.Template);
            contentPresenter.SetValue(Layoutable.UseLayoutRoundingProperty, false, BindingPriority.Template);

            return border;
        }
    }
}

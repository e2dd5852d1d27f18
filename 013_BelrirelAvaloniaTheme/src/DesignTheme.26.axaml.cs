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
using Belrirel.AvaloniaTheme.UserInterface.Components;
using Belrirel.AvaloniaTheme.UserInterface.Components.TextBoxes;
using System;

namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme : Styles
{
    /// <summary>
    /// Parameterless constructor used when the theme is created from XAML without a service
    /// provider.
    /// </summary>
    public DesignTheme() : this(null)
    {
    }

    public DesignTheme(IServiceProvider sp)
    {
        // Loads the markup paired with this class; without it the theme adds no styles.
        AvaloniaXamlLoader.Load(sp, this);
    }

    /// <summary>
    /// Builds the visual tree of the selection radio card template
    /// </summary>
    private static Control BuildSelectionRadioCardTemplate(SelectionRadioCard card, INameScope scope)
    {
        var border = new Border { Name = "PART_Border" };
        // Parts are registered under their names so the card and styles can look them up; the name
        // strings must match in both places.
        scope.Register("PART_Border", border);
        border.Bind(Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty).ProvideValue());
        border.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
        border.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty).ProvideValue());
        border.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty).ProvideValue());
        border.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty).ProvideValue());

        var dockPanel = new DockPanel { Name = "PART_DockPanel" };
        border.Child = dockPanel;
        scope.Register("PART_DockPanel", dockPanel);

        var textPanel = new StackPanel();
        // The text panel must be added before the content presenter: the DockPanel lets its last
        // child fill the remaining space, so the content takes what the left-docked text leaves.
        dockPanel.Children.Add(textPanel);
        textPanel.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
        textPanel.SetValue(DockPanel.DockProperty, Dock.Left, BindingPriority.Template);

        var title = new TextBlock { Name = "PART_Title" };
        textPanel.Children.Add(title);
        scope.Register("PART_Title", title);
        // A resource observable is used rather than a one-time lookup, so the brush follows later
        // changes to that resource.
        title.Bind(TextBlock.ForegroundProperty, title.GetResourceObservable("BrushGreyscale050"));
        title.Bind(TextBlock.TextProperty, new TemplateBinding(SelectionRadioCard.TitleProperty).ProvideValue());

        var description = new TextBlock { Name = "PART_Description" };
        textPanel.Children.Add(description);
        scope.Register("PART_Description", description);
        description.Bind(TextBlock.ForegroundProperty, description.GetResourceObservable("BrushGreyscale200"));
        // Only null hides the description; an empty string keeps it visible but blank.
        description.Bind(Visual.IsVisibleProperty, new TemplateBinding(SelectionRadioCard.DescriptionProperty) { Converter = ObjectConverters.IsNotNull }.ProvideValue());
        description.Bind(TextBlock.TextProperty, new TemplateBinding(SelectionRadioCard.DescriptionProperty).ProvideValue());

        var contentPresenter = new ContentPresenter { Name = "PART_ContentPresenter" };
        dockPanel.Children.Add(contentPresenter);
        scope.Register("PART_ContentPresenter", contentPresenter);
        contentPresenter.Bind(ContentPresenter.HorizontalContentAlignmentProperty, new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty).ProvideValue());
        contentPresenter.Bind(ContentPresenter.VerticalContentAlignmentProperty, new TemplateBinding(ContentControl.VerticalContentAlignmentProperty).ProvideValue());
        contentPresenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty).ProvideValue());
        contentPresenter.Bind(ContentPresenter.ContentTemplateProperty, new TemplateBinding(ContentControl.ContentTemplateProperty).ProvideValue());
        contentPresenter.Bind(ContentPresenter.ForegroundProperty, new TemplateBinding(TemplatedControl.ForegroundProperty).ProvideValue());
        contentPresenter.SetValue(ContentPresenter.TextWrappingProperty, TextWrapping.Wrap, BindingPriority.Template);

        return border;
    }
}

/*
 * Builds the mobile report's controls in code. A sort-option button reads its title, sort
 * indicator, sorted state and key from its own DataContext, and takes its command from the nearest
 * ItemsControl's DataContext. Helpers return stack panels whose spacing and orientation are set at
 * Template priority.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Layout;

using Belrirel.Ui.Features.Reports.Table;

namespace Belrirel.Ui.Features.Reports;

/// <summary>
/// The AggregatedReportMobileView class represents a view for displaying aggregated report data on mobile devices.
/// It is part of the Belrirel.Ui.Features.Reports namespace and inherits from UserControl.
/// </summary>
public partial class AggregatedReportMobileView : UserControl
{
    private Button BuildSortOptionButton()
    {
        var button = new Button();
        button.Classes.Add("sort-option");
        // Adds the "sorted" style class only while IsSorted on the button's DataContext evaluates
        // true.
        button.BindClass("sorted", new Binding(nameof(ReportColumnHeader.IsSorted)), null);
        // Direct and Bubble routing lets OnSortOptionClicked see the click alongside the bound
        // command.
        button.AddHandler(Button.ClickEvent, OnSortOptionClicked, RoutingStrategies.Direct | RoutingStrategies.Bubble);
        // The button's own DataContext is the column header item, so the command comes from the
        // nearest ItemsControl ancestor's DataContext. The header's Key is passed as the
        // parameter.
        button.Bind(Button.CommandProperty, new Binding("DataContext." + nameof(AggregatedReportViewModel.SortByColumnCommand))
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
            {
                AncestorType = typeof(ItemsControl)
            }
        });
        button.Bind(Button.CommandParameterProperty, new Binding(nameof(ReportColumnHeader.Key)));

        // The star column gives the title all leftover width. The auto column sizes to the
        // indicator, with a 12-unit gap between them.
        var grid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions
            {
                new ColumnDefinition(new GridLength(1, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(0, GridUnitType.Auto))
            },
            ColumnSpacing = 12
        };
        button.Content = grid;

        var title = new TextBlock();
        title.Bind(TextBlock.TextProperty, new Binding(nameof(ReportColumnHeader.Title)));
        grid.Children.Add(title);

        var indicator = new TextBlock();
        Grid.SetColumn(indicator, 1);
        indicator.Bind(TextBlock.TextProperty, new Binding(nameof(ReportColumnHeader.SortIndicator)));
        grid.Children.Add(indicator);

        return button;
    }

    private static StackPanel BuildCompactStackPanel()
    {
        var panel = new StackPanel();
        // At Template priority, a local value such as Spacing set later still takes precedence
        // over these defaults.
        panel.SetValue(StackPanel.SpacingProperty, 2d, BindingPriority.Template);
        return panel;
    }

    private static StackPanel BuildHorizontalStackPanel()
    {
        var panel = new StackPanel();
        panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal, BindingPriority.Template);
        panel.SetValue(StackPanel.SpacingProperty, 8d, BindingPriority.Template);
        return panel;
    }

    private static VirtualizingStackPanel BuildVerticalVirtualizingPanel()
    {
        var panel = new VirtualizingStackPanel();
        panel.SetValue(VirtualizingStackPanel.OrientationProperty, Orientation.Vertical, BindingPriority.Template);
        return panel;
    }
}

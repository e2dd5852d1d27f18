/*
 * Builds one row of the drill history list in code: a bordered five-column grid with four text
 * cells and a trailing link, all bound to the row's data context. BuildHistoryRow lays out the
 * columns and passes each text cell to CreateCell. Both methods use the service provider to
 * resolve size-dependent style classes and theme brushes.
 */
using System;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Belrirel.AvaloniaTheme;
using Belrirel.AvaloniaTheme.Responsive;

namespace Belrirel.Ui.Features.PlayerInsights.Drills;

public partial class DrillHistoryInsightsView : UserControl
{
    private const string ArrowRightIcon = "avares://Belrirel.AvaloniaTheme/Assets/Icons/arrow-right.svg";

    private static Control BuildHistoryRow(IServiceProvider serviceProvider)
    {
        var border = new Border();
        border.Classes.Add("history-row");

        var grid = new Grid { VerticalAlignment = VerticalAlignment.Center };
        border.Child = grid;

        // The star weights 20/14/14/40 split the width left after the Auto column. For example,
        // with 880 px left, the first column gets 20/88 of it, which is 200 px, and it never goes
        // below 88.
        grid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(20, GridUnitType.Star)) { MinWidth = 88 });
        grid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(14, GridUnitType.Star)));
        grid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(14, GridUnitType.Star)));
        grid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(40, GridUnitType.Star)));
        // Within a shared-size scope, this group gives the link column the same width in every
        // row.
        grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto) { SharedSizeGroup = "ViewColumn" });

        grid.Children.Add(CreateCell(serviceProvider, 0, "label-m", "BrushGreyscale050", "DayLabel"));
        grid.Children.Add(CreateCell(serviceProvider, 1, "body", "BrushGreyscale100", "DrillCountText"));
        grid.Children.Add(CreateCell(serviceProvider, 2, "body", "BrushGreyscale100", "AccuracyText"));
        grid.Children.Add(CreateCell(serviceProvider, 3, "body", "BrushGreyscale100", "SummaryText"));

        var viewLink = new Link { VerticalAlignment = VerticalAlignment.Center };
        grid.Children.Add(viewLink);
        Grid.SetColumn(viewLink, 4);
        viewLink.Classes.Add("primary");
        viewLink.BindClass("m", new IsNotSmallSizeExtension().ProvideValue(serviceProvider), null);
        viewLink.BindClass("s", new IsSmallSizeExtension().ProvideValue(serviceProvider), null);
        // The command lives on the enclosing view's DataContext, not on the row item, so the
        // binding climbs to that ancestor.
        viewLink.Bind(Button.CommandProperty, new ReflectionBinding("DataContext.ViewDayCommand")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
            {
                AncestorType = typeof(DrillHistoryInsightsView)
            }
        });
        // A path-less binding passes the row's own DataContext, the day item, as the command
        // parameter.
        viewLink.Bind(Button.CommandParameterProperty, new ReflectionBinding());
        viewLink.Content = "View";
        viewLink.RightIcon = ArrowRightIcon;

        return border;
    }

    private static TextBlock CreateCell(IServiceProvider serviceProvider, int column, string largeClass, string foregroundKey, string path)
    {
        var textBlock = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
        Grid.SetColumn(textBlock, column);
        textBlock.BindClass(largeClass, new IsNotSmallSizeExtension().ProvideValue(serviceProvider), null);
        textBlock.BindClass("label-xs", new IsSmallSizeExtension().ProvideValue(serviceProvider), null);
        // The brush is looked up once when the cell is built, so this static lookup does not
        // follow later changes to the resource.
        textBlock.SetValue(TextBlock.ForegroundProperty, new StaticResourceExtension(foregroundKey).ProvideValue(serviceProvider));
        textBlock.Bind(TextBlock.TextProperty, new ReflectionBinding(path));
        return textBlock;
    }
}

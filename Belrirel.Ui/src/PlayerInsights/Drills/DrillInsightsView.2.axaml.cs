/*
 * Builds the brushes, templates and panel factories that the drill insights view uses from code
 * rather than markup. The two item templates create fresh controls for each item and bind them by
 * property name to that item, so every range option and day row shows its own values. The day-row
 * template also reaches past its item to the enclosing view's data context for the command behind
 * its View link, passing the row item as the parameter.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Belrirel.AvaloniaTheme;
using Belrirel.Ui.Features.PlayerInsights;

namespace Belrirel.Ui.Features.PlayerInsights.Drills;

public partial class DrillInsightsView : UserControl
{
    private static IBrush CreateViewColumnBrush() =>
        new SolidColorBrush { Color = Color.FromUInt32(0xFF252531) };

    /// <summary>
    /// Relative points run the gradient from top to bottom of whatever it fills; both stops share
    /// colour channels but the alpha drops to zero, so the fill fades out downward at any height.
    /// </summary>
    private static IBrush CreatePreviewFill() => new LinearGradientBrush
    {
        StartPoint = new RelativePoint(0, 0, RelativeUnit.Relative),
        EndPoint = new RelativePoint(0, 1, RelativeUnit.Relative),
        GradientStops =
        {
            new GradientStop { Offset = 0, Color = Color.FromUInt32(0x66893C95) },
            new GradientStop { Offset = 1, Color = Color.FromUInt32(0x00893C95) },
        },
    };

    private static IDataTemplate CreateRangeOptionTemplate() =>
        new FuncDataTemplate<InsightsRangeOption>((_, _) =>
        {
            var grid = new Grid();
            // The star column takes all leftover width for the label, while the auto column sizes
            // only to the chip.
            grid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(1, GridUnitType.Star)));
            grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));

            var label = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
            label.Bind(TextBlock.TextProperty, new Binding("Label"));
            grid.Children.Add(label);

            var proChip = new Image
            {
                Width = 46,
                Height = 16,
                Margin = new Thickness(12, 0, 0, 0),
                VerticalAlignment = VerticalAlignment.Center,
                Source = SvgCache.ProChip,
            };
            Grid.SetColumn(proChip, 1);
            // The chip appears only when the item's IsPro is true.
            proChip.Bind(Visual.IsVisibleProperty, new Binding("IsPro"));
            grid.Children.Add(proChip);

            return grid;
        });

    private static IDataTemplate CreateDayRowTemplate() =>
        new FuncDataTemplate<DrillDayRowViewModel>((_, _) =>
        {
            var border = new Border();
            border.Classes.Add("preview-row");

            var grid = new Grid { VerticalAlignment = VerticalAlignment.Center };
            // Star weights 20:14:14:40 split the width left after the auto column, so with 88
            // units in all the Day cell gets 20/88 of it.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40, GridUnitType.Star) });
            // Sharing a size group gives this column the same width in every row inside a
            // shared-size scope, so the View links line up.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto, SharedSizeGroup = "ViewColumn" });
            border.Child = grid;

            grid.Children.Add(CreateDayCell(0, "label-m", "BrushGreyscale050", "Day"));
            grid.Children.Add(CreateDayCell(1, "body", "BrushGreyscale100", "Time"));
            grid.Children.Add(CreateDayCell(2, "body", "BrushGreyscale100", "Gap"));
            grid.Children.Add(CreateDayCell(3, "body", "BrushGreyscale100", "IsPR"));

            var view = new Link
            {
                VerticalAlignment = VerticalAlignment.Center,
                Content = "View",
                RightIcon = "avares://Belrirel.AvaloniaTheme/Assets/Icons/arrow-right.svg",
            };
            Grid.SetColumn(view, 4);
            view.Classes.Add("primary");
            view.Classes.Add("m");
            // The row's data context is the row item, so the command is read from the DataContext
            // of the nearest DrillInsightsView ancestor.
            view.Bind(Button.CommandProperty, new Binding("DataContext.SelectSessionCommand")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
                {
                    AncestorType = typeof(DrillInsightsView),
                },
            });
            // A path-less binding passes the row item itself as the command parameter.
            view.Bind(Button.CommandParameterProperty, new Binding());
            grid.Children.Add(view);

            return border;
        });

    private static TextBlock CreateDayCell(int column, string textClass, string foregroundKey, string path)
    {
        var cell = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
        Grid.SetColumn(cell, column);
        cell.Classes.Add(textClass);
        // Resolving the brush through the cell's resource lookup keeps the foreground updated if
        // the resource under that key changes.
        cell.Bind(TextBlock.ForegroundProperty, cell.GetResourceObservable(foregroundKey));
        cell.Bind(TextBlock.TextProperty, new Binding(path));
        return cell;
    }

    private static ITemplate<Panel?> CreateDayHeaderPanel() =>
        new FuncTemplate<Panel?>(() => new UniformGrid { Rows = 1 });
}

/*
 * Builds leaderboard rows in code: a Border holding a four-column grid whose text blocks bind to
 * Rank, Name, HandsPlayed and Value on the row's data context. HandsPlayed is shown twice, under
 * the name and in its own column, with each copy's visibility bound to IsSmallSizeExtension or
 * IsNotSmallSizeExtension respectively.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Belrirel.AvaloniaTheme.Responsive;

namespace Belrirel.Ui.Features.Drills.LeaderboardDrills;

public partial class LeaderboardDrillsView : UserControl
{
    public LeaderboardDrillsView()
    {
        InitializeComponent();
    }

    internal static Control BuildLeaderboardRow(IServiceProvider serviceProvider)
    {
        var row = new Border();
        row.Classes.Add("lb-row");

        // Rank is fixed at 40, name takes the remaining width, the hands column sizes to its
        // content, and value is fixed at 56.
        var grid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("40,*,Auto,56")
        };
        row.Child = grid;

        var rankText = new TextBlock();
        Grid.SetColumn(rankText, 0);
        rankText.Classes.Add("cell-rank");
        // The binding sets no source, so it resolves against the row's DataContext.
        rankText.Bind(TextBlock.TextProperty, new Binding("Rank"));
        grid.Children.Add(rankText);

        var namePanel = new StackPanel
        {
            VerticalAlignment = VerticalAlignment.Center
        };
        Grid.SetColumn(namePanel, 1);
        grid.Children.Add(namePanel);

        var nameText = new TextBlock();
        nameText.Classes.Add("cell-name");
        nameText.Bind(TextBlock.TextProperty, new Binding("Name"));
        namePanel.Children.Add(nameText);

        var handsText = new TextBlock();
        handsText.Classes.Add("cell-hands");
        // ProvideValue is given the caller's serviceProvider, and its result becomes the
        // visibility binding.
        handsText.Bind(Visual.IsVisibleProperty, new IsSmallSizeExtension().ProvideValue(serviceProvider));
        // StringFormat turns 120 into "120 hands".
        handsText.Bind(TextBlock.TextProperty, new Binding("HandsPlayed") { StringFormat = "{0} hands" });
        namePanel.Children.Add(handsText);

        var handsColumnText = new TextBlock
        {
            Margin = new Thickness(0, 0, 16, 0)
        };
        Grid.SetColumn(handsColumnText, 2);
        handsColumnText.Classes.Add("cell-value");
        handsColumnText.Bind(Visual.IsVisibleProperty, new IsNotSmallSizeExtension().ProvideValue(serviceProvider));
        handsColumnText.Bind(TextBlock.TextProperty, new Binding("HandsPlayed"));
        grid.Children.Add(handsColumnText);

        var valueText = new TextBlock();
        Grid.SetColumn(valueText, 3);
        valueText.Classes.Add("cell-value");
        // "0.##" keeps at most two decimals and drops trailing zeros: 3.456 shows "3.46", 2.0
        // shows "2".
        valueText.Bind(TextBlock.TextProperty, new Binding("Value") { StringFormat = "{0:0.##}" });
        grid.Children.Add(valueText);

        return row;
    }
}

/*
 * Builds one leaderboard row as a control tree in code rather than markup, with every value bound
 * to properties of LeaderboardDisplayItem. The bindings name no source, so they resolve against
 * whatever DataContext the row inherits from the control that hosts it. A bordered row holds a
 * three-column grid: the SecondaryText value on the left, the name and hand count stacked in the
 * middle, and the percentage aligned right.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media.Immutable;

namespace Belrirel.AvaloniaControls;

public partial class LeaderboardWidget : UserControl
{
    internal static Control BuildLeaderboardRow()
    {
        var row = new Border
        {
            MinHeight = 55,
            Margin = new Thickness(0, 2, 0, 2),
            Padding = new Thickness(10, 8, 10, 8),
            HorizontalAlignment = HorizontalAlignment.Stretch,
            BorderBrush = new ImmutableSolidColorBrush(0x20FFFFFFu),
            BorderThickness = new Thickness(1),
            CornerRadius = new CornerRadius(6)
        };
        row.Classes.Add("leaderboard-row");
        // Adds the "even-row" class while IsEven is true and removes it when false, so styles can
        // tint alternating rows without rebuilding the row.
        row.BindClass("even-row", new Binding(nameof(LeaderboardDisplayItem.IsEven)), null);

        var grid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("60,2*,*")
        };
        row.Child = grid;

        var rankText = new TextBlock
        {
            Margin = new Thickness(12, 0, 0, 0),
            HorizontalAlignment = HorizontalAlignment.Left,
            VerticalAlignment = VerticalAlignment.Center,
            FontSize = 16
        };
        Grid.SetColumn(rankText, 0);
        // The first column shows SecondaryText, not a computed position.
        rankText.Bind(TextBlock.TextProperty, new Binding(nameof(LeaderboardDisplayItem.SecondaryText)));
        grid.Children.Add(rankText);

        var details = new StackPanel
        {
            HorizontalAlignment = HorizontalAlignment.Left,
            VerticalAlignment = VerticalAlignment.Center
        };
        Grid.SetColumn(details, 1);
        grid.Children.Add(details);

        var nameText = new TextBlock();
        nameText.Bind(TextBlock.TextProperty, new Binding(nameof(LeaderboardDisplayItem.PrimaryText)));
        details.Children.Add(nameText);

        var handsText = new TextBlock
        {
            FontSize = 14,
            Opacity = 0.5
        };
        // With a HandsCount of 12, the text reads "12 hands".
        handsText.Bind(TextBlock.TextProperty, new Binding(nameof(LeaderboardDisplayItem.HandsCount))
        {
            StringFormat = "{0} hands"
        });
        details.Children.Add(handsText);

        var percentText = new TextBlock
        {
            HorizontalAlignment = HorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Center
        };
        Grid.SetColumn(percentText, 2);
        // If the bound value is numeric, this format keeps at most two decimals and drops trailing
        // zeros: 12.345 shows as "12.35" and 12.0 as "12".
        percentText.Bind(TextBlock.TextProperty, new Binding(nameof(LeaderboardDisplayItem.FormattedPercent))
        {
            StringFormat = "{0:0.##}"
        });
        grid.Children.Add(percentText);

        return row;
    }
}

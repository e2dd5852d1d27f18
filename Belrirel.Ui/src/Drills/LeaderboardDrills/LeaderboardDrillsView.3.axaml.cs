/*
 * Builds, in code, the leaderboard row for the current user and the panel that stacks rows.
 * BuildCurrentUserRow returns a Border holding a five-column grid of rank, avatar, name, hands
 * played and score, each bound by path name to the row's inherited data context. Hands played is
 * built twice, under the name and in its own column, with visibility bound to IsSmallSizeExtension
 * and IsNotSmallSizeExtension respectively, both resolved through the given service provider.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Belrirel.AvaloniaTheme;
using Belrirel.AvaloniaTheme.Responsive;

namespace Belrirel.Ui.Features.Drills.LeaderboardDrills;

public partial class LeaderboardDrillsView : UserControl
{
    private static partial class RowTemplates
    {
        public static object BuildCurrentUserRow(IServiceProvider services)
        {
            var row = new Border();
            row.Classes.Add("lb-row");
            // The extra "current" class lets styles target this row apart from rows carrying only
            // "lb-row".
            row.Classes.Add("current");

            var grid = new Grid();
            row.Child = grid;
            // Fixed 40px rank and 56px score columns line those values up across rows; the avatar
            // column fits its 24px image plus 8px right margin, and the star column gives the name
            // all remaining width.
            grid.ColumnDefinitions = new ColumnDefinitions
            {
                new ColumnDefinition(new GridLength(40, GridUnitType.Pixel)),
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(new GridLength(1, GridUnitType.Star)),
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(new GridLength(56, GridUnitType.Pixel)),
            };

            var rank = new TextBlock();
            grid.Children.Add(rank);
            Grid.SetColumn(rank, 0);
            rank.Classes.Add("cell-rank");
            rank.Bind(TextBlock.TextProperty, new Binding("Rank"));

            var avatar = new Avatar
            {
                Width = 24,
                Height = 24,
                Margin = new Thickness(0, 0, 8, 0),
                VerticalAlignment = VerticalAlignment.Center,
            };
            grid.Children.Add(avatar);
            Grid.SetColumn(avatar, 1);

            var avatarImage = new Image();
            avatar.Content = avatarImage;
            avatarImage.Bind(Image.SourceProperty, new Binding("Avatar"));
            // UniformToFill fills the 24 by 24 avatar by cropping instead of distorting the image.
            avatarImage.Stretch = Stretch.UniformToFill;

            var nameStack = new StackPanel();
            grid.Children.Add(nameStack);
            Grid.SetColumn(nameStack, 2);
            nameStack.VerticalAlignment = VerticalAlignment.Center;

            var name = new TextBlock();
            nameStack.Children.Add(name);
            name.Classes.Add("cell-name");
            name.Bind(TextBlock.TextProperty, new Binding("DisplayName"));

            var handsSmall = new TextBlock();
            nameStack.Children.Add(handsSmall);
            handsSmall.Classes.Add("cell-hands");
            handsSmall.Bind(Visual.IsVisibleProperty, new IsSmallSizeExtension().ProvideValue(services));
            // The format turns a HandsPlayed of 42 into "42 hands".
            handsSmall.Bind(TextBlock.TextProperty, new Binding("HandsPlayed") { StringFormat = "{0} hands" });

            var hands = new TextBlock();
            grid.Children.Add(hands);
            Grid.SetColumn(hands, 3);
            hands.Margin = new Thickness(0, 0, 16, 0);
            hands.Classes.Add("cell-value");
            hands.Bind(Visual.IsVisibleProperty, new IsNotSmallSizeExtension().ProvideValue(services));
            hands.Bind(TextBlock.TextProperty, new Binding("HandsPlayed"));

            var score = new TextBlock();
            grid.Children.Add(score);
            Grid.SetColumn(score, 4);
            score.Classes.Add("cell-value");
            // "0.##" keeps at most two decimals and drops trailing zeros: 12.345 shows as 12.35,
            // 12.5 as 12.5, 12 as 12.
            score.Bind(TextBlock.TextProperty, new Binding("Score") { StringFormat = "{0:0.##}" });

            return row;
        }

        public static object BuildRowsPanel(IServiceProvider services)
        {
            var panel = new StackPanel();
            // At Template priority, a local Spacing value set on the panel later takes precedence
            // over this 8-pixel gap.
            panel.SetValue(StackPanel.SpacingProperty, 8d, BindingPriority.Template);
            return panel;
        }
    }
}

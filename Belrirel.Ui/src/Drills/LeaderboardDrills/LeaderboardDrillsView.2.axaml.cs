/*
 * Builds, in code, one podium entry: a bottom-aligned two-row grid with an avatar holder on top
 * and a pedestal below. No data is read directly. Every displayed value comes from bindings by
 * property name to the control's DataContext, and its look comes from style classes such as
 * "podium-avatar" and "pedestal". The row template hands each LeaderboardDisplayItem row to
 * BuildLeaderboardRow.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Svg.Skia;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaTheme;

namespace Belrirel.Ui.Features.Drills.LeaderboardDrills;

public partial class LeaderboardDrillsView : UserControl
{
    private const string TrophyIconPath = "avares://Belrirel.AvaloniaTheme/Assets/Icons/trophy-outline-rounded.svg";

    /// <summary>
    /// Each call returns a new control tree. The bound names AvatarImage, Rank, DisplayName, Score
    /// and HandsPlayed must exist on the DataContext for the bindings to resolve.
    /// </summary>
    private static Control BuildPodiumEntry()
    {
        var root = new Grid
        {
            VerticalAlignment = VerticalAlignment.Bottom,
            RowDefinitions = new RowDefinitions("Auto,Auto")
        };

        // A Panel places its children in the same space, so the rank chip, aligned bottom-right,
        // overlaps the avatar's corner inside this fixed 60 by 56 holder.
        var avatarHolder = new Panel
        {
            Width = 60d,
            Height = 56d,
            Margin = new Thickness(0d, 0d, 0d, 16d),
            HorizontalAlignment = HorizontalAlignment.Center
        };
        Grid.SetRow(avatarHolder, 0);
        root.Children.Add(avatarHolder);

        var avatarImage = new Image { Stretch = Stretch.UniformToFill };
        avatarImage.Bind(Image.SourceProperty, new Binding("AvatarImage"));

        var avatar = new Avatar
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Top,
            Content = avatarImage
        };
        avatar.Classes.Add("podium-avatar");
        avatarHolder.Children.Add(avatar);

        var rankText = new TextBlock();
        rankText.Bind(TextBlock.TextProperty, new Binding("Rank"));

        var rankChip = new Border
        {
            HorizontalAlignment = HorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Bottom,
            Child = rankText
        };
        rankChip.Classes.Add("rank-chip");
        avatarHolder.Children.Add(rankChip);

        // The trophy is added before the details, so it is drawn beneath the text.
        // IsHitTestVisible false keeps it from taking pointer input.
        var pedestalContent = new Panel();

        var pedestal = new Border { Child = pedestalContent };
        pedestal.Classes.Add("pedestal");
        Grid.SetRow(pedestal, 1);
        root.Children.Add(pedestal);

        var trophy = new Svg(new Uri(TrophyIconPath))
        {
            Width = 57d,
            Height = 57d,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Bottom,
            IsHitTestVisible = false,
            Path = TrophyIconPath
        };
        trophy.Classes.Add("podium-trophy");
        pedestalContent.Children.Add(trophy);

        var details = new StackPanel
        {
            VerticalAlignment = VerticalAlignment.Top,
            Spacing = 2d
        };
        pedestalContent.Children.Add(details);

        var nameText = new TextBlock();
        nameText.Classes.Add("podium-name");
        nameText.Bind(TextBlock.TextProperty, new Binding("DisplayName"));
        details.Children.Add(nameText);

        var scoreText = new TextBlock();
        scoreText.Classes.Add("podium-score");
        // With "0.##", 12.5 shows as "12.5", 12.345 as "12.35" and 7 as "7".
        scoreText.Bind(TextBlock.TextProperty, new Binding("Score") { StringFormat = "{0:0.##}" });
        details.Children.Add(scoreText);

        var handsText = new TextBlock();
        handsText.Classes.Add("podium-hands");
        // For example, 40 shows as "40 hands".
        handsText.Bind(TextBlock.TextProperty, new Binding("HandsPlayed") { StringFormat = "{0} hands" });
        details.Children.Add(handsText);

        return root;
    }

    private static IDataTemplate CreateLeaderboardRowTemplate()
    {
        // Both lambda arguments are discarded. Each row gets its data only through bindings once
        // Avalonia sets its DataContext to the item.
        return new FuncDataTemplate<LeaderboardDisplayItem>((_, _) => BuildLeaderboardRow());
    }
}

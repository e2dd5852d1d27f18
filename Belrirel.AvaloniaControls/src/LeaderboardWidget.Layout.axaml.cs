/*
 * Builds the leaderboard control's whole visual tree in code: a three-place podium, a column
 * header, a scrolling ranked list and a row for the current user. InitializeComponent assembles
 * the tree and registers named parts in one NameScope, which is completed only after
 * BuildPodiumPlace has registered each podium part. Each podium place builds a wide layout and a
 * compact layout, and the styles from AddTop3Styles choose which one shows through the
 * compact-layout and very-compact-layout classes. Every section reads its data through bindings to
 * LeaderboardInfo on the control itself, not through the inherited DataContext.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using Avalonia.Svg.Skia;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Belrirel.AvaloniaControls;

public partial class LeaderboardWidget : UserControl
{
    /// <summary>
    /// Custom numeric format with up to two decimals and no trailing zeros, so 12 shows as "12",
    /// 12.5 as "12.5" and 12.345 as "12.35".
    /// </summary>
    private const string ScoreFormat = "{0:0.##}";

    /// <summary>
    /// Base URI that the podium Svg controls resolve their trophy Path values against.
    /// </summary>
    private static readonly Uri AssetBaseUri = new("avares://Belrirel.AvaloniaControls/LeaderboardWidget.axaml");

    /// <summary>
    /// Podium columns "*,10,*,10,*" put second, first and third at columns 0, 2 and 4; first gets
    /// the smaller top margin (30 against 55) and the taller card (125 against 100), so it stands
    /// highest. The even-row style comes after the plain row style and matches more classes, so it
    /// overrides the background. The list and the current-user row bind with Source = this, so they
    /// ignore any outer DataContext. The current-user row's visibility is the double negation of
    /// its own DataContext. Complete must stay last, after every Register call.
    /// </summary>
    private void InitializeComponent()
    {
        var nameScope = new NameScope();

        Name = "UserControl";
        nameScope.Register("UserControl", this);

        Styles.Add(new Style(x => x.OfType<Border>().Class("leaderboard-row"))
        {
            Setters = { new Setter(Border.BackgroundProperty, new ImmutableSolidColorBrush(Color.Parse("#1F1A1F"))) }
        });
        Styles.Add(new Style(x => x.OfType<Border>().Class("leaderboard-row").Class("even-row"))
        {
            Setters = { new Setter(Border.BackgroundProperty, new ImmutableSolidColorBrush(Color.Parse("#2A252A"))) }
        });

        var outerPanel = new StackPanel();
        Content = outerPanel;

        var mainPanel = new StackPanel();
        outerPanel.Children.Add(mainPanel);

        // Podium for the three best players
        var top3Container = new Grid
        {
            Name = "Top3Container",
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Margin = new Thickness(0, 0, 0, 12)
        };
        nameScope.Register("Top3Container", top3Container);
        AddTop3Styles(top3Container);
        mainPanel.Children.Add(top3Container);

        var podium = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,10,*,10,*"),
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Bottom
        };
        top3Container.Children.Add(podium);

        podium.Children.Add(BuildPodiumPlace(nameScope, "Second", 0, 55, "/Assets/Icons/trophy-2.svg", 27, -15, 100, "#474346", "#272227", "#AFAFAF"));
        podium.Children.Add(BuildPodiumPlace(nameScope, "First", 2, 30, "/Assets/Icons/trophy-1.svg", 32, -12, 125, "#524831", "#544931", "#CEB85E"));
        podium.Children.Add(BuildPodiumPlace(nameScope, "Third", 4, 55, "/Assets/Icons/trophy-3.svg", 30, -15, 100, "#4A2E2B", "#472C2A", "#C2664F"));

        // Column headers of the ranked list
        var header = new Border
        {
            Margin = new Thickness(0, 10, 0, 5),
            Padding = new Thickness(10, 5),
            HorizontalAlignment = HorizontalAlignment.Stretch
        };
        mainPanel.Children.Add(header);

        var headerGrid = new Grid { ColumnDefinitions = new ColumnDefinitions("*,2*,*") };
        header.Child = headerGrid;

        var rankHeader = new TextBlock
        {
            Text = "Rank",
            FontSize = 12,
            FontWeight = FontWeight.SemiBold,
            Opacity = 0.7,
            HorizontalAlignment = HorizontalAlignment.Left
        };
        Grid.SetColumn(rankHeader, 0);
        headerGrid.Children.Add(rankHeader);

        var nameHeader = new TextBlock
        {
            Text = "Name",
            FontSize = 12,
            FontWeight = FontWeight.SemiBold,
            Opacity = 0.7
        };
        Grid.SetColumn(nameHeader, 1);
        headerGrid.Children.Add(nameHeader);

        var scoreHeader = new TextBlock
        {
            Text = "Score",
            FontSize = 12,
            FontWeight = FontWeight.SemiBold,
            HorizontalAlignment = HorizontalAlignment.Right,
            Opacity = 0.7
        };
        Grid.SetColumn(scoreHeader, 2);
        headerGrid.Children.Add(scoreHeader);

        // Ranked list
        var scrollViewer = new ScrollViewer
        {
            MaxHeight = 480,
            VerticalScrollBarVisibility = ScrollBarVisibility.Hidden,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
            HorizontalAlignment = HorizontalAlignment.Stretch
        };
        mainPanel.Children.Add(scrollViewer);

        var itemsControl = new ItemsControl { HorizontalAlignment = HorizontalAlignment.Stretch };
        itemsControl.Bind(ItemsControl.ItemsSourceProperty, new Binding("LeaderboardInfo.Items") { Source = this });
        itemsControl.ItemTemplate = new FuncDataTemplate<LeaderboardDisplayItem>((_, _) => BuildLeaderboardRow());
        scrollViewer.Content = itemsControl;

        // The current user's own position
        var myRankRow = new Border
        {
            Padding = new Thickness(10, 8),
            Margin = new Thickness(0, 2),
            CornerRadius = new CornerRadius(6),
            BorderBrush = new ImmutableSolidColorBrush(Color.Parse("#20FFFFFF")),
            MinHeight = 55,
            BorderThickness = new Thickness(1),
            HorizontalAlignment = HorizontalAlignment.Stretch
        };
        myRankRow.Classes.Add("leaderboard-row");
        myRankRow.Bind(DataContextProperty, new Binding("LeaderboardInfo.CurrentUser") { Source = this });
        myRankRow.Bind(IsVisibleProperty, new Binding("!!."));
        mainPanel.Children.Add(myRankRow);

        var myRankGrid = new Grid { ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto") };
        myRankRow.Child = myRankGrid;

        var myAvatarBorder = new Border
        {
            Width = 35,
            Height = 35,
            CornerRadius = new CornerRadius(100),
            BorderThickness = new Thickness(1),
            BorderBrush = new ImmutableSolidColorBrush(Color.Parse("#40FFFFFF")),
            ClipToBounds = true,
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new Thickness(0, 0, 12, 0)
        };
        Grid.SetColumn(myAvatarBorder, 0);
        myRankGrid.Children.Add(myAvatarBorder);

        var myAvatarInner = new Border
        {
            Width = 33,
            Height = 33,
            ClipToBounds = true,
            CornerRadius = new CornerRadius(100)
        };
        myAvatarBorder.Child = myAvatarInner;
        myAvatarInner.Child = CreateAvatarImage();

        var myRankPanel = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            VerticalAlignment = VerticalAlignment.Center
        };
        Grid.SetColumn(myRankPanel, 1);
        myRankGrid.Children.Add(myRankPanel);

        myRankPanel.Children.Add(new TextBlock
        {
            Text = "My rank: ",
            FontSize = 14,
            FontWeight = FontWeight.SemiBold,
            VerticalAlignment = VerticalAlignment.Center
        });

        var myRankText = new TextBlock
        {
            FontSize = 14,
            FontWeight = FontWeight.Bold,
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new Thickness(0, 0, 20, 0)
        };
        myRankText.Bind(TextBlock.TextProperty, new Binding("Rank"));
        myRankPanel.Children.Add(myRankText);

        var myScorePanel = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            VerticalAlignment = VerticalAlignment.Center
        };
        Grid.SetColumn(myScorePanel, 2);
        myRankGrid.Children.Add(myScorePanel);

        myScorePanel.Children.Add(new TextBlock
        {
            Text = "Score: ",
            FontSize = 14,
            FontWeight = FontWeight.SemiBold,
            VerticalAlignment = VerticalAlignment.Center
        });

        var myScoreText = new TextBlock
        {
            FontSize = 14,
            FontWeight = FontWeight.Bold,
            VerticalAlignment = VerticalAlignment.Center
        };
        myScoreText.Bind(TextBlock.TextProperty, new Binding("Score") { StringFormat = ScoreFormat });
        myScorePanel.Children.Add(myScoreText);

        NameScope.SetNameScope(this, nameScope);
        nameScope.Complete();
    }

    private static void AddTop3Styles(Grid top3Container)
    {
        // These styles live on the podium container, so they affect only the podium, not the
        // ranked list.
        var styles = top3Container.Styles;

        // Each outer avatar is 4 larger than its inner border, which matches the 2-pixel ring on
        // each side: 49 and 45, then 39 and 35 in compact, then 32 and 28 in very compact.
        styles.Add(SquareSizeStyle(x => x.OfType<Border>().Class("avatar-border"), 49));
        styles.Add(SquareSizeStyle(x => x.OfType<Border>().Class("avatar-inner"), 45));
        styles.Add(SquareSizeStyle(x => x.OfType<Grid>().Class("compact-layout").Descendant().OfType<Border>().Class("avatar-border"), 39));
        styles.Add(SquareSizeStyle(x => x.OfType<Grid>().Class("compact-layout").Descendant().OfType<Border>().Class("avatar-inner"), 35));
        styles.Add(SquareSizeStyle(x => x.OfType<Grid>().Class("very-compact-layout").Descendant().OfType<Border>().Class("avatar-border"), 32));
        styles.Add(SquareSizeStyle(x => x.OfType<Grid>().Class("very-compact-layout").Descendant().OfType<Border>().Class("avatar-inner"), 28));

        styles.Add(new Style(x => x.OfType<TextBlock>().Class("player-name"))
        {
            Setters = { new Setter(TextBlock.FontSizeProperty, 14d) }
        });
        styles.Add(new Style(x => x.OfType<TextBlock>().Class("player-score"))
        {
            Setters = { new Setter(TextBlock.FontSizeProperty, 18d) }
        });

        // Names built here must match the names that BuildPodiumPlace registers, for example
        // "FirstPlaceNormal"; renaming one side breaks the layout switch.
        var places = new[] { "Second", "First", "Third" };

        // Default state: the wide layout is shown and the compact stack is hidden. Each
        // iteration's lambda captures its own place.
        foreach (var place in places)
            styles.Add(VisibilityStyle(x => x.OfType<Grid>().Name(place + "PlaceNormal"), true));
        foreach (var place in places)
            styles.Add(VisibilityStyle(x => x.OfType<StackPanel>().Name(place + "PlaceCompact"), false));
        // Under either compact class the wide layout is hidden and the compact stack is shown
        // instead.
        foreach (var place in places)
            styles.Add(VisibilityStyle(x => x.OfType<Grid>().Class("compact-layout").Descendant().OfType<Grid>().Name(place + "PlaceNormal"), false));
        foreach (var place in places)
            styles.Add(VisibilityStyle(x => x.OfType<Grid>().Class("very-compact-layout").Descendant().OfType<Grid>().Name(place + "PlaceNormal"), false));
        foreach (var place in places)
            styles.Add(VisibilityStyle(x => x.OfType<Grid>().Class("compact-layout").Descendant().OfType<StackPanel>().Name(place + "PlaceCompact"), true));
        foreach (var place in places)
            styles.Add(VisibilityStyle(x => x.OfType<Grid>().Class("very-compact-layout").Descendant().OfType<StackPanel>().Name(place + "PlaceCompact"), true));

        // MaxWidth gives CharacterEllipsis a width to trim against in the compact stack. The wide
        // layout's name keeps its local MaxWidth of 150, because a local value outranks a style
        // setter.
        styles.Add(new Style(x => x.OfType<Grid>().Class("compact-layout").Descendant().OfType<TextBlock>().Class("player-name"))
        {
            Setters =
            {
                new Setter(TextBlock.FontSizeProperty, 13d),
                new Setter(MaxWidthProperty, 90d)
            }
        });
        styles.Add(new Style(x => x.OfType<Grid>().Class("compact-layout").Descendant().OfType<TextBlock>().Class("player-score"))
        {
            Setters = { new Setter(TextBlock.FontSizeProperty, 18d) }
        });
        // Added after the compact styles, so if both classes are present, these sizes win.
        styles.Add(new Style(x => x.OfType<Grid>().Class("very-compact-layout").Descendant().OfType<TextBlock>().Class("player-name"))
        {
            Setters =
            {
                new Setter(TextBlock.FontSizeProperty, 11d),
                new Setter(MaxWidthProperty, 70d)
            }
        });
        styles.Add(new Style(x => x.OfType<Grid>().Class("very-compact-layout").Descendant().OfType<TextBlock>().Class("player-score"))
        {
            Setters = { new Setter(TextBlock.FontSizeProperty, 14d) }
        });
    }

    /// <summary>
    /// Sets Width and Height to the same value, giving the square box that the rounded corners turn
    /// into a circle.
    /// </summary>
    private static Style SquareSizeStyle(Func<Selector?, Selector> selector, double size) =>
        new(selector)
        {
            Setters =
            {
                new Setter(WidthProperty, size),
                new Setter(HeightProperty, size)
            }
        };

    private static Style VisibilityStyle(Func<Selector?, Selector> selector, bool isVisible) =>
        new(selector)
        {
            Setters = { new Setter(IsVisibleProperty, isVisible) }
        };

    /// <summary>
    /// Builds one podium column, bound to LeaderboardInfo.{place}Place, and registers its named
    /// parts in the shared scope.
    /// </summary>
    private Grid BuildPodiumPlace(
        INameScope nameScope,
        string place,
        int column,
        double topMargin,
        string trophyPath,
        double trophySize,
        double trophyOffset,
        double cardHeight,
        string glowColor,
        string edgeColor,
        string accentColor)
    {
        var accent = Color.Parse(accentColor);

        var placeGrid = new Grid { Margin = new Thickness(0, topMargin, 0, 0) };
        Grid.SetColumn(placeGrid, column);
        placeGrid.Bind(DataContextProperty, new Binding($"LeaderboardInfo.{place}Place") { Source = this });
        // A binding with no path reads the DataContext itself, so the whole place is hidden while
        // that place has no player.
        placeGrid.Bind(IsVisibleProperty, new Binding { Converter = ObjectConverters.IsNotNull });

        // ZIndex 1 draws the trophy over the card; the negative top margin lifts it partly above
        // the column's top edge.
        placeGrid.Children.Add(new Avalonia.Svg.Skia.Svg(AssetBaseUri)
        {
            Path = trophyPath,
            Width = trophySize,
            Height = trophySize,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Top,
            Margin = new Thickness(0, trophyOffset, 0, 0),
            ZIndex = 1
        });

        // Equal MinHeight and MaxHeight fix the card height. The glow runs from the bottom to 38%
        // of the height, and above that the card is the row color.
        var placeBorder = new Border
        {
            Name = $"{place}PlaceBorder",
            Margin = new Thickness(5, 5, 5, 0),
            Padding = new Thickness(20, 15),
            MinHeight = cardHeight,
            MaxHeight = cardHeight,
            CornerRadius = new CornerRadius(8),
            VerticalAlignment = VerticalAlignment.Bottom,
            BorderThickness = new Thickness(1),
            Background = CreateVerticalGradient(Color.Parse(glowColor), 0, Color.Parse("#1F1A1F"), 0.38),
            BorderBrush = CreateVerticalGradient(Color.Parse(edgeColor), 0, accent, 1)
        };
        nameScope.Register($"{place}PlaceBorder", placeBorder);
        placeGrid.Children.Add(placeBorder);

        // Holds both layouts at once; the podium styles decide which one is visible.
        var placeContent = new Grid
        {
            Name = $"{place}PlaceContent",
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center
        };
        nameScope.Register($"{place}PlaceContent", placeContent);
        placeBorder.Child = placeContent;

        // Wide layout: avatar beside name and score
        var normalLayout = new Grid
        {
            Name = $"{place}PlaceNormal",
            ColumnDefinitions = new ColumnDefinitions("Auto,12,*")
        };
        nameScope.Register($"{place}PlaceNormal", normalLayout);
        placeContent.Children.Add(normalLayout);

        // Each layout gets its own avatar, because one control can have only one parent.
        var normalAvatar = CreatePodiumAvatar(accent);
        Grid.SetColumn(normalAvatar, 0);
        normalAvatar.VerticalAlignment = VerticalAlignment.Center;
        normalLayout.Children.Add(normalAvatar);

        var normalDetails = new StackPanel
        {
            Orientation = Orientation.Vertical,
            VerticalAlignment = VerticalAlignment.Center
        };
        Grid.SetColumn(normalDetails, 2);
        normalLayout.Children.Add(normalDetails);

        var normalName = CreatePlayerName(accent, HorizontalAlignment.Left);
        normalName.MaxWidth = 150;
        normalName.Margin = new Thickness(0, 0, 0, 5);
        normalDetails.Children.Add(normalName);
        normalDetails.Children.Add(CreatePlayerScore(HorizontalAlignment.Left));

        // Narrow layout: avatar above name and score
        var compactLayout = new StackPanel
        {
            Name = $"{place}PlaceCompact",
            Orientation = Orientation.Vertical
        };
        nameScope.Register($"{place}PlaceCompact", compactLayout);
        placeContent.Children.Add(compactLayout);

        var compactAvatar = CreatePodiumAvatar(accent);
        compactAvatar.HorizontalAlignment = HorizontalAlignment.Center;
        compactAvatar.Margin = new Thickness(0, 0, 0, 4);
        compactLayout.Children.Add(compactAvatar);

        var compactName = CreatePlayerName(accent, HorizontalAlignment.Center);
        compactName.Margin = new Thickness(0, 0, 0, 2);
        compactLayout.Children.Add(compactName);
        compactLayout.Children.Add(CreatePlayerScore(HorizontalAlignment.Center));

        return placeGrid;
    }

    /// <summary>
    /// StartPoint (0,1) is the bottom and EndPoint (0,0) is the top, so offsets count upward. With
    /// offsets 0 and 0.38, the color is fully topColor from 38% of the height to the top.
    /// </summary>
    private static LinearGradientBrush CreateVerticalGradient(Color bottomColor, double bottomOffset, Color topColor, double topOffset) =>
        new()
        {
            StartPoint = new RelativePoint(0, 1, RelativeUnit.Relative),
            EndPoint = new RelativePoint(0, 0, RelativeUnit.Relative),
            GradientStops =
            {
                new GradientStop(bottomColor, bottomOffset),
                new GradientStop(topColor, topOffset)
            }
        };

    /// <summary>
    /// Sets no size of its own: the avatar-border and avatar-inner styles size both borders, and
    /// the radius of 100 rounds any of those sizes into a circle.
    /// </summary>
    private static Border CreatePodiumAvatar(Color accent)
    {
        var avatarBorder = new Border
        {
            CornerRadius = new CornerRadius(100),
            BorderThickness = new Thickness(2),
            BorderBrush = new ImmutableSolidColorBrush(accent),
            ClipToBounds = true
        };
        avatarBorder.Classes.Add("avatar-border");

        var avatarInner = new Border
        {
            ClipToBounds = true,
            CornerRadius = new CornerRadius(100)
        };
        avatarInner.Classes.Add("avatar-inner");
        avatarBorder.Child = avatarInner;

        avatarInner.Child = CreateAvatarImage();
        return avatarBorder;
    }

    /// <summary>
    /// Avatar reads from the inherited DataContext, which is a podium place or the current user,
    /// depending on where the image is placed.
    /// </summary>
    private static Image CreateAvatarImage()
    {
        var avatar = new Image { ClipToBounds = true };
        avatar.Bind(Image.SourceProperty, new Binding("Avatar"));
        return avatar;
    }

    /// <summary>
    /// Trimming with an ellipsis only takes effect once a MaxWidth is set by the caller or by a
    /// compact style.
    /// </summary>
    private static TextBlock CreatePlayerName(Color accent, HorizontalAlignment alignment)
    {
        var nameText = new TextBlock
        {
            HorizontalAlignment = alignment,
            FontWeight = FontWeight.SemiBold,
            Foreground = new ImmutableSolidColorBrush(accent),
            TextTrimming = TextTrimming.CharacterEllipsis
        };
        nameText.Bind(TextBlock.TextProperty, new Binding("Name"));
        // The player-name class lets the podium styles change its font size and width for each
        // layout.
        nameText.Classes.Add("player-name");
        return nameText;
    }

    private static TextBlock CreatePlayerScore(HorizontalAlignment alignment)
    {
        var scoreText = new TextBlock
        {
            HorizontalAlignment = alignment,
            FontWeight = FontWeight.Bold
        };
        // Uses the shared ScoreFormat, so podium and current-user scores round the same way.
        scoreText.Bind(TextBlock.TextProperty, new Binding("Score") { StringFormat = ScoreFormat });
        scoreText.Classes.Add("player-score");
        return scoreText;
    }
}

/*
 * Builds the node navigation control's visual tree in code. It is a horizontally scrolling
 * eight-column grid that alternates node item lists with bordered flop, turn and river cards, and
 * ends with a loading spinner. Each named element is registered in one name scope, which is
 * attached and completed only after the tree is built. The grid's data context is bound to the
 * control itself, so relative binding paths resolve against NodeNavigation's own properties.
 */
using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Media;
using Avalonia.Styling;
using CommunityToolkit.Mvvm.Input;
using Belrirel.Ui.Shared;
using R3;

namespace Belrirel.AvaloniaControls;

public partial class NodeNavigation : UserControl
{
    /// <summary>
    /// On Android and iOS this hides the horizontal scroll bar and drops the street borders' bottom
    /// margin.
    /// </summary>
    private static bool IsMobileFormFactor => OperatingSystem.IsAndroid() || OperatingSystem.IsIOS();

    private void InitializeComponent()
    {
        var nameScope = new NameScope();

        Name = "UserControl";
        nameScope.Register("UserControl", this);

        Resources.Add("NodeNavItemsPanelTemplate", CreateNodeNavItemsPanelTemplate());
        Resources.Add("ChildNodeTemplate", CreateChildNodeTemplate());
        Resources.Add("NodeNavItemTemplate", CreateNodeNavItemTemplate());

        var scrollViewer = new ScrollViewer
        {
            Name = "PART_ScrollViewer",
            HorizontalScrollBarVisibility = IsMobileFormFactor ? ScrollBarVisibility.Hidden : ScrollBarVisibility.Auto
        };
        nameScope.Register("PART_ScrollViewer", scrollViewer);
        Content = scrollViewer;

        var grid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("Auto,Auto,Auto,Auto,Auto,Auto,Auto,Auto")
        };
        grid.Bind(DataContextProperty, new Binding { Source = this });

        grid.Styles.Add(new Style(x => x.OfType<TextBlock>().Class("board-card-text"))
        {
            Setters =
            {
                new Setter(TextBlock.TextAlignmentProperty, TextAlignment.Center),
                new Setter(VerticalAlignmentProperty, VerticalAlignment.Center),
                new Setter(TextBlock.FontSizeProperty, 11d),
                new Setter(OpacityProperty, 0.8)
            }
        });

        grid.Children.Add(CreateNodeItemsControl(nameScope, "PreflopItemsControl", 0, "PreflopItems", new Thickness()));

        var flopCards = new ItemsControl
        {
            ClipToBounds = false,
            ItemsPanel = new FuncTemplate<Panel>(CreateFlopCardsPanel),
            ItemTemplate = new FuncDataTemplate<object>((_, _) => CreateFlopCardItem())
        };
        flopCards.Bind(ItemsControl.ItemsSourceProperty, new Binding("FlopCards"));
        grid.Children.Add(CreateStreetBorder(nameScope, "FlopBorder", 1, "!!FlopCards.Count", "FlopPotSize", "FlopSpr", "SelectFlopCommand", flopCards));

        grid.Children.Add(CreateNodeItemsControl(nameScope, "FlopItemsControl", 2, "FlopItems", new Thickness(10, 0, 0, 0)));

        grid.Children.Add(CreateStreetBorder(nameScope, "TurnBorder", 3, "!!TurnCard.Length", "TurnPotSize", "TurnSpr", "SelectTurnCommand", CreateBoardCard("TurnCard")));

        grid.Children.Add(CreateNodeItemsControl(nameScope, "TurnItemsControl", 4, "TurnItems", new Thickness(10, 0, 0, 0)));

        grid.Children.Add(CreateStreetBorder(nameScope, "RiverBorder", 5, "!!RiverCard.Length", "RiverPotSize", "RiverSpr", "SelectRiverCommand", CreateBoardCard("RiverCard")));

        grid.Children.Add(CreateNodeItemsControl(nameScope, "RiverItemsControl", 6, "RiverItems", new Thickness(10, 0, 0, 0)));

        var spinner = new Spinner
        {
            Name = "LoaderSpinner",
            Width = 60,
            Height = 40
        };
        nameScope.Register("LoaderSpinner", spinner);
        Grid.SetColumn(spinner, 7);
        spinner.Bind(IsVisibleProperty, new Binding("IsLoading"));
        grid.Children.Add(spinner);

        scrollViewer.Content = grid;

        NameScope.SetNameScope(this, nameScope);
        nameScope.Complete();
    }

    private ItemsControl CreateNodeItemsControl(NameScope nameScope, string name, int column, string itemsPath, Thickness margin)
    {
        var itemsControl = new ItemsControl
        {
            Name = name,
            Margin = margin,
            ItemTemplate = (IDataTemplate)Resources["NodeNavItemTemplate"]!,
            ItemsPanel = (ITemplate<Panel>)Resources["NodeNavItemsPanelTemplate"]!
        };
        nameScope.Register(name, itemsControl);
        Grid.SetColumn(itemsControl, column);
        itemsControl.Bind(ItemsControl.ItemsSourceProperty, new Binding(itemsPath));
        return itemsControl;
    }

    /// <summary>
    /// The visibility path is a double negation such as "!!FlopCards.Count", so a count of 0 or an
    /// empty card string hides the border.
    /// </summary>
    private Border CreateStreetBorder(NameScope nameScope, string name, int column, string visibilityPath, string potSizePath, string sprPath, string commandPath, Control buttonContent)
    {
        var button = new Button { Content = buttonContent };
        // The button takes the middle Auto row, between the pot text in row 0 and the SPR text in
        // row 2.
        Grid.SetRow(button, 1);
        button.Classes.Add("btn-clear");
        button.Bind(Button.CommandProperty, new Binding(commandPath));

        var content = new Grid
        {
            RowDefinitions = new RowDefinitions("*,Auto,*")
        };
        content.Children.Add(CreateInfoText("Pot: ", potSizePath, 0));
        content.Children.Add(button);
        content.Children.Add(CreateInfoText("SPR: ", sprPath, 2));

        var border = new Border
        {
            Name = name,
            Margin = IsMobileFormFactor ? new Thickness(10, 0, 0, 0) : new Thickness(10, 0, 0, 16),
            Padding = new Thickness(10),
            Child = content
        };
        nameScope.Register(name, border);
        Grid.SetColumn(border, column);
        border.Classes.Add("card");
        border.Bind(IsVisibleProperty, new Binding(visibilityPath));
        return border;
    }

    private static TextBlock CreateInfoText(string label, string valuePath, int row)
    {
        var valueRun = new Run();
        valueRun.Bind(Run.TextProperty, new Binding(valuePath));

        var textBlock = new TextBlock
        {
            Inlines = new InlineCollection { new Run(label), " ", valueRun }
        };
        Grid.SetRow(textBlock, row);
        textBlock.Classes.Add("board-card-text");
        return textBlock;
    }

    private static PokerCard CreateBoardCard(string cardPath)
    {
        var pokerCard = new PokerCard();
        pokerCard.Bind(PokerCard.CardProperty, new Binding(cardPath));
        pokerCard.ClipToBounds = false;
        // ShowingCards is looked up on the enclosing NodeNavigation instead of through the data
        // context.
        pokerCard.Bind(PokerCard.IsShowingCardsProperty, new Binding("ShowingCards")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(NodeNavigation) }
        });
        pokerCard.PokerCardSize = PokerCardSize.Normal;
        return pokerCard;
    }
}

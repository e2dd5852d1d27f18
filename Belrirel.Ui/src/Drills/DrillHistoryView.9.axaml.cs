/*
 * Builds, in code, one row of the drill history list: a five-column grid whose cells bind to
 * properties of the row's data item. The board cell shows either a preflop label or a small card
 * per board card. The action, correct-action and result cells show text. A final button opens the
 * spot through a command found on the view's "root" element. Styling classes follow the item's
 * IsIncorrect flag, so incorrect rows and actions can be styled differently.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Svg.Skia;
using Belrirel.AvaloniaControls;

namespace Belrirel.Ui.Features.Drills;

public partial class DrillHistoryView : UserControl
{
    private Control BuildHistoryRow()
    {
        // Columns run board, user action, correct action, result, open; the four star columns
        // split the spare width equally and the Auto column fits the button.
        var row = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,*,*,*,Auto")
        };
        row.BindClass("incorrect-row", new Binding("IsIncorrect"), null);

        var boardCell = new Border { MinWidth = 110 };
        Grid.SetColumn(boardCell, 0);
        boardCell.Classes.Add("data-cell");
        row.Children.Add(boardCell);

        var boardPanel = new Panel();
        boardCell.Child = boardPanel;

        // The label and the card list share one Panel, so they overlap in the same cell; only the
        // label's visibility depends on IsPreflop.
        var preflopText = new TextBlock
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            [!Visual.IsVisibleProperty] = new Binding("IsPreflop"),
            Opacity = 0.6,
            Text = "Preflop"
        };
        boardPanel.Children.Add(preflopText);

        var boardCards = new ItemsControl
        {
            [!ItemsControl.ItemsSourceProperty] = new Binding("BoardCards"),
            ItemsPanel = new FuncTemplate<Panel?>(() => new StackPanel
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                Orientation = Orientation.Horizontal,
                Spacing = 2
            }),
            ItemTemplate = new FuncDataTemplate<object>((_, _) => BuildBoardCard())
        };
        boardPanel.Children.Add(boardCards);

        var userActionCell = new Border { MinWidth = 70 };
        Grid.SetColumn(userActionCell, 1);
        userActionCell.Classes.Add("data-cell");
        row.Children.Add(userActionCell);

        var userActionText = new TextBlock();
        userActionCell.Child = userActionText;
        // User action and result get the incorrect-action class, while the correct action is only
        // dimmed and never gets that class.
        userActionText.BindClass("incorrect-action", new Binding("IsIncorrect"), null);
        userActionText[!TextBlock.TextProperty] = new Binding("UserAction")
        {
            Converter = BelrirelConverters.TruncateAction
        };

        var correctActionCell = new Border { MinWidth = 70 };
        Grid.SetColumn(correctActionCell, 2);
        correctActionCell.Classes.Add("data-cell");
        row.Children.Add(correctActionCell);

        var correctActionText = new TextBlock { Opacity = 0.7 };
        correctActionCell.Child = correctActionText;
        correctActionText[!TextBlock.TextProperty] = new Binding("CorrectAction")
        {
            Converter = BelrirelConverters.TruncateAction
        };

        var resultCell = new Border { MinWidth = 70 };
        Grid.SetColumn(resultCell, 3);
        resultCell.Classes.Add("data-cell");
        row.Children.Add(resultCell);

        var resultText = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center };
        resultCell.Child = resultText;
        resultText.BindClass("incorrect-action", new Binding("IsIncorrect"), null);
        resultText[!TextBlock.TextProperty] = new Binding("Result");

        var openCell = new Border();
        Grid.SetColumn(openCell, 4);
        openCell.Classes.Add("data-cell");
        row.Children.Add(openCell);

        var openButton = new Button();
        openCell.Child = openButton;
        openButton.Classes.Add("btn-clear");
        // The row's DataContext is a history item, so the command is resolved from the element
        // named "root" through this view's name scope rather than from the row.
        openButton[!Button.CommandProperty] = new Binding("DataContext.OpenSpotCommand")
        {
            ElementName = "root",
            NameScope = new WeakReference<INameScope?>(NameScope.GetNameScope(this))
        };
        // A path-less binding passes the row's own data item as the command parameter.
        openButton[!Button.CommandParameterProperty] = new Binding();
        openButton.Content = new Svg(new Uri("avares://Belrirel.Ui/"))
        {
            Height = 14,
            Path = "avares://Belrirel.AvaloniaControls/Assets/Icons/open-external.svg"
        };

        return row;
    }

    /// <summary>
    /// Each board card item is bound whole as the card's Card value.
    /// </summary>
    private static Control BuildBoardCard()
    {
        return new PokerCard
        {
            [!PokerCard.CardProperty] = new Binding(),
            IsShowingCards = true,
            PokerCardSize = PokerCardSize.Small
        };
    }
}

using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Belrirel.AvaloniaControls;

namespace Belrirel.Ui.Features.Drills;

/// <summary>
/// Control for browsing drill history with hand visualization.
/// </summary>
public partial class DrillHistoryView : UserControl
{
    // Items panel and item template for the hand cards row
    private static readonly ITemplate<Panel?> HandCardsPanelTemplate =
        new FuncTemplate<Panel?>(CreateCardsPanel);

    /// <summary>
    /// This template matches any item type and ignores its arguments.
    /// </summary>
    private static readonly IDataTemplate HandCardTemplate =
        new FuncDataTemplate<object?>((_, _) => CreateCard());

    // Items panel and item template for the board cards row
    private static readonly ITemplate<Panel?> BoardCardsPanelTemplate =
        new FuncTemplate<Panel?>(CreateCardsPanel);

    private static readonly IDataTemplate BoardCardTemplate =
        new FuncDataTemplate<object?>((_, _) => CreateCard());

    public DrillHistoryView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// This returns a new panel on every call, so the hand row and the board row each get their own
    /// instance.
    /// </summary>
    private static Panel CreateCardsPanel()
    {
        return new StackPanel
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            Orientation = Orientation.Horizontal,
            Spacing = 2
        };
    }

    private static Control CreateCard()
    {
        var card = new PokerCard();
        // An empty binding has no path, so each card binds to its DataContext, which is the item
        // itself, and each item is used as the card value.
        card.Bind(PokerCard.CardProperty, new Binding());
        // The cards are always shown face-up.
        card.IsShowingCards = true;
        card.PokerCardSize = PokerCardSize.Small;
        return card;
    }
}

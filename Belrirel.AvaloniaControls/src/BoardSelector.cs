using System.Windows.Input;
using Avalonia.Controls.Primitives;
using CommunityToolkit.Mvvm.Input;
using Poker;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// The 52-card grid for picking board cards: one row per suit, ranks from ace down. The played
/// <see cref="BoardCards"/> are dead; the picks fill the board street by street (flop three cards,
/// turn and river one each, see <see cref="BoardSelectorMode"/>) up to five board cards. Every
/// change of the picks goes to <see cref="PickedCardsChangedCommand"/> as one string without the
/// played cards, e.g. "AhKd7c".
/// </summary>
public partial class BoardSelector : UserControl
{
    private const int BoardSize = 5;

    public static readonly StyledProperty<string?> BoardCardsProperty =
        AvaloniaProperty.Register<BoardSelector, string?>(nameof(BoardCards));

    public static readonly StyledProperty<string?> InitialPickedCardsProperty =
        AvaloniaProperty.Register<BoardSelector, string?>(nameof(InitialPickedCards));

    public static readonly StyledProperty<ICommand?> PickedCardsChangedCommandProperty =
        AvaloniaProperty.Register<BoardSelector, ICommand?>(nameof(PickedCardsChangedCommand));

    public static readonly StyledProperty<PokerCardSize> PokerCardSizeProperty =
        AvaloniaProperty.Register<BoardSelector, PokerCardSize>(nameof(PokerCardSize), PokerCardSize.Small);

    private readonly List<string> _picked = [];
    private readonly Dictionary<string, ToggleButton> _buttons = [];
    private readonly List<PokerCard> _cards = [];

    public BoardSelector()
    {
        var grid = new UniformGrid { Columns = 13, HorizontalAlignment = Avalonia.Layout.HorizontalAlignment.Center };
        foreach (var suit in PokerHelper.SUITS)
        {
            foreach (var rank in PokerHelper.RANKS.Reverse())
            {
                var card = rank + suit;
                var pokerCard = new PokerCard { Card = card, IsShowingCards = true, PokerCardSize = PokerCardSize };
                var button = new ToggleButton
                {
                    Content = pokerCard,
                    Padding = new Thickness(0),
                    Margin = new Thickness(2),
                    MinWidth = 0,
                    MinHeight = 0,
                    Command = CardSelectedCommand,
                    CommandParameter = card,
                };
                _cards.Add(pokerCard);
                _buttons[card] = button;
                grid.Children.Add(button);
            }
        }

        Content = grid;
        Refresh();
    }

    /// <summary>The played board as one string, e.g. "AhKd7c"; its cards can't be picked.</summary>
    public string? BoardCards
    {
        get => GetValue(BoardCardsProperty);
        set => SetValue(BoardCardsProperty, value);
    }

    /// <summary>The picks shown at the start and again whenever the played board changes.</summary>
    public string? InitialPickedCards
    {
        get => GetValue(InitialPickedCardsProperty);
        set => SetValue(InitialPickedCardsProperty, value);
    }

    public ICommand? PickedCardsChangedCommand
    {
        get => GetValue(PickedCardsChangedCommandProperty);
        set => SetValue(PickedCardsChangedCommandProperty, value);
    }

    public PokerCardSize PokerCardSize
    {
        get => GetValue(PokerCardSizeProperty);
        set => SetValue(PokerCardSizeProperty, value);
    }

    /// <summary>The picks in the order they were made.</summary>
    public IReadOnlyList<string> PickedCards => _picked;

    private List<string> PlayedCards => PokerHelper.GetCardsFromString(BoardCards ?? "");

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);
        if (change.Property == BoardCardsProperty || change.Property == InitialPickedCardsProperty)
        {
            _picked.Clear();
            _picked.AddRange(PokerHelper.GetCardsFromString(InitialPickedCards ?? ""));
            Refresh();
        }
        else if (change.Property == PokerCardSizeProperty)
        {
            foreach (var card in _cards)
            {
                card.PokerCardSize = PokerCardSize;
            }
        }
    }

    /// <summary>
    /// Picks a live card, or takes back a picked one. A played card, or a new card once the board
    /// has five cards, is ignored.
    /// </summary>
    [RelayCommand]
    private void CardSelected(string? card)
    {
        if (card is null)
        {
            return;
        }

        if (!_picked.Remove(card))
        {
            var played = PlayedCards;
            if (played.Contains(card) || played.Count + _picked.Count >= BoardSize)
            {
                Refresh();
                return;
            }

            _picked.Add(card);
        }

        PicksChanged();
    }

    /// <summary>
    /// Completes the street being picked with random live cards: the flop up to three board cards,
    /// then the turn, then the river. A full board is left as it is.
    /// </summary>
    [RelayCommand]
    private void RandomClicked()
    {
        var played = PlayedCards;
        var count = played.Count + _picked.Count;
        if (count >= BoardSize)
        {
            return;
        }

        var streetEnd = count < 3 ? 3 : count + 1;
        var live = PokerHelper.GetNewDeck().Except(played).Except(_picked).ToList();
        for (; count < streetEnd; count++)
        {
            var index = PokerHelper.Rng.Next(live.Count);
            _picked.Add(live[index]);
            live.RemoveAt(index);
        }

        PicksChanged();
    }

    private void PicksChanged()
    {
        Refresh();
        PickedCardsChangedCommand?.Execute(string.Concat(_picked));
    }

    private void Refresh()
    {
        var played = PlayedCards;
        foreach (var (card, button) in _buttons)
        {
            button.IsEnabled = !played.Contains(card);
            button.IsChecked = _picked.Contains(card);
        }
    }
}

namespace Belrirel.AvaloniaControls;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaTheme;

/// <summary>
/// Board cards display showing 3-5 cards based on mode.
/// Each slot shows a card or placeholder, clicking an occupied slot passes its card to <see cref="CardClickedCommand"/>.
/// Includes a random button at the right.
/// </summary>
public partial class BoardDisplay : UserControl
{
    private ICommand? _cardClickedCommand;
    private ICommand? _randomClickedCommand;

    /// <summary>
    /// The display mode (Flop, Turn, River) - controls how many cards are shown.
    /// </summary>
    public static readonly StyledProperty<BoardDisplayMode> ModeProperty =
        AvaloniaProperty.Register<BoardDisplay, BoardDisplayMode>(nameof(Mode), BoardDisplayMode.Turn);

    /// <summary>
    /// The board cards as a concatenated string (e.g., "AhKd7c5s3h").
    /// </summary>
    public static readonly StyledProperty<string?> BoardCardsProperty =
        AvaloniaProperty.Register<BoardDisplay, string?>(nameof(BoardCards));

    /// <summary>
    /// Command to execute when a card slot is clicked (passes card string like "Ah").
    /// </summary>
    public static readonly DirectProperty<BoardDisplay, ICommand?> CardClickedCommandProperty =
        AvaloniaProperty.RegisterDirect<BoardDisplay, ICommand?>(
            nameof(CardClickedCommand),
            o => o.CardClickedCommand,
            (o, v) => o.CardClickedCommand = v);

    /// <summary>
    /// Command to execute when the random button is clicked.
    /// </summary>
    public static readonly DirectProperty<BoardDisplay, ICommand?> RandomClickedCommandProperty =
        AvaloniaProperty.RegisterDirect<BoardDisplay, ICommand?>(
            nameof(RandomClickedCommand),
            o => o.RandomClickedCommand,
            (o, v) => o.RandomClickedCommand = v);

    /// <summary>
    /// Gets the board card slots.
    /// </summary>
    public ObservableCollection<BoardSlot> Slots { get; } = new();

    public BoardDisplay()
    {
        // These get-only commands raise no change notification, so they must exist before
        // InitializeComponent for the template bindings to pick them up. They forward to the
        // bindable commands, so a click does nothing while the outer command is null.
        InternalCardClickedCommand = new RelayCommand<string?>(card => CardClickedCommand?.Execute(card));
        InternalRandomClickedCommand = new RelayCommand(() => RandomClickedCommand?.Execute(null));
        InitializeComponent();
        // Defaults raise no property change, so slots are built here; with the default Turn mode
        // this gives four placeholders.
        UpdateSlots();
    }

    /// <summary>
    /// Gets or sets the display mode.
    /// </summary>
    public BoardDisplayMode Mode
    {
        get => GetValue(ModeProperty);
        set => SetValue(ModeProperty, value);
    }

    /// <summary>
    /// Gets or sets the board cards string.
    /// </summary>
    public string? BoardCards
    {
        get => GetValue(BoardCardsProperty);
        set => SetValue(BoardCardsProperty, value);
    }

    /// <summary>
    /// Gets or sets the command executed when a card slot is clicked (passes card string like "Ah").
    /// </summary>
    public ICommand? CardClickedCommand
    {
        get => _cardClickedCommand;
        set => SetAndRaise(CardClickedCommandProperty, ref _cardClickedCommand, value);
    }

    /// <summary>
    /// Gets or sets the command executed when the random button is clicked.
    /// </summary>
    public ICommand? RandomClickedCommand
    {
        get => _randomClickedCommand;
        set => SetAndRaise(RandomClickedCommandProperty, ref _randomClickedCommand, value);
    }

    /// <summary>
    /// Internal command for card clicks - passes the card string.
    /// </summary>
    public RelayCommand<string?> InternalCardClickedCommand { get; }

    /// <summary>
    /// Internal command for random button clicks.
    /// </summary>
    public RelayCommand InternalRandomClickedCommand { get; }

    /// <inheritdoc/>
    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        if (change.Property == ModeProperty || change.Property == BoardCardsProperty)
        {
            UpdateSlots();
        }
    }

    private void UpdateSlots()
    {
        // An undefined enum value, such as a cast integer, throws here.
        var count = Mode switch
        {
            BoardDisplayMode.Flop => 3,
            BoardDisplayMode.Turn => 4,
            BoardDisplayMode.River => 5,
            _ => throw new ArgumentOutOfRangeException(nameof(Mode), Mode, null),
        };

        // Parse cards from the string (each card is 2 characters)
        var cards = ParseCards(BoardCards);

        // Slots are rebuilt from scratch on every Mode or BoardCards change.
        Slots.Clear();
        for (int i = 0; i < count; i++)
        {
            // Cards beyond the mode's count are ignored and missing ones become empty
            // placeholders: Flop with "AhKd7c5s" shows Ah, Kd and 7c; Turn with "AhKd" shows two
            // cards and two placeholders.
            var card = i < cards.Count ? cards[i] : null;
            Slots.Add(new BoardSlot(card));
        }
    }

    private static List<string> ParseCards(string? boardCards)
    {
        var result = new List<string>();
        // Null, empty or whitespace-only input yields no cards, so every slot is a placeholder.
        if (string.IsNullOrWhiteSpace(boardCards))
        {
            return result;
        }

        // Stops one short of the end so a trailing odd character is dropped, not split: "AhKd7"
        // gives "Ah" and "Kd". Characters are not checked as valid ranks or suits.
        for (int i = 0; i + 1 < boardCards.Length; i += 2)
        {
            result.Add(boardCards.Substring(i, 2));
        }

        return result;
    }
}

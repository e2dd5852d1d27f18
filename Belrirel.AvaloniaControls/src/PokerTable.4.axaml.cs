/*
 * Animates a poker hand on the table canvas and keeps the seat and board state those animations
 * use. AnimateTablePreparation queues one sequence: it moves the dealer button to its seat
 * coordinates, then posts each blind and straddle by setting the poster's ChipsOut and swapping
 * chip images, then deals two face-down cards to each dealt-in player, going round from the seat
 * after the button. AnimateUpdateBoard slides board cards out from the first card holder only on
 * the first update after a new hand, which _dealtCards tracks, and then snaps every board card
 * onto its holder. Both paths read ShouldAnimate, ShouldPlaySound and the token of Cts, and their
 * dealing loops stop early once that token is cancelled.
 */
using Avalonia;
using Avalonia.Animation;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.AvaloniaControls.SoundPlayer;
using Belrirel.AvaloniaControls.Utilities;
using Poker.Enums;
using System.Diagnostics.CodeAnalysis;
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Input;
using System.Windows.Input;
using System.Collections.Immutable;
using Belrirel.AvaloniaControls.Pages;
using Avalonia.Controls.Templates;
using System.Windows.Markup;

namespace Belrirel.AvaloniaControls;

[ObservableObject]
public partial class PokerTable : UserControl, IPokerTableAnimator
{
    /// <summary>
    /// Number of board cards slid in during the current hand. While it is non-zero, UpdateBoard
    /// skips the slide animation. It goes back to 0 only when UpdateBoard is called for a new hand.
    /// </summary>
    private int _dealtCards = 0;
    /// <summary>
    /// Ten X/Y resource key pairs, one per seat index 0 to 9, the same range AnimateDealerButton
    /// accepts for DealerButtonSeatPosition.
    /// </summary>
    private static readonly (string xKey, string yKey)[] DealerButtonCoordinateResourceKeys =
    [
        ("DealerButtonX0", "DealerButtonY0"),
        ("DealerButtonX1", "DealerButtonY1"),
        ("DealerButtonX2", "DealerButtonY2"),
        ("DealerButtonX3", "DealerButtonY3"),
        ("DealerButtonX4", "DealerButtonY4"),
        ("DealerButtonX5", "DealerButtonY5"),
        ("DealerButtonX6", "DealerButtonY6"),
        ("DealerButtonX7", "DealerButtonY7"),
        ("DealerButtonX8", "DealerButtonY8"),
        ("DealerButtonX9", "DealerButtonY9"),
    ];
    private static readonly string[] BetChipColors =
    [
        "#ff1744",
        "#00e5ff",
        "#76ff03",
        "#d500f9",
        "#ffea00",
        "#2979ff",
        "#e64a19",
        "#ff6e40",
        "#ff9800",
        "#e0e0e0",
        "#aa00ff",
        "#64dd17",
        "#18ffff",
    ];

    public static readonly StyledProperty<int> DealerButtonSeatPositionProperty =
        AvaloniaProperty.Register<PokerTable, int>(nameof(DealerButtonSeatPosition));

    public static readonly StyledProperty<Point> DealerButtonCanvasPositionProperty =
        AvaloniaProperty.Register<PokerTable, Point>(nameof(DealerButtonCanvasPosition));

    public static readonly StyledProperty<string> Player1ChipCssProperty =
        AvaloniaProperty.Register<PokerTable, string>(nameof(Player1ChipCss));

    public static readonly StyledProperty<string> Player2ChipCssProperty =
        AvaloniaProperty.Register<PokerTable, string>(nameof(Player2ChipCss));

    public static readonly StyledProperty<string> Player3ChipCssProperty =
        AvaloniaProperty.Register<PokerTable, string>(nameof(Player3ChipCss));

    public static readonly StyledProperty<string> Player4ChipCssProperty =
        AvaloniaProperty.Register<PokerTable, string>(nameof(Player4ChipCss));

    public static readonly StyledProperty<string> Player5ChipCssProperty =
        AvaloniaProperty.Register<PokerTable, string>(nameof(Player5ChipCss));

    public static readonly StyledProperty<string> Player6ChipCssProperty =
        AvaloniaProperty.Register<PokerTable, string>(nameof(Player6ChipCss));

    public static readonly StyledProperty<string> Player7ChipCssProperty =
        AvaloniaProperty.Register<PokerTable, string>(nameof(Player7ChipCss));

    public static readonly StyledProperty<string> Player8ChipCssProperty =
        AvaloniaProperty.Register<PokerTable, string>(nameof(Player8ChipCss));

    public static readonly StyledProperty<string> Player9ChipCssProperty =
        AvaloniaProperty.Register<PokerTable, string>(nameof(Player9ChipCss));

    public static readonly StyledProperty<string> Player10ChipCssProperty =
        AvaloniaProperty.Register<PokerTable, string>(nameof(Player10ChipCss));

    /// <summary>
    /// The toolkit generates an observable SoundPlayer property from this field. It starts as a
    /// NullSoundPlayer instance rather than null.
    /// </summary>
    [ObservableProperty]
    private ISoundPlayer _soundPlayer = new NullSoundPlayer();

    /// <summary>
    /// AnimateDealerButton indexes this array by DealerButtonSeatPosition, so it must hold a point
    /// for every seat that can carry the button. While it is empty, any seat index throws.
    /// </summary>
    private Point[] _dealerButtonCoordinates = [];

    private ResourceDictionary? _portraitResources;
    private ResourceDictionary? _landscapeResources;
    private ResourceDictionary? _activeResources;
    private TableOrientation? _activeOrientation;
    private const double AspectRatioBreakpoint = 1.0;
    private bool _hasInitializedDealerButton;
    private bool _isAnimatorConnected;

    private PokerTableModel _tableModel;
    public static readonly DirectProperty<PokerTable, PokerTableModel> TableModelProperty =
        AvaloniaProperty.RegisterDirect<PokerTable, PokerTableModel>(
            nameof(TableModel),
            o => o.TableModel,
            (o, v) => o.TableModel = v);

    /// <summary>
    /// Supplies the token read when a preparation or board update starts. Cancelling it makes the
    /// card-dealing and board loops return early.
    /// </summary>
    private CancellationTokenSource _cts;
    public static readonly DirectProperty<PokerTable, CancellationTokenSource> CtsProperty =
        AvaloniaProperty.RegisterDirect<PokerTable, CancellationTokenSource>(
            nameof(Cts),
            o => o.Cts,
            (o, v) => o.Cts = v);

    /// <summary>
    /// Passed to UpdateBoard as its new-hand flag. True resets the board animation counter, and a
    /// completed update sets it back to false.
    /// </summary>
    private bool _isNewBoard;
    public static readonly DirectProperty<PokerTable, bool> IsNewBoardProperty =
        AvaloniaProperty.RegisterDirect<PokerTable, bool>(
            nameof(IsNewBoard),
            o => o.IsNewBoard,
            (o, v) => o.IsNewBoard = v);

    private bool _shouldAnimate;
    public static readonly DirectProperty<PokerTable, bool> ShouldAnimateProperty =
        AvaloniaProperty.RegisterDirect<PokerTable, bool>(
            nameof(ShouldAnimate),
            o => o.ShouldAnimate,
            (o, v) => o.ShouldAnimate = v);

    private bool _shouldPlaySound;
    public static readonly DirectProperty<PokerTable, bool> ShouldPlaySoundProperty =
        AvaloniaProperty.RegisterDirect<PokerTable, bool>(
            nameof(ShouldPlaySound),
            o => o.ShouldPlaySound,
            (o, v) => o.ShouldPlaySound = v);

    public static readonly StyledProperty<PlayerStrategyOption> SelectedBetOptionProperty =
        AvaloniaProperty.Register<PokerTable, PlayerStrategyOption>(
            nameof(SelectedBetOption));

    public static readonly StyledProperty<ICommand> UpdateSelectedBetOptionCommandProperty =
        AvaloniaProperty.Register<PokerTable, ICommand>(
            nameof(UpdateSelectedBetOptionCommand));

    public static readonly StyledProperty<IEnumerable<PokerTablePlayer>> PlayersProperty =
        AvaloniaProperty.Register<PokerTable, IEnumerable<PokerTablePlayer>>(
            nameof(Players));

    public static readonly StyledProperty<PokerTablePlayer> Player1Property =
        AvaloniaProperty.Register<PokerTable, PokerTablePlayer>(
            nameof(Player1));

    public static readonly StyledProperty<PokerTablePlayer> Player2Property =
        AvaloniaProperty.Register<PokerTable, PokerTablePlayer>(
            nameof(Player2));

    public static readonly StyledProperty<PokerTablePlayer> Player3Property =
        AvaloniaProperty.Register<PokerTable, PokerTablePlayer>(
            nameof(Player3));

    public static readonly StyledProperty<PokerTablePlayer> Player4Property =
        AvaloniaProperty.Register<PokerTable, PokerTablePlayer>(
            nameof(Player4));

    public static readonly StyledProperty<PokerTablePlayer> Player5Property =
        AvaloniaProperty.Register<PokerTable, PokerTablePlayer>(
            nameof(Player5));

    public static readonly StyledProperty<PokerTablePlayer> Player6Property =
        AvaloniaProperty.Register<PokerTable, PokerTablePlayer>(
            nameof(Player6));

    public static readonly StyledProperty<PokerTablePlayer> Player7Property =
        AvaloniaProperty.Register<PokerTable, PokerTablePlayer>(
            nameof(Player7));

    public static readonly StyledProperty<PokerTablePlayer> Player8Property =
        AvaloniaProperty.Register<PokerTable, PokerTablePlayer>(
            nameof(Player8));

    public static readonly StyledProperty<PokerTablePlayer> Player9Property =
        AvaloniaProperty.Register<PokerTable, PokerTablePlayer>(
            nameof(Player9));

    public static readonly StyledProperty<PokerTablePlayer> Player10Property =
        AvaloniaProperty.Register<PokerTable, PokerTablePlayer>(
            nameof(Player10));

    public static readonly StyledProperty<ObservableCollection<string>> BoardCardsProperty =
        AvaloniaProperty.Register<PokerTable, ObservableCollection<string>>(nameof(BoardCards));

    public static readonly StyledProperty<float> TotalPotProperty =
        AvaloniaProperty.Register<PokerTable, float>(nameof(TotalPot));
    public static readonly StyledProperty<float> MainPotProperty =
        AvaloniaProperty.Register<PokerTable, float>(nameof(MainPot));

    public static readonly StyledProperty<bool> IsDealingBoardCardsProperty =
        AvaloniaProperty.Register<PokerTable, bool>(nameof(IsDealingBoardCards));

    public static readonly StyledProperty<IEnumerable<PlayerStrategyOption?>> ActionOptionsProperty =
        AvaloniaProperty.Register<PokerTable, IEnumerable<PlayerStrategyOption?>>(nameof(ActionOptions));

    private ICommand _actionClickedCommand;
    public static readonly DirectProperty<PokerTable, ICommand> ActionClickedCommandProperty =
        AvaloniaProperty.RegisterDirect<PokerTable, ICommand>(nameof(ActionClickedCommand), o => o.ActionClickedCommand, (o, v) => o.ActionClickedCommand = v);

    /// <summary>
    /// Only Live, LiveVoluntary and Button add straddle entries in CreateBlindsAndStraddles;
    /// Disabled posts just the small and big blind.
    /// </summary>
    private StraddleType _straddleState = StraddleType.Disabled;
    public static readonly DirectProperty<PokerTable, StraddleType> StraddleStateProperty =
        AvaloniaProperty.RegisterDirect<PokerTable, StraddleType>(nameof(StraddleState), o => o.StraddleState, (o, v) => o.StraddleState = v);
    private bool _isHotkeyTooltipVisible;
    public static readonly DirectProperty<PokerTable, bool> IsHotkeyTooltipVisibleProperty =
        AvaloniaProperty.RegisterDirect<PokerTable, bool>(nameof(IsHotkeyTooltipVisible), o => o.IsHotkeyTooltipVisible, (o, v) => o.IsHotkeyTooltipVisible = v);

    public static readonly StyledProperty<int> RandomNumberProperty =
        AvaloniaProperty.Register<PokerTable, int>(nameof(RandomNumber));

    public static readonly StyledProperty<Stretch> TableStretchProperty =
    AvaloniaProperty.Register<PokerTable, Stretch>(nameof(TableStretch));

    public static readonly StyledProperty<OrientationStrategy> OrientationStrategyProperty =
        AvaloniaProperty.Register<PokerTable, OrientationStrategy>(
            nameof(OrientationStrategy),
            defaultValue: OrientationStrategy.AutoByAspectRatio);

    public static readonly StyledProperty<bool> ShouldShowSitOutBoxProperty =
        AvaloniaProperty.Register<PokerTable, bool>(
            nameof(ShouldShowSitOutBox));

    public static readonly StyledProperty<bool> IsSittingOutNextHandProperty =
        AvaloniaProperty.Register<PokerTable, bool>(
            nameof(IsSittingOutNextHand));

    public static readonly StyledProperty<bool> IsSittingOutProperty =
        AvaloniaProperty.Register<PokerTable, bool>(
            nameof(IsSittingOut));

    public Task AnimateTablePreparation(List<float> blinds)
    {
        // The lambda reads ShouldAnimate, ShouldPlaySound and Cts when the queue runs it, not when
        // it is queued, so changes made in between are picked up.
        return EnqueueAnimation(() =>
        {
            return PreparePokerHand(ShouldAnimate, ShouldPlaySound, blinds, Cts.Token);
        });
    }

    public Task AnimateUpdateBoard()
    {
        // Unlike preparation, this call is not queued and starts right away with the current
        // flags, IsNewBoard included.
        return UpdateBoard(ShouldAnimate, ShouldPlaySound, IsNewBoard, Cts.Token);
    }

    /// <summary>
    /// Turns the blind amounts into posting entries: blinds[0] is the small blind, blinds[1] the
    /// big blind, and the optional blinds[2] and blinds[3] are straddles. The third value of each
    /// entry is a straddle index: 0 for blinds, 1 for the UTG live straddle, 2 for the voluntary
    /// re-straddle and 3 for the button straddle.
    /// </summary>
    private List<BlindOrStraddle> CreateBlindsAndStraddles(List<float> blinds)
    {
        // No amounts means no postings at all, so no straddle is posted even if StraddleState
        // enables one.
        if (blinds.Count == 0)
            return [];

        List<BlindOrStraddle> result = [];

        List<PokerTablePlayer> playersAsList = [.. Players];

        // Extract blind from array: blinds[0] = SB, blinds[1] = BB, blinds[2] = straddle
        float sbBlind = blinds.Count > 0 ? blinds[0] : 0;
        float bbBlind = blinds.Count > 1 ? blinds[1] : 0;

        // Add default blinds
        if (sbBlind > 0)
            result.Add(new BlindOrStraddle(AbsolutePosition.SB, sbBlind, 0));

        if (bbBlind > 0)
            result.Add(new BlindOrStraddle(AbsolutePosition.BB, bbBlind, 0));

        AbsolutePosition bbPosition = AbsolutePosition.BB;
        // Live straddle seats are found relative to the big blind. Without a BB player, only the
        // plain blinds are returned.
        PokerTablePlayer bbPlayer = playersAsList.FirstOrDefault(p => p.AbsolutePosition == bbPosition);

        if (bbPlayer == null)
            return result;

        // The seat list joined to itself lets Skip(index + 1) wrap past the last seat. For
        // example, with 6 players and the BB at index 2, if indexes 3 to 5 were not dealt in, the
        // search continues at the copy of index 0.
        IEnumerable<PokerTablePlayer> playersWithLoopMiddle = [.. playersAsList, .. playersAsList];

        int bbIndex = playersAsList.IndexOf(bbPlayer);

        // Add straddle if applicable
        if (StraddleState is StraddleType.Live or StraddleType.LiveVoluntary)
        {
            // UTG is the first dealt-in player after the BB, so seats sitting out are passed over.
            PokerTablePlayer? utgPlayer = playersWithLoopMiddle.Skip(bbIndex + 1).FirstOrDefault(p => p.WasDealtIn);

            if (utgPlayer?.AbsolutePosition is AbsolutePosition utgPosition)
            {
                // Without a third amount, the straddle doubles the big blind. With blinds [1, 2]
                // the live straddle is 4, and a voluntary straddle below would be 8.
                float straddle = blinds.Count > 2 ? blinds[2] : bbBlind * 2;
                result.Add(new BlindOrStraddle(utgPosition, straddle, 1));
                if (StraddleState is StraddleType.LiveVoluntary)
                {
                    // for a multi-player voluntary straddle, the next player will have a voluntary straddle on first preflop action.
                    int utgIndex = playersAsList.IndexOf(utgPlayer);

                    PokerTablePlayer? voluntaryStraddlePlayer = playersWithLoopMiddle
                        .Skip(utgIndex + 1)
                        .FirstOrDefault(p => p.WasDealtIn);

                    if (voluntaryStraddlePlayer?.AbsolutePosition is AbsolutePosition vStraddlePosition)
                    {
                        // The voluntary straddle falls back to four big blinds, which is double
                        // the default live straddle.
                        float vStraddle = blinds.Count > 3 ? blinds[3] : bbBlind * 4;
                        result.Add(new BlindOrStraddle(vStraddlePosition, vStraddle, 2));
                    }
                }
            }
        }
        else if (StraddleState is StraddleType.Button)
        {
            // standard straddle is posted by the BTN
            AbsolutePosition? straddlePosition = Players.FirstOrDefault(p => p.IsDealer)?.AbsolutePosition;
            // The button straddle goes to the player flagged IsDealer, read from Players directly
            // rather than relative to the BB. It gets straddle index 3.
            if (straddlePosition is AbsolutePosition bStraddlePosition)
            {
                // Extract blind value from array (3rd element for straddle)
                float straddle = blinds.Count > 2 ? blinds[2] : bbBlind * 2;
                result.Add(new BlindOrStraddle(bStraddlePosition, straddle, 3));
            }
        }

        return result;
    }
    /// <summary>
    /// Runs the hand setup in a fixed order: button move, blinds and straddles, then hole cards.
    /// Only the dealing step gets the cancellation token; the button and chip steps run to
    /// completion.
    /// </summary>
    private async Task PreparePokerHand(bool shouldAnimate, bool shouldPlaySound, List<float> blinds, CancellationToken ctsToken)
    {
        await AnimateDealerButton();
        // Awaiting an empty action at Render priority lets pending render work run after the
        // button animation, before the chips and cards are placed.
        await Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render);
        List<BlindOrStraddle> blindsAndStraddles = CreateBlindsAndStraddles(blinds);

        foreach (BlindOrStraddle bors in blindsAndStraddles)
        {
            // Each posting is awaited in turn, so chip image changes run one after another in
            // posting order.
            await AnimateChips(0, bors.Position, true, bors.StraddleIndex, bors.Amount);
        }

        await DealCards(shouldAnimate, shouldPlaySound, ctsToken);
        return;
    }

    /// <summary>
    /// Finds the player seated at the position together with their index in Players. When no player
    /// matches, FirstOrDefault yields a default tuple, which is a null player at index 0.
    /// </summary>
    public Task AnimateChips(int betIndex, AbsolutePosition position, bool init, int straddleIndex = 0, float blind = 0)
    {
        (PokerTablePlayer player, int index)? indexedPlayer =
            Players.Select((player, index) => (player, index))
            .FirstOrDefault(indexedPlayer => indexedPlayer.player.AbsolutePosition == position);

        PokerTablePlayer player = indexedPlayer?.player;
        int index = indexedPlayer?.index ?? 0;

        // A null player at index 0 is the not-found case. Nothing is posted and the returned task
        // is already complete.
        if (player == null && index == 0)
        {
            return Task.CompletedTask;
        }

        // Blinds set ChipsOut only when an amount is given, so a call with blind 0 leaves the
        // small blind's chips unchanged.
        if (position is AbsolutePosition.SB && blind > 0)
        {
            indexedPlayer.Value.player.ChipsOut = blind;
            if (ShouldPlaySound)
                SoundPlayer?.PlaySound(Sound.AddBalance);
        }

        if (position is AbsolutePosition.BB && blind > 0)
        {
            indexedPlayer.Value.player.ChipsOut = blind;

            if (ShouldPlaySound)
                SoundPlayer?.PlaySound(Sound.AddBalance);
        }

        // Any straddle index sets ChipsOut to the given amount, with no check that the amount is
        // above zero.
        if (straddleIndex > 0)
        {
            indexedPlayer.Value.player.ChipsOut = blind;

            if (ShouldPlaySound)
                SoundPlayer?.PlaySound(Sound.AddBalance);
        }
        // The chip image change receives the bet index, the seat's index in Players, the init flag
        // and the straddle index. Its task is the result of this method.
        return ChangeChipImageForPlayer(indexedPlayer.Value.player, betIndex, indexedPlayer.Value.index, init, straddleIndex);
    }

    /// <summary>
    /// Slides the button control from its current canvas Left/Top to the point stored for
    /// DealerButtonSeatPosition.
    /// </summary>
    private Task AnimateDealerButton()
    {
        // Seats are 0 to 9. Any other value throws before anything moves.
        if (DealerButtonSeatPosition is < 0 or >= 10)
        {
            throw new ArgumentOutOfRangeException(nameof(DealerButtonSeatPosition));
        }

        // The button is looked up by name among the canvas children. If no child has that name,
        // the method returns a completed task and the button does not move.
        Control? buttonControl = TableCanvas.Children.FirstOrDefault(x => x.Name == nameof(ButtonControl));

        if (buttonControl is not null && _dealerButtonCoordinates is not null)
        {
            Point startingPoint = new(Canvas.GetLeft(buttonControl), Canvas.GetTop(buttonControl));
            Point endingPoint = _dealerButtonCoordinates[DealerButtonSeatPosition];

            return AnimationFactory.CanvasMoveTo(startingPoint, endingPoint).RunAsync((Animatable)buttonControl, default);
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Deals two cards to each player whose WasDealtIn is true. It builds a stack of face-down
    /// placeholder cards at the dealing origin and sends them out one at a time, a fixed interval
    /// apart.
    /// </summary>
    private async Task DealCards(bool shouldAnimate, bool shouldPlaySound, CancellationToken token)
    {
        const int dealtAnimationInMS = 450;
        TimeSpan singleCardAnimationDuration = TimeSpan.FromMilliseconds(dealtAnimationInMS);

        // A new card starts every 112.5 ms (450 / 4), so up to four 450 ms deal animations
        // overlap.
        TimeSpan timeBetweenEachCard = singleCardAnimationDuration / 4;

        List<(PokerTablePlayer player, PlayerPod pod)> players =
        [
            (Player1, PlayerPod1),
            (Player2, PlayerPod2),
            (Player3, PlayerPod3),
            (Player4, PlayerPod4),
            (Player5, PlayerPod5),
            (Player6, PlayerPod6),
            (Player7, PlayerPod7),
            (Player8, PlayerPod8),
            (Player9, PlayerPod9),
            (Player10, PlayerPod10),
        ];

        // Without animation, all ten players are marked as holding both cards, whether or not they
        // were dealt in, and one sound plays for the whole deal.
        if (!shouldAnimate)
        {
            if (shouldPlaySound)
                SoundPlayer?.PlaySound(Sound.CardPlace4);

            foreach ((PokerTablePlayer player, PlayerPod pod) in players)
            {
                player.HasReceivedCard1 = true;
                player.HasReceivedCard2 = true;
            }

            return;
        }

        int count = players.Count(p => p.player.WasDealtIn);

        Stack<PokerCard> deck = [];
        // Two cards per dealt-in player. For example, 3 dealt-in players give 6 placeholder cards,
        // and no card is created for seats sitting out.
        int totalCardsToDeal = count * 2;
        PokerCardSize size = this.GetResourceOrFallback("DealCardSize", PokerCardSize.Normal);

        // Create virtual cards only
        for (int i = 0; i < totalCardsToDeal; i++)
        {
            PokerCard virtualCard = new()
            {
                Card = "Qc",
                PokerCardSize = size,
                IsShowingCards = false,
                ZIndex = 1,
                RenderTransform = new RotateTransform(-45),
                Tag = "virtual"
            };

            TableCanvas.Children.Add(virtualCard);

            Point center = GetDealingOriginCenter();
            Canvas.SetLeft(virtualCard, center.X - virtualCard.Bounds.Width / 2);
            // Card i is placed (totalCardsToDeal - i) * 1.75 below the origin, plus half its
            // height, which makes a staggered pile. With 6 cards, card 0 sits 10.5 lower and card
            // 5 sits 1.75 lower, and card 5 is pushed last so it is popped first.
            double t = ((double)(totalCardsToDeal - i) * -1.75) - (virtualCard.Bounds.Height / 2);
            Canvas.SetTop(virtualCard, center.Y - t);
            // Each placeholder stays on the canvas as a child; DealCardTo receives it as the card
            // to move.
            deck.Push(virtualCard);
        }

        // Create tasks for all card deals
        List<Task> _dealTasks = [];

        // The attempt counter carries over between cards and is capped at two laps of the ten
        // seats. Dealing therefore visits each seat at most twice, which gives exactly two cards
        // per dealt-in player.
        int dealAttempts = 0;
        int maxDealAttempts = players.Count * 2; // Prevent infinite loop

        // Deal the cards one at a time around the table
        for (int i = 0; i < totalCardsToDeal; i++)
        {
            // Exit if cancellation was requested
            if (token.IsCancellationRequested)
            {
                return;
            }

            // Get the next player in dealing order
            (PokerTablePlayer player, PlayerPod pod)? nextPlayer = null;

            // Safely find the next player who was dealt in
            while (dealAttempts < maxDealAttempts)
            {
                dealAttempts++;
                // Starting from attempt 1, the first seat tried is the one after the button. For
                // example, with the button at 9 and players dealt in at indexes 0, 3 and 5, cards
                // go to 0, 3, 5 and then again to 0, 3, 5.
                int playerIndex = (dealAttempts + DealerButtonSeatPosition) % players.Count;
                nextPlayer = players[playerIndex];

                if (nextPlayer.Value.player.WasDealtIn)
                {
                    break;
                }
            }

            // If we couldn't find a valid player, exit
            if (!nextPlayer.HasValue)
            {
                return;
            }

            // Deal the card
            PokerCard virtualCard = deck.Pop();
            // The first lap gives each player card 1 and the second lap card 2. With 6 cards, i =
            // 0 to 2 deal card 1 and i = 3 to 5 deal card 2.
            int handCardIndex = i < totalCardsToDeal / 2 ? 1 : 2; // first half of the cards are hand card 1, second half hand card 2
            // The deal task is started but not awaited here. Only the delay paces the loop, and
            // all deal tasks are awaited together after the last card. A cancellation during the
            // delay ends the method with an OperationCanceledException from Task.Delay.
            Task dealTask = DealCardTo(virtualCard, nextPlayer.Value.pod, nextPlayer.Value.player,
                                       singleCardAnimationDuration, handCardIndex);
            _dealTasks.Add(dealTask);

            // Wait before dealing the next card
            await Task.Delay(timeBetweenEachCard, token);
        }

        // Wait for all dealing animations to complete
        await Task.WhenAll(_dealTasks);
    }

    /// <summary>
    /// Places the board cards onto their holders. _boardPokerCards[i] pairs with _cardHolders[i],
    /// so there must be at least as many holders as board cards and at least one holder.
    /// </summary>
    private async Task UpdateBoard(bool shouldAnimate, bool shouldPlaySound, bool isNewHand, CancellationToken token)
    {
        TimeSpan singleAnimationDuration = TimeSpan.FromMilliseconds(450);

        if (isNewHand)
        {
            // A new hand clears the counter, which allows the next pass to animate the flop from
            // the start again.
            _dealtCards = 0;
        }

        int newlyDealtCards = 0;

        // Every animated card starts at the first holder's Left, so the cards fan out from that
        // spot to their own holders.
        double x = Canvas.GetLeft(_cardHolders[0]);

        List<Task> tasks = [];

        for (int i = 0; i < _boardPokerCards.Count; i++)
        {
            // Exit if cancellation was requested
            if (token.IsCancellationRequested)
            {
                return;
            }

            PokerCard pokerCard = _boardPokerCards[i];

            // The card sound plays once per board card on every update, whether or not that card
            // is animated.
            if (shouldPlaySound)
                SoundPlayer?.PlaySound(Sound.CardPlace3);

            // Animation happens only while no card has been slid in this hand. After the flop sets
            // _dealtCards, for example to 3, the turn and river updates skip this block, and their
            // cards are only snapped into place below.
            if (_dealtCards == 0 && shouldAnimate)
            {
                if (i == _boardPokerCards.Count - 1)
                {
                    pokerCard.ZIndex = 1000;
                }

                double xx = Canvas.GetLeft(_cardHolders[i]);
                double yy = Canvas.GetTop(_cardHolders[i]);

                // Each card starts at the shared X and its own holder's Top, so it moves only
                // horizontally.
                Canvas.SetLeft(pokerCard, x);
                Canvas.SetTop(pokerCard, yy);
                pokerCard.IsVisible = true;

                // All slides run at the same time with the same 450 ms duration, and they are
                // awaited together after the loop.
                Task animationTask = AnimationFactory.CanvasMoveLeft(x, xx, singleAnimationDuration).RunAsync(pokerCard, token);
                tasks.Add(animationTask);

                newlyDealtCards++;

                if (i == _boardPokerCards.Count - 1)
                {
                    pokerCard.ZIndex = 0;
                }
            }
        }

        await Task.WhenAll(tasks);

        // Records how many cards were slid in. When nothing was animated, newlyDealtCards is 0 and
        // the stored count stays as it was.
        if (newlyDealtCards > _dealtCards)
        {
            _dealtCards = newlyDealtCards;
        }

        // Runs on every completed update, animated or not, so cards end up on their holders even
        // when the slide was skipped or still offset.
        for (int i = 0; i < _boardPokerCards.Count; i++)
        {
            AlignBoardPokerCardToHolder(_boardPokerCards[i], _cardHolders[i]);
        }

        // Reached only when the update was not cancelled. A cancelled update leaves IsNewBoard and
        // the card alignment as they were.
        IsNewBoard = false;
    }
}

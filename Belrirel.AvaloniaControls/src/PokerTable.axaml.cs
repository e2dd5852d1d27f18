/*
 * Code-behind for the poker table control that animates the start of a hand: it moves the dealer
 * button, posts blinds and straddles as chip animations, and then deals face-down hole cards from
 * a stack of temporary cards on the table canvas. AnimateTablePreparation hands PreparePokerHand
 * to EnqueueAnimation, while AnimateUpdateBoard calls UpdateBoard directly. PreparePokerHand runs
 * its steps one after another: button move, a render-priority yield, each forced bet in order,
 * then DealCards. The steps share the ShouldAnimate and ShouldPlaySound flags, the Cts token, the
 * sound player, the dealer-button coordinate table and the Players seats.
 */
using Avalonia;
using Avalonia.Animation;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Logging;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.Threading;
using Belrirel.AvaloniaControls.SoundPlayer;
using Belrirel.AvaloniaControls.Utilities;
using Poker.Enums;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace Belrirel.AvaloniaControls;

public partial class PokerTable : UserControl, IPokerTableAnimator {

    private int _dealtCards;
    private ISoundPlayer? _soundPlayer;

    #region Poker Chip Color Constants
    private const string SmallBlindChipColor = "#000000"; // Black
    private const string BigBlindChipColor = "#B8860B"; // DarkGoldenrod
    #endregion

    #region Avalonia Properties
    #endregion
    #region Fields



    /// <summary>
    /// Target positions for the dealer button, indexed by DealerButtonSeatPosition (0 to 9); while
    /// this is null AnimateDealerButton leaves the button where it is.
    /// </summary>
    private Point[] _dealerButtonCoordinates;

    private ResourceDictionary? _portraitResources;
    private ResourceDictionary? _landscapeResources;
    private ResourceDictionary? _activeResources;
    private TableOrientation? _activeOrientation;
    private TableSeatGeometry _seatGeometry;
    private PokerTableModel? _subscribedModel;
    private const double AspectRatioBreakpoint = 1.0;


    private bool _hasInitializedDealerButton;
    #endregion

    #region Animator State

    private bool _isAnimatorConnected;
    private bool _isAttached;

    #endregion

    #region TableModel
    private PokerTableModel? _tableModel;
    #endregion
    #region CTS
    private CancellationTokenSource? _cts;
    #endregion
    #region Boolean ShouldAnimate
    private bool _isNewBoard;
    private bool _shouldAnimate;
    private bool _shouldPlaySound;

    #endregion
    //ActionOptionSelectorProperties

    #region Players













    #endregion

    #region BoardCards
    #endregion

    #region TotalPot

    #endregion

    #region IsDealingBoardCards
    #endregion

    #region ActionBarLeading (play hand / check / bet / pretty pot size etc)
    #endregion

    #region ActionBarTrailing (action selector / normal peek action etc)
    #endregion


    #region Action Bar Visibility
    /// <summary>
    /// Controls the visibility of the EntireActionBar (leading content + buttons).
    /// Initial value should always be false - turn on from code-behind when game loop starts.
    /// </summary>


    #endregion


    #region RandomNumber

    private ICommand? _actionClickedCommand;


    private ICommand? _rollRandomizerCommand;

    #endregion

    #region StraddleState
    /// <summary>
    /// Decides which extra forced bets CreateBlindsAndStraddles adds; with the default None only
    /// the small and big blind are posted.
    /// </summary>
    private StraddleType _straddleState = StraddleType.None;


    #endregion

    #region Poker Hotkey Display

    private bool _isHotkeyTooltipVisible;


    #endregion
    #region Stretch
    /// <summary>
    /// Controls how the table scales relative to its allocated space.
    /// Uniform = preserves aspect ratio, stretching whichever dimension is constrained.
    /// Fill = stretches to fill all available space.
    /// </summary>
    #endregion

    /// <summary>
    /// Controls when the table switches to portrait mode.
    /// AlwaysLandscape (default) = always uses landscape design-time positions.
    /// AspectRatio = switches to portrait when the control's bound height exceeds width.
    /// </summary>


    #region SitOutBox


    #endregion


    #region Randomizer CTS (cancels the die-spin animation)
    private CancellationTokenSource? _randomizerCts;
    #endregion

    /// <summary>
    /// The lambda reads ShouldAnimate, ShouldPlaySound and Cts when EnqueueAnimation invokes it,
    /// not at the moment this method is called.
    /// </summary>
    public Task AnimateTablePreparation(List<float> blinds)
    {
        return EnqueueAnimation(() =>
            PreparePokerHand(ShouldAnimate, ShouldPlaySound, blinds, Cts.Token));
    }

    /// <summary>
    /// Unlike table preparation, this does not go through EnqueueAnimation; the flags and token are
    /// read at call time.
    /// </summary>
    public Task AnimateUpdateBoard()
    {
        return UpdateBoard(ShouldAnimate, ShouldPlaySound, IsNewBoard, Cts.Token);
    }

    /// <summary>
    /// Maps the blind list to ordered forced bets: index 0 is the small blind, 1 the big blind, 2
    /// and 3 optional straddle amounts. Example: blinds [1, 2] with a Double straddle gives SB 1,
    /// BB 2, first straddle 4, second straddle 8.
    /// </summary>
    private List<BlindOrStraddle> CreateBlindsAndStraddles(List<float> blinds)
    {
        if (blinds.Count == 0)
        {
            return [];
        }

        var orderedBlinds = new List<BlindOrStraddle>();
        var seats = Players.ToList();

        var smallBlindAmount = blinds.Count > 0 ? blinds[0] : 0f;
        var bigBlindAmount = blinds.Count > 1 ? blinds[1] : 0f;

        // Zero amounts are skipped, but straddle defaults are still derived from bigBlindAmount,
        // so a missing big blind amount makes them 0.
        if (smallBlindAmount > 0f)
            orderedBlinds.Add(new BlindOrStraddle(AbsolutePosition.SB, smallBlindAmount));
        if (bigBlindAmount > 0f)
            orderedBlinds.Add(new BlindOrStraddle(AbsolutePosition.BB, bigBlindAmount));

        // If there's no big blind player, there's no straddle or run-it-twice
        var bigBlindPlayer = seats.FirstOrDefault(p => p.AbsolutePosition == AbsolutePosition.BB);
        // Straddles, including the Button type further down, need a seat marked BB, because this
        // return comes first.
        if (bigBlindPlayer is null)
            return orderedBlinds;

        // Doubling the seat list lets Skip run past the last seat and continue from the first.
        // Example: with the BB at index 8 of 10, Skip(9) yields seat 9 and then seats 0 to 9
        // again.
        var seatsAfterBB = seats.Concat(seats).ToList();
        var bigBlindIndex = seats.IndexOf(bigBlindPlayer);

        if (StraddleState == StraddleType.Single || StraddleState == StraddleType.Double)
        {
            var straddle1Player = seatsAfterBB.Skip(bigBlindIndex + 1).FirstOrDefault(p => p.WasDealtIn);

            if (straddle1Player?.AbsolutePosition is { } straddle1Position)
            {
                // Without a third blind value the first straddle is twice the big blind.
                var straddle1Amount = blinds.Count > 2 ? blinds[2] : bigBlindAmount * 2;
                orderedBlinds.Add(new BlindOrStraddle(straddle1Position, straddle1Amount, StraddleIndex: 1));

                if (StraddleState == StraddleType.Double)
                {
                    // The index is taken from the single list; skipping past it in the doubled
                    // list wraps around the table in the same way as for the big blind.
                    var straddle1Index = seats.IndexOf(straddle1Player);

                    var straddle2Player = seatsAfterBB.Skip(straddle1Index + 1).FirstOrDefault(p => p.WasDealtIn);

                    if (straddle2Player?.AbsolutePosition is { } straddle2Position)
                    {
                        // Without a fourth blind value the second straddle is four times the big
                        // blind.
                        var straddle2Amount = blinds.Count > 3 ? blinds[3] : bigBlindAmount * 4;
                        orderedBlinds.Add(new BlindOrStraddle(straddle2Position, straddle2Amount, StraddleIndex: 2));
                    }
                }
            }
        }

        // The button straddle goes to the dealer's seat with StraddleIndex 3, and its amount
        // defaults to twice the big blind.
        if (StraddleState == StraddleType.Button)
        {
            var dealerAbsolute = Players.FirstOrDefault(p => p.IsDealer)?.AbsolutePosition;

            if (dealerAbsolute is { } runItTwicePosition)
            {
                var runItTwiceAmount = blinds.Count > 2 ? blinds[2] : bigBlindAmount * 2;
                orderedBlinds.Add(new BlindOrStraddle(runItTwicePosition, runItTwiceAmount, StraddleIndex: 3));
            }
        }

        return orderedBlinds;
    }
    private async Task PreparePokerHand(bool shouldAnimate, bool shouldPlaySound, List<float> blinds, CancellationToken ctsToken)
    {
        await AnimateDealerButton();
        // Awaiting an empty callback at Render priority lets pending layout and render work run
        // before the chips read positions.
        await Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render); //avalonia bug fix.  GetValue() does not refresh properly on greater-than-2560px

        var orderedBlinds = CreateBlindsAndStraddles(blinds);
        // Each blind is awaited on its own, so chips move one after another in the order built
        // above.
        foreach (var blind in orderedBlinds)
        {
            await AnimateChips(new ChipAnimationRequest.PostBlind(blind.Position, blind.Amount, blind.StraddleIndex));
        }

        await DealCards(shouldAnimate, shouldPlaySound, ctsToken);
    }
    /// <summary>
    /// Finds the seat by AbsolutePosition; when no seat matches, or the request type is not one of
    /// the four handled cases, nothing is animated.
    /// </summary>
    public Task AnimateChips(ChipAnimationRequest request)
    {
        var player = Players.FirstOrDefault(p => p.AbsolutePosition == request.Position);
        if (player is null)
            return Task.CompletedTask;

        return request switch
        {
            ChipAnimationRequest.PostBlind post => PostAndColorBlind(player, post),
            ChipAnimationRequest.PreviouslyPostedBlind previous => ApplyInitialChip(player, previous.StraddleIndex),
            ChipAnimationRequest.AtPostedPrice atPrice => ApplyPostedPriceChip(player, atPrice.StraddleIndex),
            ChipAnimationRequest.Bet bet => ApplyActionChip(player, bet.BetIndex),
            _ => Task.CompletedTask
        };
    }

    private Task PostAndColorBlind(PokerTablePlayer player, ChipAnimationRequest.PostBlind post)
    {
        // ChipsOut is set before the chip animation starts. The sound check reads the
        // ShouldPlaySound property, not the flag passed to PreparePokerHand.
        player.ChipsOut = post.Amount;
        if (ShouldPlaySound)
        {
            _soundPlayer?.PlaySound(Sound.Blind);
        }
        return ApplyInitialChip(player, post.StraddleIndex);
    }

    private Task AnimateDealerButton()
    {
        // Ten seats, so only 0 to 9 index the coordinate table; anything else throws instead of
        // moving the button.
        if(DealerButtonSeatPosition is < 0 or >= 10)
            throw new ArgumentOutOfRangeException(nameof(DealerButtonSeatPosition));

        var btn = TableCanvas.Children.FirstOrDefault(x => x.Name == nameof(ButtonControl));
        if(btn is null || _dealerButtonCoordinates is null)
        {
            return Task.CompletedTask;
        }

        // The move starts from the button's current canvas position.
        var curr = new Point(Canvas.GetLeft(btn), Canvas.GetTop(btn));
        var dest = _dealerButtonCoordinates[DealerButtonSeatPosition];
        return AnimationFactory.CanvasMoveTo(curr, dest).RunAsync(btn);
    }

    private async Task DealCards(bool shouldAnimate, bool shouldPlaySound, CancellationToken token)
    {
        var duration = 450; // ms per card
        var singleCardAnimationDuration = TimeSpan.FromMilliseconds(duration);
        // Each card flies for 450 ms, and a new card starts every 112.5 ms, so up to four cards
        // are in the air at once.
        var timeBetweenEachCard = singleCardAnimationDuration / 4;
        var players = new List<(PokerTablePlayer player, PlayerPod pod)>
        {
            (Player1, PlayerPod1),
            (Player2, PlayerPod2),
            (Player3, PlayerPod3),
            (Player4, PlayerPod4),
            (Player5, PlayerPod5),
            (Player6, PlayerPod6),
            (Player7, PlayerPod7),
            (Player8, PlayerPod8),
            (Player9, PlayerPod9),
            (Player10, PlayerPod10)
        };

        // Without animation, both card flags are set on every seat, dealt in or not, and the card
        // sound plays once.
        if (!shouldAnimate)
        {
            if (shouldPlaySound)
            {
                _soundPlayer?.PlaySound(Sound.PlayerCard);
            }
            foreach ((var p, var pod) in players)
            {
                p.HasReceivedCard1 = true;
                p.HasReceivedCard2 = true;
            }
            return;
        }

        var numberOfPlayersDealtIn = players.Count(p => p.player.WasDealtIn);

        // Build the deck - start every card at the dealing origin
        var deck = new Stack<PokerCard>();
        // Two cards for each dealt-in seat: four players need 8 cards.
        var totalCardsToDeal = numberOfPlayersDealtIn * 2;
        // The card size comes from the "DealCardSize" resource, or Mini if that resource is not
        // found.
        var startCardSize = this.GetResourceOrFallback("DealCardSize", PokerCardSize.Mini);

        for (int i = 0; i < totalCardsToDeal; i++)
        {
            // Placeholder face-down card, rotated and tagged "virtual", that only serves as the
            // flying card.
            var card = new PokerCard
            {
                Card = "Qc",
                PokerCardSize = startCardSize,
                IsShowingCards = false,
                ZIndex = 1,
                RenderTransform = new RotateTransform { Angle = -45 },
                Tag = "virtual"
            };

            TableCanvas.Children.Add(card);
            var origin = GetDealingOriginCenter();
            Canvas.SetLeft(card, origin.X - (card.Bounds.Width / 2));
            // Top works out to origin.Y + (total - i) * 1.75 + height / 2. With 4 cards, card 0
            // sits 7 units lower and card 3 sits 1.75 units lower, which gives a stacked look.
            var positionWithExtraOffsetTowardsBottom = ((totalCardsToDeal - i) * -1.75) - (card.Bounds.Height / 2);
            Canvas.SetTop(card, origin.Y - positionWithExtraOffsetTowardsBottom);
            // The last card pushed, the one nearest the origin, is the first one popped.
            deck.Push(card);
        }

        // Collect animation tasks
        var _dealTasks = new List<Task>();
        // This counter persists across all cards, so each seat search resumes after the seat that
        // got the previous card.
        var dealAttempts = 0;
        // Twenty attempts cover two laps around the ten seats, which is enough for two cards per
        // dealt-in seat.
        var maxDealAttempts = players.Count * 2;

        //DealCard1 to all, then DealCard2 to all
        //Deal against the next left player, designated by the dealer button
        for (int i = 0; i < totalCardsToDeal; i++)
        {
            // On cancellation the cards already launched are not awaited, and the remaining
            // virtual cards stay on the canvas.
            if (token.IsCancellationRequested)
                return;

            (PokerTablePlayer player, PlayerPod pod)? target = null;

            //loop until the deal attempts is greater than maxDealAttempts
            while (dealAttempts < maxDealAttempts)
            {
                //dealAttempts + dealer button = player index
                //the cards continously count up, which means it will skip players, who don't have the WasDealtIn flag set
                var playerIdx = (++dealAttempts + DealerButtonSeatPosition) % players.Count;
                // The first attempt gives index button + 1. Example: with the button at 3, the
                // first card goes to players[4], and seats that are not dealt in are stepped over.
                target = players[playerIdx];
                if (target.Value.player.WasDealtIn) break;
            }
            // The target stays null only when no attempts are left before the search starts.
            if (target is null) return;

            var card = deck.Pop();

            //first set of cards hand 1, second round hand 2
            var handCardIndex = i < totalCardsToDeal / 2 ? 1 : 2;

            Task task = AnimateCardToPod(target.Value.pod, card, singleCardAnimationDuration, handCardIndex, target.Value.player);

            _dealTasks.Add(task);

            // Task.Delay with a cancelled token throws OperationCanceledException instead of
            // returning quietly.
            await Task.Delay(timeBetweenEachCard, token);
        }

        // Completes only after every card has reached its pod.
        await Task.WhenAll(_dealTasks);
    }
}

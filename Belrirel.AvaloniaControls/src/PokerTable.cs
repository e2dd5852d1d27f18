/*
 * Animates the poker table's board cards and pot chips, builds chip colours as CSS fill rules,
 * places seats from a seat geometry, and registers the control's Avalonia properties. Board
 * dealing shares the `_dealtCards` counter across calls. A new hand resets it to zero, and only a
 * call that starts at zero slides cards in. Pot collection copies every player chip stack that has
 * a positive amount, flies each copy to the pot position and removes it on the UI thread. The
 * static constructor wires property changes to handlers, so changes to seat count and the action
 * bar re-run layout and visibility.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.VisualTree;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls.Utilities;
using Poker;
using Poker.Enums;
using R3;
using Avalonia.Svg.Skia;

namespace Belrirel.AvaloniaControls;

public partial class PokerTable : UserControl, IPokerTableAnimator
{
    /// <summary>
    /// Needs `_cardHolders` to have an entry at index 0 and at least as many entries as
    /// `_boardPokerCards`. It plays sounds and may animate, then snaps every card onto its holder.
    /// The final snapping step is what positions any card that was not animated.
    /// </summary>
    private async Task UpdateBoard(
        bool shouldAnimate,
        bool shouldPlaySound,
        bool isNewHand,
        CancellationToken token
    )
    {
        // Every card's slide uses this one duration, and the slides run at the same time rather
        // than one after another.
        var boardAnimationDuration = TimeSpan.FromMilliseconds(450);

        // Resetting the counter here lets the loop below animate the whole board again.
        if (isNewHand)
            _dealtCards = 0;

        // Track how many cards are newly dealt vs previously visible
        var newlyDealtCards = 0;

        // Cache common parent canvas location to avoid TranslatePoint calls
        var deckLeft = Canvas.GetLeft(_cardHolders[0]);
        // The cards start at the first holder's x position, so card 0 slides zero distance while
        // later cards travel farther.
        var animationTasks = new List<Task>();
        for (var i = 0; i < _boardPokerCards.Count; i++)
        {
            // Cancelling returns before anything is awaited. The alignment pass and the
            // `IsNewBoard` reset are skipped, and any slides already started are left to their
            // token.
            if (token.IsCancellationRequested)
                return;

            var card = _boardPokerCards[i];

            // The sound plays once per board card on every call, whether or not the card animates.
            // A three-card board therefore queues three sounds.
            if (shouldPlaySound)
                _soundPlayer?.PlaySound(SoundPlayer.Sound.BoardCard);

            // `_dealtCards` is only updated after the loop, so within one call all cards animate
            // or none do. After an animated flop it is 3, so a later call for the turn skips this
            // block and the new card only gets aligned.
            if (_dealtCards == 0 && shouldAnimate)
            {
                // The last card's Z-index is raised while its animation is set up and lowered
                // again at the end of the same iteration.
                if (i == _boardPokerCards.Count - 1)
                    card.ZIndex = 1000;
                // The holder's left edge is the slide's end point, and its top is reused below so
                // the card moves only horizontally.
                var cardHolderLeft = Canvas.GetLeft(_cardHolders[i]);
                var cardHolderTop = Canvas.GetTop(_cardHolders[i]);

                // Set card to start from deck position (same Canvas parent)
                Canvas.SetLeft(card, deckLeft);
                // Starting at the holder's top keeps the vertical position fixed, because only
                // Canvas.Left is animated.
                Canvas.SetTop(card, cardHolderTop);
                // The card is made visible before its slide starts so the movement can be seen.
                card.IsVisible = true;

                // The token is passed so that cancellation stops the slides.
                var animationTask = AnimationFactory
                    .CanvasMoveLeft(deckLeft, cardHolderLeft, boardAnimationDuration)
                    .RunAsync(card, token);
                animationTasks.Add(animationTask);
                // This counts the cards animated in this pass, which becomes the new `_dealtCards`
                // if it is larger.
                newlyDealtCards++;

                // Set back to same Z-index as other cards
                if (i == _boardPokerCards.Count - 1)
                    card.ZIndex = 0;
            }
        }

        // When nothing animated, the list is empty and this completes at once.
        await Task.WhenAll(animationTasks);

        // Update the count of dealt cards to include newly animated ones
        if (newlyDealtCards > _dealtCards)
            _dealtCards = newlyDealtCards;

        // Every card is snapped onto its holder, which covers cards that were not animated and any
        // offset a slide left behind.
        for (var i = 0; i < _boardPokerCards.Count; i++)
        {
            AlignBoardPokerCardToHolder(_boardPokerCards[i], _cardHolders[i]);
        }

        // Cleared only when the pass ran to the end without cancelling.
        IsNewBoard = false;
    }

    /// <summary>
    /// Finds dealingOriginCenter in the resources and returns it, or default if not found.
    /// </summary>
    private Point GetDealingOriginCenter()
    {
        // Both keys must resolve to boxed doubles. An integer resource fails the pattern and the
        // method falls through to the default.
        if (this.Resources.TryGetResource("DealingOriginCenterX", null, out var valueX)
            && this.Resources.TryGetResource("DealingOriginCenterY", null, out var valueY)
            && valueX is double x
            && valueY is double y)
        {
            return new Point(x, y);
        }
        // `default(Point)` is (0, 0).
        return default;
    }

    /// <summary>
    /// The colour is inserted verbatim into a fill rule for the `.cls-4` and `.cls-5` classes. For
    /// example, "#B22222" gives ".cls-4, .cls-5 { fill: #B22222; }".
    /// </summary>
    internal static string ChipCss(string colour)
    {
        return ".cls-4, .cls-5 { fill: " + colour + "; }";
    }

    /// <summary>
    /// Zero or a negative index means the big blind colour. 1, 2 and 3 pick navy, silver and
    /// violet, and larger values are clamped to the last entry, so 5 becomes 3, which is index 2,
    /// which is "#EE82EE".
    /// </summary>
    internal static string GetPriceSetterChipColor(int straddleIndex)
    {
        if (straddleIndex <= 0)
            return BigBlindChipColor;

        return StraddleChipColors[Math.Clamp(straddleIndex, 1, StraddleChipColors.Length) - 1];
    }

    // Pure: picks the initial chip CSS from the player's seat roles.
    internal static string? GetInitialChipCss(PokerTablePlayer player, int straddlePosition)
    {
        // Straddle positions 1 to 3 take precedence over the seat role and give the same fills as
        // `StraddleChipColors`. Any other value falls back to the seat: BB is black, SB is gold,
        // and every other seat gets null, meaning no initial colour.
        return straddlePosition switch
        {
            1 => ".cls-4, .cls-5 { fill: #000080; }", // First straddle: navy
            2 => ".cls-4, .cls-5 { fill: #C0C0C0; }", // Second straddle: silver
            3 => ".cls-4, .cls-5 { fill: #EE82EE; }", // Third straddle: violet
            _ => player.AbsolutePosition switch
            {
                AbsolutePosition.BB => ".cls-4, .cls-5 { fill: #000000; }", // Black chip for big blind
                AbsolutePosition.SB => ".cls-4, .cls-5 { fill: #B8860B; }", // Gold chip for small blind
                _ => null,
            },
        };
    }

    /// <summary>
    /// It returns a completed task so it matches the async chip-setting signature used by its
    /// callers.
    /// </summary>
    private static Task ApplyInitialChip(PokerTablePlayer player, int straddleIdx)
    {
        var css = GetInitialChipCss(player, straddleIdx);
        // A null CSS result leaves the player's current `ChipCss` untouched.
        if (css is not null)
            player.ChipCss = css;
        return Task.CompletedTask;
    }

    private static Task ApplyActionChip(PokerTablePlayer player, int betIndex)
    {
        // The bet index is clamped to 0..6, so -1 gives red "#B22222" and 9 gives dark grey
        // "#424242".
        player.ChipCss = ChipCss(BetChipColors[Math.Clamp(betIndex, 0, BetChipColors.Length - 1)]);
        return Task.CompletedTask;
    }

    private static Task ApplyPostedPriceChip(PokerTablePlayer player, int straddleIndex)
    {
        // It uses the same colour rule as `GetPriceSetterChipColor`, so a straddle index of 0 or
        // less gets the big blind colour.
        player.ChipCss = ChipCss(GetPriceSetterChipColor(straddleIndex));
        return Task.CompletedTask;
    }

    /// <summary>
    /// The resource must exist and be exactly of type T after unboxing. A ChipSize stored as a
    /// double does not match int, so the fallback is used.
    /// </summary>
    private T GetResourceOrFallback<T>(string key, T @default)
    {
        if (Resources.TryGetResource(key, null, out var val) && val is T t)
            return t;
        return @default;
    }

    /// <summary>
    /// Without animation it returns at once, and no `PotChip` is added to the pot either. The sound
    /// flag is accepted but not consulted in this body.
    /// </summary>
    private async Task UpdatePotChips(bool shouldAnimate, bool shouldPlaySound, CancellationToken token)
    {
        if (!shouldAnimate)
            return;

        var potChipsDuration = TimeSpan.FromMilliseconds(800);
        // `ToList` takes a snapshot because the loop adds transient chips to
        // `TableCanvas.Children`. Enumerating lazily while adding to it would fail.
        var allChips = TableCanvas.Children
            .OfType<PlayerChips>()
            .Where(chip => chip.ChipsAmount > 0)
            .ToList();
        var animationTasks = new List<Task>();
        foreach (var chip in allChips)
        {
            if (token.IsCancellationRequested)
                return;

            // The pot position is read from resources for each chip, falling back to (620, 280).
            var targetResX = GetResourceOrFallback("PotLeft", 620.0);
            var targetResY = GetResourceOrFallback("PotTop", 280.0);

            // Add a pot chip at the target position
            var potChip = new PotChip(targetResX, targetResY, chip.ChipCss);
            // The pot chip appears at the target straight away, before its flying copy arrives.
            PotControl.PotChips.Add(potChip);

            var chipSize = GetResourceOrFallback("ChipSize", 20);
            // A label-less copy does the flying, so the player's own chip stack is not moved.
            var transientChip = new PlayerChips
            {
                ChipCss = chip.ChipCss,
                ShowLabel = false,
                ChipsAmount = chip.ChipsAmount,
                Width = chipSize,
                Height = chipSize,
                IsVisible = true,
                ClipToBounds = false
            };

            // The chip is assumed to share a visual tree with `TableCanvas`. A null result from
            // `TranslatePoint` would throw on `.Value`.
            var chipTopLeftInCanvas = chip.TranslatePoint(new Point(0, 0), TableCanvas)!.Value;
            // This centres the copy vertically within the original's bounds. For example, a height
            // of 40 with a chip size of 20 gives an inset of 10.
            var verticalInset = (chip.Bounds.Height - chipSize) / 2;
            var chipWithinCanvas = new Point(chipTopLeftInCanvas.X, chipTopLeftInCanvas.Y + verticalInset);
            TableCanvas.Children.Add(transientChip);
            Canvas.SetLeft(transientChip, chipWithinCanvas.X);
            Canvas.SetTop(transientChip, chipWithinCanvas.Y);
            var targetPoint = new Point(targetResX, targetResY);

            // No token is passed, so the move and fade run to completion even after cancellation.
            var animationTask = AnimationFactory
                .CanvasMoveTo(chipWithinCanvas, targetPoint, potChipsDuration)
                .RunAsync(transientChip);
            var fadeOut = AnimationFactory
                .FadeOut(potChipsDuration)
                .RunAsync(transientChip);

            // The continuation may run off the UI thread, so removal is dispatched to the UI
            // thread, and `CancellationToken.None` ensures it is always scheduled. The tracked
            // task ends once the removal is queued, not once it has run.
            animationTasks.Add(
                Task.WhenAll(animationTask, fadeOut)
                    .ContinueWith(
                        _ =>
                        {
                            Dispatcher.UIThread.InvokeAsync(() =>
                            {
                                // The check skips removal if the copy has already left the canvas.
                                if (TableCanvas.Children.Contains(transientChip))
                                    TableCanvas.Children.Remove(transientChip);
                            });
                        },
                        CancellationToken.None
                    )
            );
        }

        // Wait for all chip animations to finish
        await Task.WhenAll(animationTasks);
    }

    /// <summary>
    /// This empties the pot chips that `UpdatePotChips` added.
    /// </summary>
    public void ClearPot()
    {
        PotControl.PotChips.Clear();
    }

    public int DealerButtonSeatPosition
    {
        get => GetValue(DealerButtonSeatPositionProperty);
        set => SetValue(DealerButtonSeatPositionProperty, value);
    }

    /// <summary>
    /// It wraps the property whose field is `DealerButtonCanvasPositionProperty` but which is
    /// registered under this property's name.
    /// </summary>
    public Point DealerButtonCanvasCoordinate
    {
        get => GetValue(DealerButtonCanvasPositionProperty);
        set => SetValue(DealerButtonCanvasPositionProperty, value);
    }

    public IEnumerable<PokerTablePlayer> Players
    {
        get => GetValue(PlayersProperty);
        set => SetValue(PlayersProperty, value);
    }

    public int SeatCount
    {
        get => GetValue(SeatCountProperty);
        set => SetValue(SeatCountProperty, value);
    }

    public object? ActionBarLeading
    {
        get => GetValue(ActionBarLeadingProperty);
        set => SetValue(ActionBarLeadingProperty, value);
    }

    public object? ActionBarTrailing
    {
        get => GetValue(ActionBarTrailingProperty);
        set => SetValue(ActionBarTrailingProperty, value);
    }

    public bool ShowsActionButtons
    {
        get => GetValue(ShowsActionButtonsProperty);
        set => SetValue(ShowsActionButtonsProperty, value);
    }

    public bool IsActionBarVisible
    {
        get => GetValue(IsActionBarVisibleProperty);
        set => SetValue(IsActionBarVisibleProperty, value);
    }

    public float CallPriceInBb
    {
        get => GetValue(CallPriceInBbProperty);
        set => SetValue(CallPriceInBbProperty, value);
    }

    /// <summary>
    /// The getter returns null until a value is set. `SetAndRaise` stores the value in the field
    /// and raises the change notification for the direct property.
    /// </summary>
    public ICommand RollRandomizerCommand
    {
        get => _rollRandomizerCommand!;
        set => SetAndRaise(RollRandomizerCommandProperty, ref _rollRandomizerCommand, value);
    }

    /// <summary>
    /// The action bar shows while the buttons are wanted or either side of it has content.
    /// </summary>
    private void RefreshActionBarVisibility() =>
        IsActionBarVisible = ShowsActionButtons || ActionBarLeading is not null || ActionBarTrailing is not null;

    /// <summary>
    /// Places the first <see cref="SeatCount"/> pods, chip stacks and dealer-button spots where the
    /// seat geometry puts them and hides the other seats. Without a seat geometry the positions
    /// from the orientation resources stay.
    /// </summary>
    private void ApplySeatGeometry()
    {
        if (_seatGeometry is null)
        {
            return;
        }

        var seats = _seatGeometry.GetSeats(SeatCount);
        // There are ten fixed slots for PlayerPod1..PlayerPod10. Slots for unseated seats keep the
        // default (0, 0).
        var buttonCoordinates = new Point[10];
        for (var i = 0; i < 10; i++)
        {
            // Control names are 1-based while the loop index is 0-based.
            var pod = this.FindControl<PlayerPod>($"PlayerPod{i + 1}");
            var chips = this.FindControl<PlayerChips>($"Player{i + 1}Chips");
            // Seats past the count returned by the geometry are hidden. Pods or chips missing from
            // the template are skipped.
            var isSeated = i < seats.Count;
            if (pod is not null)
            {
                pod.IsVisible = isSeated;
            }

            if (chips is not null)
            {
                chips.IsVisible = isSeated;
            }

            if (!isSeated)
            {
                continue;
            }

            var seat = seats[i];
            if (pod is not null)
            {
                // Pods are placed by their centre, not by their top-left corner.
                CanvasPosition.SetCenterX(pod, seat.PodCenter.X);
                CanvasPosition.SetCenterY(pod, seat.PodCenter.Y);
            }

            if (chips is not null)
            {
                // Chip stacks are placed by the top-left of the bounds the geometry computes for
                // the seat, and the seat also decides which side the label docks to.
                var chipsBounds = _seatGeometry.ChipsBounds(seat);
                Canvas.SetLeft(chips, chipsBounds.X);
                Canvas.SetTop(chips, chipsBounds.Y);
                chips.LabelDock = seat.ChipsDock;
            }

            // Each seated slot gets the top-left of its dealer-button spot from the geometry.
            buttonCoordinates[i] = _seatGeometry.ButtonTopLeft(seat);
        }

        // The whole array is replaced at once rather than updated slot by slot.
        _dealerButtonCoordinates = buttonCoordinates;
    }

    // Chip colors
    internal static readonly string[] BetChipColors =
        [
            "#B22222",
            "#FF8C00",
            "#FFD700",
            "#00C851",
            "#2E6BFF",
            "#B84DFF",
            "#424242"
        ];

    // Straddle priced get colored based upon the straddle number: 1) Navy 2) Silver 3) Violet
    internal static readonly string[] StraddleChipColors = ["#000080", "#C0C0C0", "#EE82EE"];

    // Dependency properties for bindable seats
    public static readonly StyledProperty<int> DealerButtonSeatPositionProperty = AvaloniaProperty.Register<
        PokerTable,
        int
    >(nameof(DealerButtonSeatPosition));

    /// <summary>
    /// The registered name is `DealerButtonCanvasCoordinate`, which is what bindings must use.
    /// </summary>
    public static readonly StyledProperty<Point> DealerButtonCanvasPositionProperty = AvaloniaProperty.Register<
        PokerTable,
        Point
    >(nameof(DealerButtonCanvasCoordinate));

    /// <summary>
    /// Direct properties read and write through the instance's own accessors rather than the styled
    /// value store.
    /// </summary>
    public static readonly DirectProperty<PokerTable, PokerTableModel> TableModelProperty =
        AvaloniaProperty.RegisterDirect<PokerTable, PokerTableModel>(
            nameof(TableModel),
            o => o.TableModel,
            (o, v) => o.TableModel = v
        );

    public static readonly DirectProperty<PokerTable, CancellationTokenSource> CtsProperty =
        AvaloniaProperty.RegisterDirect<PokerTable, CancellationTokenSource>(
            nameof(Cts),
            o => o.Cts,
            (o, v) => o.Cts = v
        );

    public static readonly DirectProperty<PokerTable, bool> IsNewBoardProperty =
        AvaloniaProperty.RegisterDirect<PokerTable, bool>(
            nameof(IsNewBoard),
            o => o.IsNewBoard,
            (o, v) => o.IsNewBoard = v
        );

    public static readonly DirectProperty<PokerTable, bool> ShouldAnimateProperty =
        AvaloniaProperty.RegisterDirect<PokerTable, bool>(
            nameof(ShouldAnimate),
            o => o.ShouldAnimate,
            (o, v) => o.ShouldAnimate = v
        );

    public static readonly DirectProperty<PokerTable, bool> ShouldPlaySoundProperty =
        AvaloniaProperty.RegisterDirect<PokerTable, bool>(
            nameof(ShouldPlaySound),
            o => o.ShouldPlaySound,
            (o, v) => o.ShouldPlaySound = v
        );

    public static readonly StyledProperty<PlayerStrategyOption> SelectedBetOptionProperty = AvaloniaProperty.Register<
        PokerTable,
        PlayerStrategyOption
    >(nameof(SelectedBetOption));

    public static readonly StyledProperty<ICommand> UpdateSelectedBetOptionCommandProperty = AvaloniaProperty.Register<
        PokerTable,
        ICommand
    >(nameof(UpdateSelectedBetOptionCommand));

    public static readonly StyledProperty<IEnumerable<PokerTablePlayer>> PlayersProperty = AvaloniaProperty.Register<
        PokerTable,
        IEnumerable<PokerTablePlayer>
    >(nameof(Players));

    // Seat metadata controlling the ordering of players around the table
    public static readonly StyledProperty<int> SeatCountProperty = AvaloniaProperty.Register<PokerTable, int>(
        nameof(SeatCount),
        10
    );

    // Bindable player properties (nullable)
    public static readonly StyledProperty<PokerTablePlayer> Player1Property = AvaloniaProperty.Register<
        PokerTable,
        PokerTablePlayer
    >(nameof(Player1));

    public static readonly StyledProperty<PokerTablePlayer> Player2Property = AvaloniaProperty.Register<
        PokerTable,
        PokerTablePlayer
    >(nameof(Player2));

    public static readonly StyledProperty<PokerTablePlayer> Player3Property = AvaloniaProperty.Register<
        PokerTable,
        PokerTablePlayer
    >(nameof(Player3));

    public static readonly StyledProperty<PokerTablePlayer> Player4Property = AvaloniaProperty.Register<
        PokerTable,
        PokerTablePlayer
    >(nameof(Player4));

    public static readonly StyledProperty<PokerTablePlayer> Player5Property = AvaloniaProperty.Register<
        PokerTable,
        PokerTablePlayer
    >(nameof(Player5));

    public static readonly StyledProperty<PokerTablePlayer> Player6Property = AvaloniaProperty.Register<
        PokerTable,
        PokerTablePlayer
    >(nameof(Player6));

    public static readonly StyledProperty<PokerTablePlayer> Player7Property = AvaloniaProperty.Register<
        PokerTable,
        PokerTablePlayer
    >(nameof(Player7));

    public static readonly StyledProperty<PokerTablePlayer> Player8Property = AvaloniaProperty.Register<
        PokerTable,
        PokerTablePlayer
    >(nameof(Player8));

    public static readonly StyledProperty<PokerTablePlayer> Player9Property = AvaloniaProperty.Register<
        PokerTable,
        PokerTablePlayer
    >(nameof(Player9));

    public static readonly StyledProperty<PokerTablePlayer> Player10Property = AvaloniaProperty.Register<
        PokerTable,
        PokerTablePlayer
    >(nameof(Player10));

    public static readonly StyledProperty<ObservableCollection<string>> BoardCardsProperty = AvaloniaProperty.Register<
        PokerTable,
        ObservableCollection<string>
    >(nameof(BoardCards));

    public static readonly StyledProperty<float> TotalPotProperty = AvaloniaProperty.Register<PokerTable, float>(
        nameof(TotalPot)
    );

    public static readonly StyledProperty<float> MainPotProperty = AvaloniaProperty.Register<PokerTable, float>(
        nameof(MainPot)
    );

    public static readonly StyledProperty<bool> IsDealingBoardCardsProperty = AvaloniaProperty.Register<
        PokerTable,
        bool
    >(nameof(IsDealingBoardCards));

    public static readonly StyledProperty<object?> ActionBarLeadingProperty = AvaloniaProperty.Register<
        PokerTable,
        object?
    >(nameof(ActionBarLeading));

    public static readonly StyledProperty<object?> ActionBarTrailingProperty = AvaloniaProperty.Register<
        PokerTable,
        object?
    >(nameof(ActionBarTrailing));

    public static readonly StyledProperty<bool> ShowsActionButtonsProperty = AvaloniaProperty.Register<
        PokerTable,
        bool
    >(nameof(ShowsActionButtons), true);

    /// <summary>
    /// The default is true, which agrees with `ShowsActionButtons` defaulting to true.
    /// `RefreshActionBarVisibility` recomputes it.
    /// </summary>
    public static readonly StyledProperty<bool> IsActionBarVisibleProperty = AvaloniaProperty.Register<
        PokerTable,
        bool
    >(nameof(IsActionBarVisible), true);

    public static readonly StyledProperty<float> CallPriceInBbProperty = AvaloniaProperty.Register<PokerTable, float>(
        nameof(CallPriceInBb)
    );

    public static readonly StyledProperty<IEnumerable<PlayerStrategyOption>> ActionOptionsProperty = AvaloniaProperty.Register<
        PokerTable,
        IEnumerable<PlayerStrategyOption>
    >(nameof(ActionOptions));

    public static readonly StyledProperty<int> RandomNumberProperty = AvaloniaProperty.Register<PokerTable, int>(
        nameof(RandomNumber)
    );

    public static readonly DirectProperty<PokerTable, ICommand?> ActionClickedCommandProperty =
        AvaloniaProperty.RegisterDirect<PokerTable, ICommand?>(
            nameof(ActionClickedCommand),
            o => o.ActionClickedCommand,
            (o, v) => o.ActionClickedCommand = v
        );

    public static readonly DirectProperty<PokerTable, ICommand> RollRandomizerCommandProperty =
        AvaloniaProperty.RegisterDirect<PokerTable, ICommand>(
            nameof(RollRandomizerCommand),
            o => o.RollRandomizerCommand,
            (o, v) => o.RollRandomizerCommand = v
        );

    public static readonly DirectProperty<PokerTable, StraddleType> StraddleStateProperty =
        AvaloniaProperty.RegisterDirect<PokerTable, StraddleType>(
            nameof(StraddleState),
            o => o.StraddleState,
            (o, v) => o.StraddleState = v
        );

    public static readonly DirectProperty<PokerTable, bool> IsHotkeyTooltipVisibleProperty =
        AvaloniaProperty.RegisterDirect<PokerTable, bool>(
            nameof(IsHotkeyTooltipVisible),
            o => o.IsHotkeyTooltipVisible,
            (o, v) => o.IsHotkeyTooltipVisible = v
        );

    /// <summary>
    /// By default the table scales uniformly.
    /// </summary>
    public static readonly StyledProperty<Stretch> TableStretchProperty = AvaloniaProperty.Register<PokerTable, Stretch>(
        nameof(TableStretch),
        Stretch.Uniform
    );
    /// <summary>
    /// By default the orientation strategy is `AspectRatio`.
    /// </summary>
    public static readonly StyledProperty<OrientationStrategy> OrientationStrategyProperty = AvaloniaProperty.Register<
        PokerTable,
        OrientationStrategy
    >(nameof(OrientationStrategy), OrientationStrategy.AspectRatio);
    public static readonly StyledProperty<bool> ShouldShowSitOutBoxProperty = AvaloniaProperty.Register<
        PokerTable,
        bool
    >(nameof(ShouldShowSitOutBox));
    public static readonly StyledProperty<bool> IsSittingOutNextHandProperty = AvaloniaProperty.Register<
        PokerTable,
        bool
    >(nameof(IsSittingOutNextHand));
    /// <summary>
    /// By default a table starts with `IsSittingOut` set to true.
    /// </summary>
    public static readonly StyledProperty<bool> IsSittingOutProperty = AvaloniaProperty.Register<PokerTable, bool>(
        nameof(IsSittingOut),
        true
    );

    /// <summary>
    /// Class handlers registered here run for every `PokerTable` instance whenever the property
    /// changes on it.
    /// </summary>
    static PokerTable()
    {
        PlayersProperty.Changed.AddClassHandler<PokerTable>(OnPlayersChanged);
        OrientationStrategyProperty.Changed.AddClassHandler<PokerTable>(
            (pt, args) => pt.OnOrientationStrategyChanged(args)
        );
        TableModelProperty.Changed.AddClassHandler<PokerTable>((pt, args) => pt.OnTableModelPropertyChanged(args));
        BoardCardsProperty.Changed.AddClassHandler<PokerTable>((pt, args) => pt.OnBoardCardsChanged(args));
        // A change to `SeatCount` re-lays out the seats. This does nothing until a seat geometry
        // exists.
        SeatCountProperty.Changed.AddClassHandler<PokerTable>((pt, _) => pt.ApplySeatGeometry());
        // All three action bar inputs feed one handler, so `IsActionBarVisible` stays in sync
        // whichever of them changes.
        ShowsActionButtonsProperty.Changed.AddClassHandler<PokerTable>(
            (pt, _) => pt.RefreshActionBarVisibility()
        );
        ActionBarLeadingProperty.Changed.AddClassHandler<PokerTable>((pt, _) => pt.RefreshActionBarVisibility());
        ActionBarTrailingProperty.Changed.AddClassHandler<PokerTable>(
            (pt, _) => pt.RefreshActionBarVisibility()
        );
    }
}

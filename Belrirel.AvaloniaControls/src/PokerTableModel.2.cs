/*
 * Holds the observable state of a ten-seat poker table view and keeps it in step with incoming
 * game states. SetupTable resets every seat, activates a seat pattern for the table size and
 * rotates the positions so the centered player lands in seat 0. The UpdateFromGameState overloads
 * then copy pots, board, cards, stacks and the last action into those seats, with chip amounts
 * divided by the big blind. An optional animator and the sound player are driven along the way.
 * BetIndex is state shared across updates and picks which chip stack an action animates into.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.Core.Teltetec.Models;
using Poker;
using Belrirel.AvaloniaControls.Deck;
using Belrirel.AvaloniaControls.SoundPlayer;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.AvaloniaControls;

public sealed partial class PokerTableModel(bool playSounds, bool playAnimations, ISoundPlayer soundPlayer) : ObservableObject, IDisposable
{
    private readonly ISoundPlayer _soundPlayer = soundPlayer;
    /// <summary>
    /// Always ten seats, indexed 0 to 9; seats are never added or removed, only filled or blanked,
    /// so bindings to a seat index stay valid across hands.
    /// </summary>
    public ObservableCollection<PokerTablePlayer> Players { get; } = new(Enumerable.Range(0, 10).Select(_ => new PokerTablePlayer()));
    public ObservableCollection<string> Board { get; } = [];
    [ObservableProperty]
    private CancellationTokenSource _cts = new();

    /// <summary>
    /// Seat index (0 to 9) of the dealer button, not an AbsolutePosition; SetupTable only assigns
    /// it when it changes, which avoids a redundant change notification.
    /// </summary>
    [ObservableProperty]
    private int _dealerButtonSeatPosition;

    [ObservableProperty]
    private float _totalPot;

    [ObservableProperty]
    private float _mainPot;

    [ObservableProperty]
    private bool _animationsEnabled = playAnimations;

    [ObservableProperty]
    private bool _soundsEnabled = playSounds;

    [ObservableProperty]
    private bool _isNewHand;

    /// <summary>
    /// Counts Bet and AllIn actions on the current street and tells the animator which chip stack
    /// an action belongs to; it resets to 0 whenever the board changes.
    /// </summary>
    [ObservableProperty]
    private int _betIndex;

    [ObservableProperty]
    private StraddleType _straddleState;

    [ObservableProperty]
    private AbsolutePosition _centeredPosition;

    private const bool IsConvertingToBb = true;

    private IPokerTableAnimator? _animator;
    /// <summary>
    /// One shared waiter: every caller before a connect gets the same task. It is never cleared, so
    /// after a disconnect a later wait gets this already completed task.
    /// </summary>
    private TaskCompletionSource? _animatorConnectTcs;

    /// <summary>
    /// Returns a Task that completes when an animator is connected.
    /// If an animator is already connected, returns a completed task.
    /// </summary>
    public Task WaitForAnimatorConnect()
    {
        // If animator is already connected, return completed task
        if (_animator is not null)
            return Task.CompletedTask;

        // If a waiter task already exists, return it
        if (_animatorConnectTcs is not null)
            return _animatorConnectTcs.Task;

        // Create a new TaskCompletionSource to wait for animator connection
        _animatorConnectTcs = new TaskCompletionSource();

        return _animatorConnectTcs.Task;
    }

    public void ConnectAnimator(IPokerTableAnimator animator)
    {
        // Replacing an existing animator is allowed; the new one simply takes over for all later
        // animation calls.
        _animator = animator;

        // Complete the waiting task if it exists
        _animatorConnectTcs?.TrySetResult();
    }

    public void DisconnectAnimator()
    {
        _animator = null;
    }

    public async Task SetupTable(int tableSize, Dictionary<AbsolutePosition, float> playerStacks,
        AbsolutePosition centeredPosition, IEnumerable<float> blinds,
        StraddleType straddleType = StraddleType.None,
        Dictionary<AbsolutePosition, string>? usernames = null)
    {
        BetIndex = 0;
        IsNewHand = true;
        Board.Clear();
        StraddleState = straddleType;
        _animator?.ClearPot();
        TotalPot = 0;
        MainPot = 0;
        CenteredPosition = centeredPosition;
        foreach (var player in Players)
            SetEmptyPlayer(player); // Start out by setting every seat as 'empty' (invisible), before setting active tables.

        // Only these seat are actually active.
        List<int> seatsToActivate = [0]; // Always set Hero to active.
        // Seat 0 plus this list gives exactly tableSize active seats for sizes 2 to 9; any other
        // size, including 10 or larger, activates all ten seats.
        seatsToActivate.AddRange(tableSize switch
        {
            2 => [5],
            3 => [3, 7],
            4 => [3, 5, 7],
            5 => [2, 3, 7, 8],
            6 => [2, 3, 5, 7, 8],
            7 => [1, 2, 3, 5, 7, 8],
            8 => [2, 3, 4, 5, 6, 7, 8],
            9 => [1, 2, 3, 4, 5, 6, 7, 8],
            _ => [1, 2, 3, 4, 5, 6, 7, 8, 9]
        });

        // Heads-up, the small blind holds the button, so the dealer marker follows SmallBlind when
        // there are only two players.
        AbsolutePosition dealerPosition = tableSize == 2 ? AbsolutePosition.SmallBlind : AbsolutePosition.Button;
        // Starting from the bottom of the table to the centered position so that the centeredPosition is always in seat 0 below the table.
        var absolutePositions = PokerHelper.GetAbsolutePositions(tableSize, straddleType);
        absolutePositions.Sort((x, y) => x.CompareTo(y));
        var orderedPositions = new List<AbsolutePosition>();
        // centeredPosition must be in the list; IndexOf would return -1 and the indexer below
        // would throw.
        var centeredIndex = absolutePositions.IndexOf(centeredPosition);
        for (int i = 0; i < absolutePositions.Count; i++)
        {
            // Rotates the sorted list so it starts at the centered position. Example: sorted [A,
            // B, C] with B centered gives index 1, 2, then 3 wrapped to 0, so the order is [B, C,
            // A].
            int index = centeredIndex + i;
            if (index >= absolutePositions.Count)
                index -= absolutePositions.Count;
            orderedPositions.Add(absolutePositions[index]);
        }


        // Positions are handed out in seat order, so for three players seats 0, 3 and 7 get B, C
        // and A from the example above. Dequeue throws if there are fewer positions than active
        // seats.
        var absolutePositionsQueue = new Queue<AbsolutePosition>(orderedPositions);

        for (int i = 0; i < Players.Count; i++)
        {
            bool isActivePlayer = seatsToActivate.Contains(i);
            if (!isActivePlayer)
            {
                // These seats were already blanked by the loop above; this keeps them empty while
                // the loop walks every seat index.
                SetEmptyPlayer(Players[i]);
                continue;
            }

            AbsolutePosition absolutePosition = absolutePositionsQueue.Dequeue();
            bool isDealer = absolutePosition == dealerPosition;
            if (isDealer && DealerButtonSeatPosition != i)
                DealerButtonSeatPosition = i;

            // A position missing from playerStacks is shown as folded with a zero stack, since
            // GetValueOrDefault returns 0 there.
            bool hasFolded = !playerStacks.ContainsKey(absolutePosition); // If we've got a stack for a player, then they're active.
            Players[i].LastAction = "";
            Players[i].HasFolded = hasFolded;
            Players[i].IsDealer = isDealer;
            Players[i].IsShowingCards = false;
            Players[i].CurrentStack = playerStacks.GetValueOrDefault(absolutePosition);
            // When usernames is given it must hold every non-folded position, or the indexer
            // throws KeyNotFoundException.
            Players[i].Username = hasFolded ? "FOLDED" : usernames == null ? absolutePosition.ToString() : usernames[absolutePosition];
            Players[i].WasDealtIn = isActivePlayer;
            Players[i].IsActing = false;
            Players[i].ChipsOut = 0;
            Players[i].Cards.Clear();
            Players[i].AbsolutePosition = absolutePosition;
        }

        if (_animator is not null)
        {
            // Awaited, so SetupTable only completes once the animator has finished preparing the
            // table.
            await _animator.AnimateTablePreparation(blinds.ToList());
        }
    }

    public async Task UpdateFromGameState(GameState gameState)
    {
        MainPot = ChipsToBb(gameState.MainPot, gameState.BbInChips);
        TotalPot = ChipsToBb(gameState.TotalPot, gameState.BbInChips);

        // If the board has been updated, then we must be on a new betting round.
        if (gameState.LastAction is not null && Board.SequenceEqual(gameState.Board) && SoundsEnabled)
            PlayActionSound(gameState.LastAction.Type);
        if (!Board.SequenceEqual(gameState.Board))
        {
            // Board changes mean a new street: pot chips are gathered and the board animation
            // finishes before any player is updated.
            SetNewBoard(gameState.Board);
            BetIndex = 0;
            if (_animator is not null)
            {
                _animator.AnimatePotChips();
                await _animator.AnimateUpdateBoard();
            }
        }

        foreach (GamePlayer player in gameState.Players)
        {
            // First throws if no seat carries this position, so SetupTable must have placed every
            // position that the game state reports.
            var guiPlayer = Players.First(p => p.AbsolutePosition == player.AbsolutePosition);
            // An empty hand is treated as folded; this is how folds from the game state reach the
            // view.
            if (player.Cards.Count == 0)
            {
                guiPlayer.HasFolded = true;
                guiPlayer.Cards.Clear();
            }
            else
            {
                guiPlayer.HasFolded = false;
                guiPlayer.SetCards(player.Cards);
            }

            guiPlayer.ChipsOut = ChipsToBb(player.ChipsOut, gameState.BbInChips);
            guiPlayer.CurrentStack = ChipsToBb(player.ChipsInStack, gameState.BbInChips);
            guiPlayer.IsActing = player.AbsolutePosition == gameState.ActingPlayerPosition;

            if (player.AbsolutePosition == gameState.LastActingPlayer)
            {
                // The chip animation below compares against this text, so ToString must produce
                // exactly "Call" and "Fold" for those actions.
                guiPlayer.LastAction = gameState.LastAction?.ToString(gameState.BbInChips) ?? "";


                // A call matches the most recent bet, whose stack sits one index back because bets
                // advance BetIndex after animating. Example: a bet animates at 0 and moves
                // BetIndex to 1; a call then animates at 0.
                if (guiPlayer.LastAction == "Call" && _animator is not null)
                    await _animator.AnimateChips(BetIndex - 1, guiPlayer.AbsolutePosition!.Value);
                else if (guiPlayer.LastAction != "Fold" && _animator is not null)
                    await _animator.AnimateChips(BetIndex, guiPlayer.AbsolutePosition!.Value);


                // Only Bet and AllIn advance the index; other actions, Raise included, leave it
                // unchanged.
                if (gameState.LastAction?.Type == ActionType.Bet || gameState.LastAction?.Type == ActionType.AllIn)
                    BetIndex++;
            }
        }
    }

    public async Task UpdateFromGameState(TeltetecGameState gameState)
    {
        MainPot = ChipsToBb(gameState.MainPot, gameState.BbInChips);
        TotalPot = ChipsToBb(gameState.TotalPot, gameState.BbInChips);

        // If the board has been updated, then we must be on a new betting round.
        if (gameState.LastAction is not null && Board.SequenceEqual(gameState.Board) && SoundsEnabled)
            PlayActionSound(gameState.LastAction.Type);
        if (!Board.SequenceEqual(gameState.Board))
        {
            SetNewBoard(gameState.Board);
            if (_animator is not null)
            {
                _animator.AnimatePotChips();
                await _animator.AnimateUpdateBoard();
            }

            // Here the index resets after the board animation has been awaited, not before it.
            BetIndex = 0;
        }

        foreach (TeltetecGamePlayer player in gameState.Players)
        {
            var guiPlayer = Players.First(p => p.AbsolutePosition == player.AbsolutePosition);
            if (player.Cards.Count == 0)
            {
                guiPlayer.HasFolded = true;
                guiPlayer.Cards.Clear();
            }
            else
            {
                guiPlayer.HasFolded = false;
                guiPlayer.SetCards(player.Cards);
            }

            // The centered player is the one whose own cards are always shown face up.
            if (player.AbsolutePosition == CenteredPosition)
                guiPlayer.IsShowingCards = true;

            guiPlayer.ChipsOut = ChipsToBb(player.ChipsOut, gameState.BbInChips);
            guiPlayer.CurrentStack = ChipsToBb(player.ChipsInStack, gameState.BbInChips);
            guiPlayer.IsActing = player.AbsolutePosition == gameState.ActingPlayerPosition;

            if (player.AbsolutePosition == gameState.LastActingPlayer)
            {
                guiPlayer.LastAction = gameState.LastAction?.ToString(gameState.BbInChips) ?? "";


                if (guiPlayer.LastAction == "Call" && _animator is not null)
                    await _animator.AnimateChips(BetIndex - 1, guiPlayer.AbsolutePosition!.Value);
                else if (guiPlayer.LastAction != "Fold" && _animator is not null)
                    await _animator.AnimateChips(BetIndex, guiPlayer.AbsolutePosition!.Value);


                if (gameState.LastAction?.Type == ActionType.Bet || gameState.LastAction?.Type == ActionType.AllIn)
                    BetIndex++;
            }
        }
    }

    /// <summary>
    /// Also clears both card-received flags, which the per-seat setup in SetupTable does not touch,
    /// so those flags rely on this call running first.
    /// </summary>
    private static void SetEmptyPlayer(PokerTablePlayer player)
    {
        player.HasFolded = true;
        player.IsDealer = false;
        player.IsShowingCards = false;
        player.CurrentStack = 0;
        player.Username = "EMPTY";
        player.WasDealtIn = false;
        player.IsActing = false;
        player.ChipsOut = 0;
        player.Cards.Clear();
        player.AbsolutePosition = null;
        player.HasReceivedCard1 = false;
        player.HasReceivedCard2 = false;
    }

    private void PlayActionSound(ActionType actionType)
    {
        // Bet, AllIn and Raise share the chip sound; Fold and any other action map to null and
        // play nothing.
        Sound? sound = actionType switch
        {
            ActionType.Bet => Sound.poker_chips_stack_put_single_cut,
            ActionType.AllIn => Sound.poker_chips_stack_put_single_cut,
            ActionType.Raise => Sound.poker_chips_stack_put_single_cut,
            ActionType.Call => Sound.poker_cards_deal_single_deliver_06,
            ActionType.Check => Sound.poker_wood_desk_single_tap_knock_02,
            _ => null
        };

        if (sound is not null)
            _soundPlayer?.PlaySound(sound.Value);
    }

    /// <summary>
    /// Converts chips to the big blind.
    /// </summary>
    private float ChipsToBb(float chips, float bb)
    {
        // No guard on bb: with floats a zero bb gives infinity or NaN rather than an exception.
        // Example: 250 chips at a 100 bb gives 2.5.
        return chips / bb;
    }

    private void SetNewBoard(IList<string> board)
    {
        // Rebuilt card by card so the observable collection raises one reset followed by one add
        // per card.
        Board.Clear();
        foreach (var boardCard in board)
            Board.Add(boardCard);
    }

    public void ClearAllCards()
    {
        // Only clears the cards; folded, stack and username state stay as they are.
        foreach (var player in Players)
            player.Cards.Clear();
    }

    public void Dispose()
    {
        // Cancels before disposing so anything observing the token sees cancellation, then drops
        // the animator so later updates skip all animation.
        if (!Cts.IsCancellationRequested)
            Cts.Cancel();
        Cts.Dispose();
        _animator = null;
    }
}

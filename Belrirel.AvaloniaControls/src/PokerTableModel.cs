/*
 * Keeps the observable state of a ten-seat poker table view: the seats, board, pots, dealer button
 * and straddle mode, with chip amounts shown in big blinds. SetupTable resets every seat and hands
 * out positions seat by seat, starting from the centered position. Each game snapshot then goes
 * through one of the two UpdateFromGameState overloads, which update pots, seats and board, play
 * an action sound and recolor the bet chips. An animator can be attached later; callers may await
 * WaitForAnimatorConnect first, and each animation step is skipped while no animator is connected.
 */
#region

using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.AvaloniaControls.SoundPlayer;
using Belrirel.Ui.Shared.Teltetec;
using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;
using ActionType = Poker.Enums.ActionType;
using StraddleType = Poker.Enums.StraddleType;

#endregion

namespace Belrirel.AvaloniaControls;

public sealed partial class PokerTableModel : ObservableObject, IDisposable
{
	private readonly ISoundPlayer _soundPlayer;
	/// <summary>
	/// Because this is true, ChipsToBb divides every chip amount by the big blind, so pots, stacks
	/// and ChipsOut all hold big-blind units.
	/// </summary>
	private const bool IsConvertingToBb = true;
	/// <summary>
	/// Tolerance for float comparisons in big blinds; for example, 1.0004 still counts as a 1 BB
	/// post.
	/// </summary>
	private const float ChipEpsilonBb = 0.001f;
	private IPokerTableAnimator? _animator;
	/// <summary>
	/// Created by WaitForAnimatorConnect and completed by ConnectAnimator, so an early waiter
	/// resumes once an animator arrives.
	/// </summary>
	private TaskCompletionSource? _animatorConnectTcs;

    [ObservableProperty] 
    private int _dealerButtonSeatPosition;

    [ObservableProperty]
    private float _totalPot;

    [ObservableProperty]
	private float _mainPot;

    [ObservableProperty]
    private bool _animationsEnabled;

    [ObservableProperty]
    private bool _soundsEnabled;

    [ObservableProperty]
    private bool _isNewHand;

    [ObservableProperty]
    private StraddleType _straddleState;

    [ObservableProperty]
    private AbsolutePosition _centeredPosition;

    private IReadOnlyDictionary<AbsolutePosition, string>? _seatNames;

    public ObservableCollection<PokerTablePlayer> Players { get; } = [];
    public ObservableCollection<string> Board { get; } = [];

    [ObservableProperty]
    private CancellationTokenSource _cts = new();

    [ObservableProperty]
    private int _tableSize = 10;

    public PokerTableModel(bool playSounds, bool playAnimations, ISoundPlayer soundPlayer)
    {
        AnimationsEnabled = playAnimations;
        SoundsEnabled = playSounds;
        _soundPlayer = soundPlayer;
        // Exactly ten seats are created here; the seat loops in SetupTable index 0 to 9 and rely
        // on them.
        for (int i = 0; i < 10; i++)
            Players.Add(new PokerTablePlayer());
    }

    public Task WaitForAnimatorConnect()
    {
        // A completed source left over from an earlier connect, followed by a disconnect, is
        // replaced here; otherwise a new waiter would resume at once with no animator attached.
        if (_animator is not null) return Task.CompletedTask;
        if (_animatorConnectTcs is null || _animatorConnectTcs.Task.IsCompleted)
            _animatorConnectTcs = new TaskCompletionSource();
        return _animatorConnectTcs.Task;
    }

    public void ConnectAnimator(IPokerTableAnimator animator)
    {
        _animator = animator;
        // This is null when nobody waited, and TrySetResult does not throw if the source is
        // already complete.
        _animatorConnectTcs?.TrySetResult();
    }

    /// <summary>
    /// The pending source is left alone; the next WaitForAnimatorConnect sees it completed and
    /// makes a fresh one.
    /// </summary>
    public void DisconnectAnimator() => _animator = null;

    public void SetSeatNames(IReadOnlyDictionary<AbsolutePosition, string> names)
    {
        _seatNames = names;
        // Refresh labels on already-dealt seats so a mid-hand rename (e.g. AI
        // toggle while the renderer is alive) doesn't leave stale labels.
        foreach (var player in Players.Where(p => p.WasDealtIn))
            player.Username = player.AbsolutePosition is { } pos ? GetSeatLabel(pos) : "";
    }

    /// <summary>
    /// Without a name map the label is the position's enum name; with a map, a position it lacks
    /// gets an empty label.
    /// </summary>
    private string GetSeatLabel(AbsolutePosition position) =>
        _seatNames is not null ? _seatNames.GetValueOrDefault(position, "") : position.ToString();

    /// <summary>
    /// Seats 0 to TableSize-1 receive positions rotated so that seat 0 holds centeredPosition. The
    /// other seats stay empty. Pot, board and straddle state are reset before the animator, if any,
    /// animates the blinds.
    /// </summary>
    public async Task SetupTable(
		int tableSize,
		Dictionary<AbsolutePosition, float> playerStacks,
		AbsolutePosition centeredPosition,
		IEnumerable<float> blinds,
		StraddleType straddleType = StraddleType.None,
		Dictionary<AbsolutePosition, string>? usernames = null,
		AbsolutePosition? heroPosition = null)
	{
		IsNewHand = true;
		Board.Clear();
		StraddleState = straddleType;
		_animator?.ClearPot();
		TotalPot = 0;
		MainPot = 0;
		CenteredPosition = centeredPosition;

        foreach (PokerTablePlayer player in Players)
            SetEmptyPlayer(player);

        // Clamped to between 1 and the seat count (10), so the occupied seat range always lies
        // inside Players.
        TableSize = Math.Clamp(tableSize, 1, Players.Count);

		var seatsOccupied = Enumerable.Range(0, TableSize).ToList();
		// Heads-up the small blind holds the button, so that seat gets the dealer flag.
		var lastSeatPosition = tableSize == 2
			? AbsolutePosition.SB
			: AbsolutePosition.BTN;

		List<AbsolutePosition> positions = PokerHelper.GetAbsolutePositions(tableSize, straddleType);
		positions.Sort();
		var orderedPositions = new List<AbsolutePosition>();
		// Rotates the sorted positions to start at centeredPosition; for example, with [A,B,C,D]
		// centered on C the order becomes C,D,A,B.
		int actionStartIndex = positions.IndexOf(centeredPosition);
		for (int i = 0; i < positions.Count; i++)
		{
			int index = actionStartIndex + i;
			if (index >= positions.Count) index -= positions.Count;
			orderedPositions.Add(positions[index]);
		}
		var positionQueue = new Queue<AbsolutePosition>(orderedPositions);

		for (int seatIndex = 0; seatIndex < 10; seatIndex++)
		{
			bool isOccupied = seatsOccupied.Contains(seatIndex);
			if (!isOccupied)
			{
				SetEmptyPlayer(Players[seatIndex]);
				continue;
			}

			var player = positionQueue.Dequeue();
			bool isDealer = player == lastSeatPosition;

			if (isDealer)
			{
				if (DealerButtonSeatPosition != seatIndex)
					DealerButtonSeatPosition = seatIndex;
			}

			// A position with no stack entry is shown folded with a zero stack, through
			// GetValueOrDefault.
			bool hasFolded = !playerStacks.ContainsKey(player);
			Players[seatIndex].LastAction = "";
			Players[seatIndex].HasFolded = hasFolded;
			Players[seatIndex].IsDealer = isDealer;
			Players[seatIndex].IsShowingCards = false;
			Players[seatIndex].IsHero = heroPosition is { } hero && player == hero;
			Players[seatIndex].KeepsCardsVisibleAfterFold = Players[seatIndex].IsHero;
			Players[seatIndex].CurrentStack = playerStacks.GetValueOrDefault(player);
			// When usernames is given, its indexer needs an entry for every position that has a
			// stack.
			Players[seatIndex].Username = hasFolded ? "FOLDED" : usernames != null ? usernames[player] : GetSeatLabel(player);
			Players[seatIndex].WasDealtIn = isOccupied;
			Players[seatIndex].IsActing = false;
			Players[seatIndex].ChipsOut = 0;
			Players[seatIndex].Cards.Clear();
			Players[seatIndex].AbsolutePosition = player;
		}

		if (_animator != null)
		{
			await _animator.AnimateTablePreparation(blinds.ToList());
		}
		else
		{
			// No animator connected (headless mode): mark cards as already received
			// so CardList does not attempt to fly cards that will never be set up.
			foreach (var p in Players.Where(p => p.WasDealtIn))
				p.HasReceivedCard1 = p.HasReceivedCard2 = true;
		}
	}

	/// <summary>
	/// Each player in the snapshot must already own a seat from SetupTable, because First throws
	/// when no seat carries that position.
	/// </summary>
	public async Task UpdateFromGameState(GameState gameState)
	{
		MainPot = ChipsToBb(gameState.MainPot, gameState.BbInChips);
		TotalPot = ChipsToBb(gameState.TotalPot, gameState.BbInChips);

		// The sound plays only when the board is unchanged; an update that deals a new street
		// plays no action sound.
		if (gameState.LastAction is not null && Board.SequenceEqual(gameState.Board))
		{
			if (SoundsEnabled) PlayActionSound(gameState.LastAction!.Type);
		}

		// Pot chips are gathered first, and the board animation is awaited before seat values
		// change.
		if (!Board.SequenceEqual(gameState.Board))
		{
			SetNewBoard(gameState.Board);
			if (_animator != null)
			{
				_animator.AnimatePotChips();
				await _animator.AnimateUpdateBoard();
			}
		}

		// Aggression count for the current street (number of bet nodes
		// since the last street boundary).
		int aggressionCount = GetStreetAggressionCount(gameState.NodeId);

		foreach (GamePlayer player in gameState.Players)
		{
			var pokerTablePlayer = Players.First(p => p.AbsolutePosition == player.AbsolutePosition);

			// A seat without cards has folded.
			if (player.Cards.Count == 0)
			{
				pokerTablePlayer.HasFolded = true;
				// The hero's cards stay in place after a fold, while other folded seats lose them.
				if (!pokerTablePlayer.IsHero) pokerTablePlayer.Cards.Clear();
			}
			else
			{
				pokerTablePlayer.HasFolded = false;
				pokerTablePlayer.SetCards(player.Cards);
			}

			pokerTablePlayer.ChipsOut = ChipsToBb(player.ChipsOut, gameState.BbInChips);
			pokerTablePlayer.CurrentStack = ChipsToBb(player.ChipsInStack, gameState.BbInChips);

			pokerTablePlayer.IsActing = player.AbsolutePosition == gameState.ActingPlayerPosition;

			// Only the seat that acted last gets new action text; other seats keep their earlier
			// text.
			if (player.AbsolutePosition == gameState.LastActingPlayer)
				pokerTablePlayer.LastAction = gameState.LastAction?.ToString(gameState.BbInChips) ?? "";
		}

		// This runs after the loop because RecolorSeats reads the ChipsOut values just written.
		await RecolorSeats(aggressionCount);
	}

	public async Task UpdateFromGameState(TeltetecGameState gameState)
	{
		MainPot = ChipsToBb(gameState.MainPot, gameState.BbInChips);
		TotalPot = ChipsToBb(gameState.TotalPot, gameState.BbInChips);

		if (gameState.LastAction is not null && Board.SequenceEqual(gameState.Board))
		{
			if (SoundsEnabled) PlayActionSound(gameState.LastAction.Type);
		}

		if (!Board.SequenceEqual(gameState.Board))
		{
			SetNewBoard(gameState.Board);
			if (_animator != null)
			{
				_animator.AnimatePotChips();
				await _animator.AnimateUpdateBoard();
			}
		}

		int aggressionCount = GetStreetAggressionCount(gameState.NodeId);

		foreach (TeltetecGamePlayer player in gameState.Players)
		{
			var pokerTablePlayer = Players.First(p => p.AbsolutePosition == player.AbsolutePosition);

			// Unlike the GameState overload, this one treats the centered seat as the hero instead
			// of reading IsHero, and it forces that seat's cards visible.
			bool isHero = player.AbsolutePosition == CenteredPosition;

			// A seat without cards has folded.
			if (player.Cards.Count == 0)
			{
				pokerTablePlayer.HasFolded = true;
				if (!isHero) pokerTablePlayer.Cards.Clear();
			}
			else
			{
				pokerTablePlayer.HasFolded = false;
				pokerTablePlayer.SetCards(player.Cards);
			}

			if (isHero)
			{
				pokerTablePlayer.IsShowingCards = true;
				pokerTablePlayer.KeepsCardsVisibleAfterFold = true;
			}

			pokerTablePlayer.ChipsOut = ChipsToBb(player.ChipsOut, gameState.BbInChips);
			pokerTablePlayer.CurrentStack = ChipsToBb(player.ChipsInStack, gameState.BbInChips);

			pokerTablePlayer.IsActing = player.AbsolutePosition == gameState.ActingPlayerPosition;

			if (player.AbsolutePosition == gameState.LastActingPlayer)
				pokerTablePlayer.LastAction = gameState.LastAction?.ToString(gameState.BbInChips) ?? "";
		}

		await RecolorSeats(aggressionCount);
	}

	/// <summary>
	/// A null AbsolutePosition keeps the seat out of both UpdateFromGameState lookups and out of
	/// chip recoloring.
	/// </summary>
	private static void SetEmptyPlayer(PokerTablePlayer player)
	{
		player.HasFolded = true;
		player.KeepsCardsVisibleAfterFold = false;
		player.IsDealer = false;
		player.IsShowingCards = false;
		player.IsHero = false;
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
		// Bet, all-in and call share the chips sound; any action type not listed plays nothing.
		var sound = actionType switch
		{
			ActionType.Bet => Sound.Chips,
			ActionType.AllIn => Sound.Chips,
			ActionType.Call => Sound.Chips,
			ActionType.Check => Sound.Check,
			ActionType.Fold => Sound.Fold,
			_ => (Sound?)null
		};

		if (sound.HasValue) _soundPlayer?.PlaySound(sound.Value);
	}

	private float ChipsToBb(float chips, float bb) =>
		IsConvertingToBb
			? chips / bb
			: chips;

	/// <summary>
	/// Counts bet tokens in the colon-separated node id, restarting at each token that matches
	/// CARD_REGEX; for example, tokens bet, bet, card, bet give 1.
	/// </summary>
	internal static int GetStreetAggressionCount(string nodeId)
	{
		if (string.IsNullOrEmpty(nodeId)) return 0;
		int count = 0;
		foreach (var token in nodeId.Split(':'))
		{
			if (PokerHelper.CARD_REGEX.IsMatch(token)) count = 0; // street boundary
			else if (token.StartsWith('b')) count++; // any bet node
		}
		return count;
	}

	private async Task RecolorSeats(int aggressionCount)
	{
		// Headless mode has no chips to recolor.
		if (_animator == null) return;
		// Postflop the posted price is 0, so every positive contribution is handled as a bet.
		bool isPreflop = Board.Count == 0;
		float postedPrice = isPreflop ? GetPostedPriceInBb() : 0f;

		var contributors = Players
			.Where(p => p.AbsolutePosition is not null && p.ChipsOut > 0f)
			.ToList();

		// Distinct contribution levels above the posted price, sorted high→low.
		var levels = contributors
			.Where(p => p.ChipsOut > postedPrice + ChipEpsilonBb)
			.Select(p => MathF.Round(p.ChipsOut, 4))
			.Distinct()
			.OrderByDescending(chips => chips)
			.ToList();

		foreach (var player in contributors)
		{
			AbsolutePosition pos = player.AbsolutePosition!.Value;

			if (isPreflop)
			{
				// A blind that has only posted keeps its posted blind chips.
				if (pos == AbsolutePosition.SB && player.ChipsOut <= 0.5f + ChipEpsilonBb)
				{
					await _animator.AnimateChips(new ChipAnimationRequest.PreviouslyPostedBlind(pos, 0));
					continue;
				}
				if (pos == AbsolutePosition.BB && player.ChipsOut <= 1f + ChipEpsilonBb)
				{
					await _animator.AnimateChips(new ChipAnimationRequest.PreviouslyPostedBlind(pos, 0));
					continue;
				}

				// Exactly the posted price → its own blind / straddle style.
				if (player.ChipsOut <= postedPrice + ChipEpsilonBb)
				{
					await _animator.AnimateChips(
						new ChipAnimationRequest.AtPostedPrice(pos, GetStraddleIndexForPreflopPost(player.ChipsOut)));
					continue;
				}
			}

			// A bet above the posted price (or a postflop bet contribution): colored
			// by the street's bet count less the seat's level index.
			int levelIndex = levels.IndexOf(MathF.Round(player.ChipsOut, 4));
			// A missing level (-1) counts as 0; for example, with aggressionCount 3 and levels [9,
			// 3], the 9 BB seat gets level 2 and the 3 BB seat gets level 1.
			int level = Math.Max(0, aggressionCount - 1 - Math.Max(0, levelIndex));
			await _animator.AnimateChips(new ChipAnimationRequest.Bet(pos, level));
		}
	}

	/// <summary>
	/// The amount a preflop seat must match before its chips count as a raise: 2 BB for single and
	/// button straddles, 4 for double, otherwise 1.
	/// </summary>
	private float GetPostedPriceInBb() => StraddleState switch
	{
		StraddleType.Single => 2f,
		StraddleType.Double => 4f,
		StraddleType.Button => 2f,
		_ => 1f,
	};

	/// <summary>
	/// Empty seats hold 0 ChipsOut, so they never raise the maximum.
	/// </summary>
	public float GetCallPriceInBb() => Players.Count == 0 ? 0f : Players.Max(p => p.ChipsOut);

	// Index of the posted-price chip style for the current straddle type.
	private int GetStraddleIndexForPreflopPost(float chipsOutBb) => StraddleState switch
	{
		StraddleType.Single => 1,
		StraddleType.Double => chipsOutBb <= 2f + ChipEpsilonBb ? 1 : 2,
		StraddleType.Button => 3,
		_ => 0,
	};

	/// <summary>
	/// Clearing and refilling raises one collection change per card rather than a single replace.
	/// </summary>
	private void SetNewBoard(IList<string> board)
	{
		Board.Clear();
		foreach (var card in board)
		{
			Board.Add(card);
		}
	}

	/// <summary>
	/// Clears every seat, the hero's included, unlike the fold handling in UpdateFromGameState.
	/// </summary>
	public void ClearAllCards()
	{
		foreach (var player in Players)
			player.Cards.Clear();
	}

	/// <summary>
	/// Once the animator is dropped, later updates skip every animation step and SetupTable marks
	/// cards as already received.
	/// </summary>
	public void Dispose()
	{
		// The guard means Cancel runs only when the token is not yet cancelled; the source is
		// disposed either way.
		if (!Cts.IsCancellationRequested)
		{
			Cts.Cancel();
		}
		Cts.Dispose();
		_animator = null;
	}
}

/*
 * Drives a four-step custom solve setup (players, board, sizes, review) over a
 * CustomSizeSolveViewModel. Attach subscribes to change and error events on the solve, its players
 * and their street sizings, and Detach removes them; both are guarded so repeated calls do
 * nothing. Most events lead to Refresh, which rebuilds the list of unmet requirements and asks
 * WizardSteps which step can actually be shown for the requested one. Refresh then updates step
 * statuses, status text, field errors and board slots. Navigation commands only record the
 * requested step, so Refresh decides the step that is shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.Ui.Features.SimBrowser.BoardSolve;
using Belrirel.Ui.Shared.Dialogs;

namespace Belrirel.Ui.Features.SimResolver.Wizard;

public sealed partial class CustomSolveWizardViewModel : ObservableObject
{
	private readonly IInteractionService _interactionService;
	private readonly string _boardWord;
	private readonly IReadOnlyList<WizardSizeRowViewModel> _rows;
	/// <summary>
	/// The step last asked for; it can differ from Step when requirements block it, and every
	/// Refresh checks it again against the current requirements.
	/// </summary>
	private WizardStep _requested;
	private bool _isAttached;
	/// <summary>
	/// Empty until the first Refresh; CanGoNext reads this cached list instead of recomputing it.
	/// </summary>
	private IReadOnlyList<WizardRequirement> _missing = [];

	public CustomSolveWizardViewModel(
		BoardSolveDialogViewModel dialog, CustomSizeSolveViewModel solve, IInteractionService interactionService)
	{
		Dialog = dialog;
		Solve = solve;
		_interactionService = interactionService;
		// Lower-case street name, passed to WizardSteps.MissingText when describing missing board
		// cards.
		_boardWord = solve.StartStreet.ToString().ToLowerInvariant();
		StepItems = WizardSteps.All.Select(step => new WizardStepItemViewModel(step, LabelOf(step))).ToList();

		// Card strings are two characters each, as the Chunk(2) calls below show, so lengths are
		// halved: a board length of 8 with 6 played gives 4 slots, the first 3 marked played.
		var length = SimResolverSetup.BoardLength(solve.StartStreet) / 2;
		var playedLength = solve.PlayedBoardLength / 2;
		BoardSlots = Enumerable.Range(0, length).Select(i => new WizardBoardSlotViewModel(i < playedLength)).ToList();
		// Street i pairs every player's Streets[i] with the first player's street i, so each
		// player needs at least as many streets as the first; with no players there are no
		// streets.
		Streets = solve.Players.Count == 0 ? [] : solve.Players[0].Streets.Select((sizing, i) => new
			WizardStreetViewModel(
				sizing.Street,
				solve.Players.Select((player, p) => new WizardPlayerSizesViewModel(
					player, player.Streets[i], p == 0, CopySizesCommand, EditSizeList)).ToList())).ToList();
		// Flattened so OnSizingPropertyChanged can refresh only the rows a sizing change affects.
		_rows = Streets.SelectMany(street => street.Players).SelectMany(player => player.Rows).ToList();
	}

	public BoardSolveDialogViewModel Dialog { get; }
	public CustomSizeSolveViewModel Solve { get; }
	public IReadOnlyList<WizardStepItemViewModel> StepItems { get; }
	public IReadOnlyList<WizardBoardSlotViewModel> BoardSlots { get; }
	public IReadOnlyList<WizardStreetViewModel> Streets { get; }

	/// <summary>The state of the solve the dialog submits from the review step.</summary>
	public WizardSubmitState Submit { get; } = new();

	[ObservableProperty]
	[NotifyPropertyChangedFor(nameof(IsPlayersStep))]
	[NotifyPropertyChangedFor(nameof(IsBoardStep))]
	[NotifyPropertyChangedFor(nameof(IsSizingStep))]
	[NotifyPropertyChangedFor(nameof(IsReviewStep))]
	[NotifyPropertyChangedFor(nameof(CanGoBack))]
	[NotifyPropertyChangedFor(nameof(NextText))]
	[NotifyCanExecuteChangedFor(nameof(GoBackCommand))]
	private WizardStep _step;

	[ObservableProperty] private bool _isMovingForward = true;

	[ObservableProperty]
	[NotifyPropertyChangedFor(nameof(HasStatus))]
	public partial string StatusText { get; set; } = "";

	[ObservableProperty] public partial string? PotError { get; set; }
	[ObservableProperty] public partial string? StackError { get; set; }
	[ObservableProperty] public partial int StreetIndex { get; set; }

	[ObservableProperty]
	[NotifyPropertyChangedFor(nameof(HasPickedCards))]
	[NotifyPropertyChangedFor(nameof(IsBoardFull))]
	[NotifyPropertyChangedFor(nameof(BoardHint))]
	public partial int PickedCardCount { get; set; }

	public bool IsPlayersStep => Step == WizardStep.Players;
	public bool IsBoardStep => Step == WizardStep.Board;
	public bool IsSizingStep => Step == WizardStep.Sizing;
	public bool IsReviewStep => Step == WizardStep.Review;
	/// <summary>
	/// Empty on the last step, where there is no next step to name.
	/// </summary>
	public string NextText => WizardSteps.Adjacent(Step, 1) is { } next ? $"Next: {LabelOf(next)}" : "";
	public bool CanGoBack => WizardSteps.Adjacent(Step, -1) is not null;
	public bool HasStatus => StatusText.Length > 0;
	public bool HasPickedCards => PickedCardCount > 0;
	public bool IsBoardFull => BoardSlots.All(slot => slot.HasCard);

	public string? SourceName =>
		Solve.IsSpotEditable || Solve.SourceName.Length == 0 ? null : Solve.SourceName;

	public string BoardLabel => Solve.BoardLabel;

	public string BoardHint
	{
		get
		{
			var empty = BoardSlots.Count(slot => !slot.HasCard);
			return empty == 0 ? "" : $"Pick {empty} more {(empty == 1 ? "card" : "cards")}";
		}
	}

	private string LabelOf(WizardStep step) => step switch
	{
		WizardStep.Players => "Players",
		WizardStep.Board => Solve.StartStreet.ToString(),
		WizardStep.Sizing => "Sizes",
		_ => "Review"
	};

	/// <summary>
	/// GoNextCommand's state goes stale unless NotifyCanExecuteChanged runs, which Refresh does
	/// after each recompute.
	/// </summary>
	private bool CanGoNext() => WizardSteps.MissingFor(Step, _missing).Count == 0;

	[RelayCommand(CanExecute = nameof(CanGoBack))]
	private void GoBack()
	{
		// Goes through GoTo so Refresh can still refuse or adjust the target.
		GoTo(Step - 1);
	}

	[RelayCommand(CanExecute = nameof(CanGoNext))]
	private void GoNext()
	{
		GoTo(Step + 1);
	}

	[RelayCommand]
	private void GoTo(WizardStep target)
	{
		_requested = target;
		Refresh();
	}

	[RelayCommand]
	private void PickCards(string cards)
	{
		Solve.SetNewCards(cards);
	}

	[RelayCommand]
	private void AddCard(string? card)
	{
		// Ignored once every slot holds a card; the card is appended to the street cards, not
		// inserted at a slot.
		if (!IsBoardFull)
		{
			Solve.SetNewCards(Solve.StreetCards + card);
		}
	}

	[RelayCommand]
	private void ChooseRandom()
	{
		// Played board cards are removed from a fresh deck, and only the non-played slots are
		// filled, replacing any street cards picked so far.
		var deck = Poker.PokerHelper.GetNewDeck()
			.Except(Solve.PlayedBoard.Chunk(2).Select(card => new string(card))).ToArray();
		Random.Shared.Shuffle(deck);
		var count = BoardSlots.Count(slot => !slot.IsPlayed);
		Solve.SetNewCards(string.Concat(deck.Take(count)));
	}

	[RelayCommand]
	private void RemoveCard(string? card)
	{
		// Drops every picked card equal to the given one; if none matches, the same cards are set
		// again.
		var rest = Solve.StreetCards.Chunk(2).Select(c => new string(c)).Where(picked => picked != card);
		Solve.SetNewCards(string.Concat(rest));
	}

	/// <summary>
	/// The count check comes first so DoPlayersShareSizes never reads Players[0] from an empty
	/// list.
	/// </summary>
	private bool CanCopySizes() => Solve.Players.Count > 0 && !DoPlayersShareSizes();

	[RelayCommand(CanExecute = nameof(CanCopySizes))]
	private void CopySizes()
	{
		Solve.CopyToAllPlayersCommand.Execute(null);
	}

	/// <summary>
	/// Compares each player's street sizings with the first player's at the same index, using
	/// SizeListText.ForField text for bet, raise and donk lists; donk lists count only when both
	/// sizings have a donk.
	/// </summary>
	private bool DoPlayersShareSizes()
	{
		var first = Solve.Players[0];
		return Solve.Players.Skip(1).All(player => player.Streets.Select((sizing, i) => (sizing, first: first.Streets[i]))
				   .All(pair => Belrirel.AvaloniaControls.SizeListText.ForField(pair.sizing.Bet)
					            == Belrirel.AvaloniaControls.SizeListText.ForField(pair.first.Bet)
				                && Belrirel.AvaloniaControls.SizeListText.ForField(pair.sizing.Raise)
					            == Belrirel.AvaloniaControls.SizeListText.ForField(pair.first.Raise)
				                && pair.sizing.AllIn == pair.first.AllIn
				                && (!pair.sizing.HasDonk || !pair.first.HasDonk
				                                         || Belrirel.AvaloniaControls.SizeListText.ForField(pair.sizing.Donk)
				                                         == Belrirel.AvaloniaControls.SizeListText.ForField(
					                                         pair.first.Donk))));
	}

	private void EditSizeList(WizardSizeRowViewModel row)
	{
		var sizing = row.Sizing;
		// The title joins position, lower-case street and plural lower-case kind; the dialog
		// writes the edited text back through SetList.
		var dialog = new SizeListDialogViewModel(
			$"{sizing.Position} {sizing.Street.ToString().ToLowerInvariant()} {row.Kind.ToString().ToLowerInvariant()}s",
			row.Kind, sizing.GetList(row.Kind), text => sizing.SetList(row.Kind, text));
		// Not awaited and the result is ignored; changes arrive through the callback and the
		// sizing's change events.
		_ = _interactionService.RequestAsync<bool>(dialog, DialogPlacements.SheetOnSmall);
	}

	public void Attach()
	{
		// Guard against subscribing twice, which would run every handler twice per event.
		if (_isAttached)
		{
			return;
		}

		_isAttached = true;
		Solve.PropertyChanged += OnSolvePropertyChanged;
		Solve.ErrorsChanged += OnSolveErrorsChanged;
		foreach (var player in Solve.Players)
		{
			player.PropertyChanged += OnPlayerPropertyChanged;
			foreach (var sizing in player.Streets)
			{
				sizing.PropertyChanged += OnSizingPropertyChanged;
				// Sizing error changes share the solve handler, so they also trigger a full
				// Refresh.
				sizing.ErrorsChanged += OnSolveErrorsChanged;
			}
		}

		// Rows are refreshed before Refresh so they reflect the current sizings.
		foreach (var row in _rows)
		{
			row.Refresh();
		}

		CopySizesCommand.NotifyCanExecuteChanged();
		Refresh();
	}

	/// <summary>
	/// Must be called to release the subscriptions made by Attach; rows need no unsubscribing.
	/// </summary>
	public void Detach()
	{
		if (!_isAttached)
		{
			return;
		}

		_isAttached = false;
		Solve.PropertyChanged -= OnSolvePropertyChanged;
		Solve.ErrorsChanged -= OnSolveErrorsChanged;
		foreach (var player in Solve.Players)
		{
			player.PropertyChanged -= OnPlayerPropertyChanged;
			foreach (var sizing in player.Streets)
			{
				sizing.PropertyChanged -= OnSizingPropertyChanged;
				sizing.ErrorsChanged -= OnSolveErrorsChanged;
			}
		}
	}

	private void OnSolvePropertyChanged(object? sender, PropertyChangedEventArgs e)
	{
		Refresh();
	}

	private void OnSolveErrorsChanged(object? sender, DataErrorsChangedEventArgs e)
	{
		Refresh();
	}

	private void OnPlayerPropertyChanged(object? sender, PropertyChangedEventArgs e)
	{
		Refresh();
	}

	/// <summary>
	/// Only rows whose sizing raised the event and whose Kind name matches the changed property are
	/// refreshed; a property change alone does not call Refresh, only sizing error changes do.
	/// </summary>
	private void OnSizingPropertyChanged(object? sender, PropertyChangedEventArgs e)
	{
		foreach (var row in _rows.Where(row =>
			         ReferenceEquals(row.Sizing, sender) && row.Kind.ToString() == e.PropertyName))
		{
			row.Refresh();
		}

		CopySizesCommand.NotifyCanExecuteChanged();
	}

	/// <summary>
	/// Collects every unmet condition; WizardSteps decides which of them block which step.
	/// </summary>
	private IReadOnlyList<WizardRequirement> FindMissing()
	{
		var missing = new List<WizardRequirement>();
		if (!Solve.IsBoardComplete)
		{
			missing.Add(WizardRequirement.Board);
		}

		if (Solve.HasDuplicatePositions)
		{
			missing.Add(WizardRequirement.Positions);
		}

		if (Solve.GetErrors(nameof(CustomSizeSolveViewModel.Pot)).Any())
		{
			missing.Add(WizardRequirement.Pot);
		}

		if (Solve.GetErrors(nameof(CustomSizeSolveViewModel.EffectiveStack)).Any())
		{
			missing.Add(WizardRequirement.Stack);
		}

		// Ranges count only when they are editable, and only the first two players are checked.
		if (Solve.IsPotAndRangeEditable)
		{
			var first = Solve.Players.ElementAtOrDefault(0);
			if (first is not null && first.RangeWeights is null)
			{
				missing.Add(WizardRequirement.FirstRange);
			}

			var second = Solve.Players.ElementAtOrDefault(1);
			if (second is not null && second.RangeWeights is null)
			{
				missing.Add(WizardRequirement.SecondRange);
			}
		}

		if (SizesError is not null)
		{
			missing.Add(WizardRequirement.Sizes);
		}

		return missing;
	}

	/// <summary>
	/// First error message across all players' street sizings, or null when none has an error.
	/// </summary>
	private string? SizesError => Solve.Players.SelectMany(player => player.Streets)
		.SelectMany(sizing => sizing.GetErrors(null)).FirstOrDefault()?.ErrorMessage;

	private void Refresh()
	{
		_missing = FindMissing();
		var reachable = WizardSteps.Reachable(_requested, _missing);
		if (reachable != Step)
		{
			// Direction changes only when the shown step actually moves, so a Refresh that stays
			// put keeps the last direction.
			IsMovingForward = reachable > Step;
		}

		Step = reachable;
		foreach (var item in StepItems)
		{
			item.Status = WizardSteps.StatusOf(item.Step, Step, _missing);
		}

		var blockers = WizardSteps.MissingFor(Step, _missing);
		// Priority: a sizes error shows its own message, any other blocker builds a "To go on, …"
		// sentence, and only on the review step with no blockers does the solve's first error
		// show.
		StatusText = blockers.Contains(WizardRequirement.Sizes) ? SizesError ?? ""
			: blockers.Count > 0 ? "To go on, " + WizardSteps.MissingText(blockers, SeatOf(0), SeatOf(1), _boardWord)
			                       + "."
			: Step == WizardStep.Review ? Solve.FirstError ?? "" : "";
		// A blank field yields null, so an empty pot or stack shows no field error.
		PotError = FieldError(Solve.Pot, nameof(CustomSizeSolveViewModel.Pot));
		StackError = FieldError(Solve.EffectiveStack, nameof(CustomSizeSolveViewModel.EffectiveStack));

		var picked = Solve.BoardCards;
		for (var i = 0; i < BoardSlots.Count; i++)
		{
			// Slots fill in order from the board cards, and the first empty slot is marked as
			// next.
			BoardSlots[i].Card = i < picked.Count ? picked[i] : null;
			BoardSlots[i].IsNext = i == picked.Count;
		}

		// Played cards are not counted: with 4 slots, 3 played and 4 board cards, the count is 1.
		PickedCardCount = picked.Count - BoardSlots.Count(slot => slot.IsPlayed);
		// Raised by hand because slot contents can change while PickedCardCount stays the same.
		OnPropertyChanged(nameof(BoardHint));
		GoNextCommand.NotifyCanExecuteChanged();
	}

	/// <summary>
	/// Returns an empty string when there is no player at that index.
	/// </summary>
	private string SeatOf(int player) => Solve.Players.ElementAtOrDefault(player)?.Position ?? "";

	private string? FieldError(string text, string property)
	{
		return string.IsNullOrWhiteSpace(text)
			? null
			: Solve.GetErrors(property).FirstOrDefault()?.ErrorMessage;
	}
}

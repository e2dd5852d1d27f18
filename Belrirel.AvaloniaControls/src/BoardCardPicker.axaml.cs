/*
 * A user control for picking the next poker board cards to follow an already played board. The
 * played board and the picked cards are joined into Board, split into two-character cards, and
 * padded with '?' into a preview whose length depends on the street. A change to PlayedBoard first
 * recomputes the prompt and street mode, then rebuilds the board. A change to InitialPickedCards
 * only rebuilds it. The generated PickCardsCommand rebuilds the board with the chosen cards, then
 * passes them on to CardsPickedCommand.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using CommunityToolkit.Mvvm.Input;
using Poker;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Belrirel.AvaloniaControls;

public partial class BoardCardPicker : UserControl
{

	/// <summary>
	/// Cards are two characters each, and the length of this string decides which street
	/// UpdatePrompt asks for.
	/// </summary>
	public static readonly StyledProperty<string> PlayedBoardProperty = AvaloniaProperty.Register<BoardCardPicker, string>(
		"PlayedBoard", "", false);
	public string PlayedBoard
	{
		get => GetValue(PlayedBoardProperty);
		set => SetValue(PlayedBoardProperty, value);
	}


	public static readonly StyledProperty<string?> InitialPickedCardsProperty = AvaloniaProperty.Register<BoardCardPicker, string?>(
	   "InitialPickedCards", null, false);
	public string? InitialPickedCards
	{
		get => GetValue(InitialPickedCardsProperty);
		set => SetValue(InitialPickedCardsProperty, value);
	}

	public static readonly StyledProperty<bool> ShowsBoardPreviewProperty = AvaloniaProperty.Register<BoardCardPicker, bool>(
	   "ShowsBoardPreview", false);
	public bool ShowsBoardPreview
	{
		get => GetValue(ShowsBoardPreviewProperty);
		set => SetValue(ShowsBoardPreviewProperty, value);
	}

	public static readonly StyledProperty<bool> IsCompactProperty = AvaloniaProperty.Register<BoardCardPicker, bool>(
	   "IsCompact", false);
	public bool IsCompact
	{
		get => GetValue(IsCompactProperty);
		set => SetValue(IsCompactProperty, value);
	}

	public static readonly DirectProperty<BoardCardPicker, ICommand> CardsPickedCommandProperty = AvaloniaProperty.RegisterDirect<BoardCardPicker, ICommand>(
"CardsPickedCommand",
 o => o.CardsPickedCommand,
 (o, v) => o.CardsPickedCommand = v);
	ICommand _cardsPickedCommand;
	public ICommand CardsPickedCommand
	{
		get => _cardsPickedCommand;
		set => SetAndRaise(CardsPickedCommandProperty, ref _cardsPickedCommand, value);
	}

	[RelayCommand]
	private void PickCards(string cards)
	{
		ShowBoard(cards);
		// This runs after ShowBoard, so bound properties already show the picked board when the
		// outer command runs. With no command bound, nothing is forwarded.
		CardsPickedCommand?.Execute(cards);
	}


	public static readonly DirectProperty<BoardCardPicker, string> PromptProperty = AvaloniaProperty.RegisterDirect<BoardCardPicker, string>(
	   "Prompt", o => o.Prompt);
	string _prompt = "";
	public string Prompt { get => _prompt; private set => SetAndRaise(PromptProperty, ref _prompt, value); }


	public static readonly DirectProperty<BoardCardPicker, string> BoardProperty = AvaloniaProperty.RegisterDirect<BoardCardPicker, string>(
	   "Board", o => o.Board);
	string _board = "";
	public string Board { get => _board; private set => SetAndRaise(BoardProperty, ref _board, value); }

	public static readonly DirectProperty<BoardCardPicker, string> PreviewBoardProperty = AvaloniaProperty.RegisterDirect<BoardCardPicker, string>(
	   "PreviewBoard", o => o.PreviewBoard);
	string _previewBoard = "";
	public string PreviewBoard { get => _previewBoard; private set => SetAndRaise(PreviewBoardProperty, ref _previewBoard, value); }

	public static readonly DirectProperty<BoardCardPicker, IReadOnlyList<string>> BoardCardsProperty = AvaloniaProperty.RegisterDirect<BoardCardPicker, IReadOnlyList<string>>(
	   "BoardCards", o => o.BoardCards);
	IReadOnlyList<string> _boardCards = Array.Empty<string>();
	public IReadOnlyList<string> BoardCards { get => _boardCards; private set => SetAndRaise(BoardCardsProperty, ref _boardCards, value); }

	public static readonly DirectProperty<BoardCardPicker, BoardDisplayMode> BoardModeProperty = AvaloniaProperty.RegisterDirect<BoardCardPicker, BoardDisplayMode>(
	   "BoardMode", o => o.BoardMode, unsetValue: BoardDisplayMode.Flop);
	BoardDisplayMode _boardMode;
	public BoardDisplayMode BoardMode { get => _boardMode; private set => SetAndRaise(BoardModeProperty, ref _boardMode, value); }
	public BoardCardPicker()
	{
		InitializeComponent();
		// UpdatePrompt sets BoardMode before ShowBoard pads with it. With an empty PlayedBoard the
		// preview starts as "??????".
		UpdatePrompt();
		ShowBoard("");
	}
	protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
	{
		base.OnPropertyChanged(change);
		// The prompt and mode change before the shared ShowBoard call below, so the padding uses
		// the new street. Property changes other than these two return early.
		if (change.Property == PlayedBoardProperty)
		{
			UpdatePrompt();
		}
		else if (change.Property != InitialPickedCardsProperty)
		{
			return;
		}

		ShowBoard(InitialPickedCards ?? "");
	}
	private void ShowBoard(string picked)
	{
		// For example, PlayedBoard "AhKd7c" and picked "2s" give "AhKd7c2s", which Chunk(2) splits
		// into Ah, Kd, 7c, 2s. An odd length leaves a one-character last entry.
		var b = Board = PlayedBoard + picked;
		BoardCards = b.Chunk(2).Select(card => new string(card)).ToList();
		// Turn mode pads to 8, so "AhKd7c" becomes "AhKd7c??". PadRight never shortens a longer
		// board.
		PreviewBoard = Board.PadRight(BoardMode switch
		{
			BoardDisplayMode.Turn => 8,
			BoardDisplayMode.River => 10,
			_ => 6
		}, '?');
	}
	void UpdatePrompt()
	{

		// A length of 6 (three cards) asks for the turn and 8 asks for the river. Null, empty or
		// any other length falls back to the flop.
		var street = PlayedBoard?.Length switch
		{
			6 => "TURN",
			8 => "RIVER",
			_ => "FLOP",
		};
		Prompt = "PICK THE " + street;
		// BoardMode follows the chosen street and sets the target preview length in ShowBoard.
		BoardMode = street switch
		{
			"TURN" => BoardDisplayMode.Turn,
			"RIVER" => BoardDisplayMode.River,
			_ => BoardDisplayMode.Flop
		};
	}
}

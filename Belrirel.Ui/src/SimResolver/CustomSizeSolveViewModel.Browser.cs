using System.ComponentModel.DataAnnotations;
using System.Globalization;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.Ui.Features.SimResolver.Services;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Features.Shared.Services;
using Poker.Enums;

namespace Belrirel.Ui.Features.SimResolver;

/// <summary>The custom-solve settings tray: the setup being edited, and the cards it will be dealt.</summary>
public sealed partial class CustomSizeSolveViewModel
{
    public CustomSizeSolveViewModel(
        IInteractionService interactionService,
        SimResolverSetup setup,
        IReadOnlyList<AbsolutePosition>? positions,
        IClipboardService clipboardService,
        CustomSolveSizingStore sizingStore,
        bool showFlopSolveToggle = false,
        SimResolverAdvancedSettings? seedAdvancedIndex = null,
        SimResolverSetup? flopSolveSettings = null,
        bool seedFromStore = false,
        Action? onSizingsChanged = null)
    {
        Setup = setup;
        NewCards = setup.Board[setup.PlayedBoard.Length..];
        _pot = Format(setup.Pot);
        _effectiveStack = Format(setup.EffectiveStack);
        // Only a new spot takes the table's seat order; a played line keeps its seats.
        var seats = positions?.Select(position => position.ToString()).ToList();
        Players = setup.Players.Select(player => new SimResolverPlayerViewModel(
            interactionService, player, setup.StartStreet, seats, IsPotAndRangeEditable, clipboardService,
            restoresProfile: seedFromStore, profileStore: sizingStore)).ToList();
        Advanced = new SimResolverAdvancedViewModel(setup.Advanced);
        _flopSolveSettings = flopSolveSettings;
        _defaultAdvanced = seedAdvancedIndex ?? CustomSolveSizingStore.Defaults().Advanced;
        ValidateAllProperties();
    }

    /// <summary>The flop solve this line was browsed from, whose sizes and settings can be taken again.</summary>
    private readonly SimResolverSetup? _flopSolveSettings;

    /// <summary>The default tree settings, with the sim's rake where it has one.</summary>
    private readonly SimResolverAdvancedSettings _defaultAdvanced;

    public bool HasFlopSettings => _flopSolveSettings is not null;

    /// <summary>Takes the flop solve's sizes for the streets from this start street, and its settings.</summary>
    [RelayCommand]
    private void UseFlopSettings()
    {
        if (_flopSolveSettings is not { } flop)
            return;
        // Matched by side, as the setup took them; the flop solve's earlier streets are skipped.
        ApplySettings(player => flop.Players.First(p => p.IsOutOfPosition == player.IsOutOfPosition).Streets
            .Skip(StartStreet - flop.StartStreet).ToList(), flop.Advanced);
    }

    /// <summary>Takes the built-in default sizes and the default settings.</summary>
    [RelayCommand]
    private void UseDefaultSettings()
    {
        var defaults = CustomSolveSizingStore.Defaults();
        ApplySettings(player => defaults.Streets(player.IsOutOfPosition, StartStreet), _defaultAdvanced);
    }

    private void ApplySettings(
        Func<SimResolverPlayerViewModel, IReadOnlyList<SimResolverStreetSizes>> sizes, SimResolverAdvancedSettings advanced)
    {
        foreach (var player in Players)
        {
            var streets = sizes(player);
            for (var i = 0; i < player.Streets.Count; i++)
                player.Streets[i].SetSizes(streets[i]);
        }
        Advanced.SetSettings(advanced);
    }

    /// <summary>The setup as edited: the picked board, pot and stack, each player's range and sizes, and the settings.</summary>
    public SimResolverSetup ToSetup() => Setup with
    {
        Board = PlayedBoard + NewCards,
        Pot = SolverInputParser.ParseNumber(Pot),
        EffectiveStack = SolverInputParser.ParseNumber(EffectiveStack),
        Players = Players.Select(player => player.ToSetup()).ToList(),
        Advanced = Advanced.ToSettings(),
    };

    /// <summary>Both seats' sizes and the settings, as remembered for the next solve; a played line's rake is the sim's.</summary>
    public SimResolverSizing ToSizing() =>
        new(StartStreet, SeatSizes(isOutOfPosition: true), SeatSizes(isOutOfPosition: false), Advanced.ToSettings(),
            IsRakeFromSim: !Setup.IsNewSpot);

    public SimResolverSetup Setup { get; }

    /// <summary>The cards dealt after the played board.</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(StreetCards), nameof(BoardCards), nameof(IsBoardComplete))]
    private string _newCards;

    public void SetNewCards(string cards) => NewCards = cards;

    /// <summary>The cards picked for the start street: those after the played board.</summary>
    public string StreetCards => NewCards;

    public Street StartStreet => Setup.StartStreet;
    public string SourceName => Setup.SourceName;
    public string PlayedBoard => Setup.PlayedBoard;
    public int PlayedBoardLength => PlayedBoard.Length;

    /// <summary>The whole board, played cards first, one two-character card each.</summary>
    public IReadOnlyList<string> BoardCards =>
        (PlayedBoard + NewCards).Chunk(2).Select(card => new string(card)).ToList();

    public bool IsBoardComplete => (PlayedBoard + NewCards).Length == SimResolverSetup.BoardLength(StartStreet);

    /// <summary>The start street's name, as the board's label.</summary>
    public string BoardLabel => StartStreet.ToString().ToUpperInvariant();

    /// <summary>The sizing grid's title.</summary>
    public string HeaderText => "SIZING";

    /// <summary>Pot and stack are the user's to set only on a new spot; a played line fixes them.</summary>
    public bool IsSpotEditable => Setup.IsNewSpot;

    /// <summary>A new spot has no played ranges, so its ranges are painted here.</summary>
    public bool IsPotAndRangeEditable => Setup.IsNewSpot;

    [ObservableProperty, NotifyDataErrorInfo,
     CustomValidation(typeof(CustomSizeSolveViewModel), nameof(ValidateAmount))]
    private string _pot;

    [ObservableProperty, NotifyDataErrorInfo,
     CustomValidation(typeof(CustomSizeSolveViewModel), nameof(ValidateAmount))]
    private string _effectiveStack;

    public IReadOnlyList<SimResolverPlayerViewModel> Players { get; }

    public SimResolverAdvancedViewModel Advanced { get; }

    /// <summary>Two players on one position can't be solved.</summary>
    public bool HasDuplicatePositions =>
        Players.Select(player => player.Position).Distinct().Count() < Players.Count;

    /// <summary>Gives every other player the first player's sizes.</summary>
    [RelayCommand]
    private void CopyToAllPlayers()
    {
        var first = Players[0];
        foreach (var player in Players.Skip(1))
            for (var i = 0; i < player.Streets.Count; i++)
                player.Streets[i].SetSizes(first.Streets[i].ToSizes());
    }

    public static ValidationResult? ValidateAmount(string text, ValidationContext context)
        => SolverInputParser.TryParseNumber(text, out var value) && value > 0
            ? ValidationResult.Success
            : new ValidationResult($"{(context.MemberName == nameof(Pot) ? "Pot" : "Effective stack")} must be above 0bb");

    private static string Format(double value) => value.ToString(CultureInfo.InvariantCulture);
}

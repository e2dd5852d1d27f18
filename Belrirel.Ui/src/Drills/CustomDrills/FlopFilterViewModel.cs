/*
 * Edits a filter over flops held as a string-keyed dictionary. The filter has one rank filter per
 * board card, two maximum rank distances and six include flags for pairing and suit texture. A
 * card's rank control raises FilterChanged, which sets the matching filter property, and that
 * property's change handler calls SetFilter on the card's ranks. SetFilters supplies the flop set
 * and the applied options, and ApplyToControls copies those options into the controls.
 * SaveConfigCommand is enabled only when the edits are valid, match at least one flop and differ
 * from the applied options. Saving stores new options, recounts the matches and invokes
 * FlopFilterUpdated.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls;
using Belrirel.Core.Drills;
using Poker;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Belrirel.Ui;

namespace Belrirel.Ui.Features.Drills.CustomDrills;

public partial class FlopFilterViewModel : ViewModelBase
{
    /// <summary>
    /// Filled in the constructor with exactly one card each for Top, Mid and Low; slot lookups take
    /// the first match.
    /// </summary>
    public ObservableCollection<FlopBoardCard> BoardCards { get; }

    /// <summary>Whether the rank picker is showing. Driven by the selected board card.</summary>
    public bool IsPickingRank => SelectedCard != null;

    /// <summary>Title shown above the rank picker, naming the card being edited.</summary>
    public string? RankPickerTitle => (SelectedCard?.Label ?? "Board") + " card rank";

    /// <summary>
    /// Called once from the constructor, after BoardCards is filled. The lambda captures each
    /// card's slot, so each card's rank edits reach only its own filter property.
    /// </summary>
    private void InitializeBoardCards()
    {
        foreach (var boardCard in BoardCards)
        {
            var slot = boardCard.Slot;
            boardCard.Ranks.FilterChanged += filter => ApplyRankFilter(slot, filter);
        }
    }

    /// <summary>
    /// ReferenceEquals compares identity, so tapping a different card switches the selection
    /// directly.
    /// </summary>
    [RelayCommand]
    private void SelectCard(FlopBoardCard card)
    {
        // Tapping the open card closes it.
        SelectedCard = ReferenceEquals(card, SelectedCard) ? null : card;
    }

    /// <summary>
    /// Clears IsSelected on every card except the new selection; a null value clears all of them.
    /// </summary>
    partial void OnSelectedCardChanged(FlopBoardCard? value)
    {
        foreach (var boardCard in BoardCards)
        {
            boardCard.IsSelected = ReferenceEquals(boardCard, value);
        }
    }

    /// <summary>
    /// Setting a property here runs its validation, re-queries SaveConfigCommand and calls its
    /// OnXChanged handler. Slots outside the three known values are ignored.
    /// </summary>
    private void ApplyRankFilter(FlopCardSlot slot, string filter)
    {
        switch (slot)
        {
            case FlopCardSlot.Top:
                TopCardFilter = filter;
                return;
            case FlopCardSlot.Mid:
                MidCardFilter = filter;
                return;
            case FlopCardSlot.Low:
                LowCardFilter = filter;
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// The generated setter calls this only when the value actually changes.
    /// </summary>
    partial void OnTopCardFilterChanged(string value) => PushFilterToCard(FlopCardSlot.Top, value);

    partial void OnMidCardFilterChanged(string value) => PushFilterToCard(FlopCardSlot.Mid, value);

    partial void OnLowCardFilterChanged(string value) => PushFilterToCard(FlopCardSlot.Low, value);

    /// <summary>Pushes an externally assigned card filter down into the matching board card.</summary>
    private void PushFilterToCard(FlopCardSlot slot, string filter)
    {
        // Yields null when no card has the slot, and the null-conditional call then does nothing.
        var boardCard = BoardCards.FirstOrDefault(boardCard => boardCard.Slot == slot);
        boardCard?.Ranks.SetFilter(filter);
    }

    [RelayCommand]
    private void DecreaseTopMidDistance() => MaxTopMidDistance = Step(MaxTopMidDistance, -1);

    [RelayCommand]
    private void IncreaseTopMidDistance() => MaxTopMidDistance = Step(MaxTopMidDistance, 1);

    [RelayCommand]
    private void DecreaseMidLowDistance() => MaxMidLowDistance = Step(MaxMidLowDistance, -1);

    [RelayCommand]
    private void IncreaseMidLowDistance() => MaxMidLowDistance = Step(MaxMidLowDistance, 1);

    /// <summary>
    /// Moves one entry through AvailableDistances and clamps at both ends. A current value that is
    /// not found is treated as index 0, the Any entry. Example: from 3 (index 3), +1 gives index 4,
    /// which is 4. From 11 (index 11), +1 clamps and stays 11. From Any, -1 stays Any.
    /// </summary>
    private SelectionOption<int> Step(SelectionOption<int> current, int direction)
    {
        var index = Array.IndexOf(AvailableDistances, current);
        if (index < 0)
        {
            index = 0;
        }

        var next = Math.Clamp(index + direction, 0, AvailableDistances.Length - 1);
        return AvailableDistances[next];
    }

    /// <summary>
    /// Receives the new options after SaveConfig has stored them and updated FlopCount.
    /// </summary>
    public Action<FlopFilterOptions>? FlopFilterUpdated { get; set; }

    /// <summary>
    /// Not generated from a field, so SetFilters raises its change notification by hand.
    /// </summary>
    public int TotalFlopCount => _flops.Count;

    /// <summary>
    /// Each filter property is validated by ValidateCardFilter, and each change re-queries
    /// SaveConfigCommand.
    /// </summary>
    [NotifyCanExecuteChangedFor(nameof(SaveConfigCommand))]
    [CustomValidation(typeof(FlopFilterViewModel), nameof(ValidateCardFilter))]
    [NotifyDataErrorInfo]
    [ObservableProperty] private string _topCardFilter = "";

    [NotifyCanExecuteChangedFor(nameof(SaveConfigCommand))]
    [CustomValidation(typeof(FlopFilterViewModel), nameof(ValidateCardFilter))]
    [NotifyDataErrorInfo]
    [ObservableProperty] private string _midCardFilter = "";

    [NotifyCanExecuteChangedFor(nameof(SaveConfigCommand))]
    [CustomValidation(typeof(FlopFilterViewModel), nameof(ValidateCardFilter))]
    [NotifyDataErrorInfo]
    [ObservableProperty] private string _lowCardFilter = "";

    /// <summary>
    /// Index 0 holds the Any option, followed by 1 through 11.
    /// </summary>
    public SelectionOption<int>[] AvailableDistances { get; }

    private SelectionOption<int> _maxTopMidDistance;

    private SelectionOption<int> _maxMidLowDistance;

    public SelectionOption<int> MaxTopMidDistance
    {
        get => _maxTopMidDistance;
        // Null is allowed here and replaced with the Any entry, so the backing field never holds
        // null. The manual notify keeps SaveConfigCommand in step, as the attribute does for the
        // generated properties.
        [param: AllowNull]
        set
        {
            value ??= AvailableDistances.First(x => x.IsAny);
            SetProperty(ref _maxTopMidDistance, value);
            SaveConfigCommand.NotifyCanExecuteChanged();
        }
    }

    public SelectionOption<int> MaxMidLowDistance
    {
        get => _maxMidLowDistance;
        [param: AllowNull]
        set
        {
            value ??= AvailableDistances.First(x => x.IsAny);
            SetProperty(ref _maxMidLowDistance, value);
            SaveConfigCommand.NotifyCanExecuteChanged();
        }
    }

    [NotifyCanExecuteChangedFor(nameof(SaveConfigCommand))]
    [ObservableProperty] private bool _includeUnpaired;

    [NotifyCanExecuteChangedFor(nameof(SaveConfigCommand))]
    [ObservableProperty] private bool _includePaired;

    [NotifyCanExecuteChangedFor(nameof(SaveConfigCommand))]
    [ObservableProperty] private bool _includeTrips;

    [NotifyCanExecuteChangedFor(nameof(SaveConfigCommand))]
    [ObservableProperty] private bool _includeRainbow;

    [NotifyCanExecuteChangedFor(nameof(SaveConfigCommand))]
    [ObservableProperty] private bool _includeTwoTone;

    [NotifyCanExecuteChangedFor(nameof(SaveConfigCommand))]
    [ObservableProperty] private bool _includeMonotone;

    /// <summary>
    /// The last applied options; IsConfigUnchanged and RevertPendingEdits compare against or
    /// restore from it.
    /// </summary>
    [ObservableProperty] private FlopFilterOptions _flopFilter;

    /// <summary>
    /// Number of flops matching the applied options, whereas PotentialFlopCount counts flops
    /// matching the current edits.
    /// </summary>
    [ObservableProperty] private int _flopCount;

    [ObservableProperty] private int _potentialFlopCount;
    private Dictionary<string, double> _flops;

    /// <summary>
    /// Set as a side effect of IsConfigUnchanged, which runs on each CanSaveConfig query.
    /// </summary>
    [ObservableProperty] private bool _isShowingPotentialFlops;

    /// <summary>
    /// Fields are assigned directly, so construction raises no property notifications and does not
    /// query SaveConfigCommand.
    /// </summary>
    public FlopFilterViewModel()
    {
        BoardCards = new ObservableCollection<FlopBoardCard>
        {
            new() { Slot = FlopCardSlot.Top, Label = "High" },
            new() { Slot = FlopCardSlot.Mid, Label = "Mid" },
            new() { Slot = FlopCardSlot.Low, Label = "Low" },
        };
        _flops = [];
        _flopFilter = new FlopFilterOptions();
        // The int entries convert to SelectionOption<int> through the collection expression; Any
        // comes first so that Step's fallback index 0 means Any.
        AvailableDistances = [
            new SelectionOption<int>(SelectionOptionKind.Any, "Any"), 1,2,3,4,5,6,7,8,9,10,11
        ];
        _maxTopMidDistance = AvailableDistances.First(x => x.IsAny);
        _maxMidLowDistance = AvailableDistances.First(x => x.IsAny);
        InitializeBoardCards();
    }

    /// <summary>
    /// Returns false when any filter is invalid, when no flop matches or when the edits equal
    /// FlopFilter. For example, right after SetFilters the controls equal the options, so saving
    /// stays disabled.
    /// </summary>
    bool CanSaveConfig()
    {
        if (!IsValidConfig()) return false;

        // Runs the full filter every time the command's CanExecute is queried, so each edit that
        // notifies SaveConfigCommand recomputes PotentialFlopCount over all of _flops.
        // The filter reads the text as the validation does, trimmed.
        PotentialFlopCount = Poker.FlopFilter.Filter(
            _flops,
            TopCardFilter.Trim(), MidCardFilter.Trim(), LowCardFilter.Trim(),
            MaxTopMidDistance.ValueOrFallback(0), MaxMidLowDistance.ValueOrFallback(0),
            IncludeUnpaired, IncludePaired, IncludeTrips, IncludeRainbow, IncludeTwoTone, IncludeMonotone).Count;
        return PotentialFlopCount > 0 && !IsConfigUnchanged();
    }

    /// <summary>
    /// Filter text is compared after RankRange.Canonicalize, and distances by ValueOrFallback(0),
    /// the same conversion SaveConfig uses to store them.
    /// </summary>
    private bool IsConfigUnchanged()
    {
        var isUnchanged = RankRange.Canonicalize(TopCardFilter) == RankRange.Canonicalize(FlopFilter.TopCard) &&
            RankRange.Canonicalize(MidCardFilter) == RankRange.Canonicalize(FlopFilter.MidCard) &&
            RankRange.Canonicalize(LowCardFilter) == RankRange.Canonicalize(FlopFilter.LowCard) &&
            MaxTopMidDistance.ValueOrFallback(0) == FlopFilter.MaxTopMidDistance &&
            MaxMidLowDistance.ValueOrFallback(0) == FlopFilter.MaxMidLowDistance &&
            IncludeUnpaired == FlopFilter.IncludeUnpaired &&
            IncludePaired == FlopFilter.IncludePaired &&
            IncludeTrips == FlopFilter.IncludeTrips &&
            IncludeRainbow == FlopFilter.IncludeRainbow &&
            IncludeTwoTone == FlopFilter.IncludeTwoTone &&
            IncludeMonotone == FlopFilter.IncludeMonotone;
        IsShowingPotentialFlops = !isUnchanged;
        return isUnchanged;
    }

    /// <summary>
    /// Flags and distances come from a new FlopFilterOptions, while the card filters are cleared to
    /// empty. FlopFilter is left as it is, so saving becomes possible when the reset differs from
    /// it. Each assignment re-queries CanSaveConfig, which reruns the filter.
    /// </summary>
    [RelayCommand]
    public void ResetFilters()
    {
        var options = new FlopFilterOptions();
        TopCardFilter = "";
        MidCardFilter = "";
        LowCardFilter = "";
        MaxTopMidDistance = AvailableDistances.FirstOrAny(options.MaxTopMidDistance);
        MaxMidLowDistance = AvailableDistances.FirstOrAny(options.MaxMidLowDistance);
        IncludeUnpaired = options.IncludeUnpaired;
        IncludePaired = options.IncludePaired;
        IncludeTrips = options.IncludeTrips;
        IncludeRainbow = options.IncludeRainbow;
        IncludeTwoTone = options.IncludeTwoTone;
        IncludeMonotone = options.IncludeMonotone;

    }

    /// <summary>Applies daemon-owned filters and the full daemon flop set.</summary>
    public void SetFilters(FlopFilterOptions config, Dictionary<string, double> flops)
    {
        // Stores the caller's dictionary reference; later counts read from it.
        _flops = flops;
        OnPropertyChanged(nameof(TotalFlopCount));

        // FlopFilter is assigned before the controls, so comparisons made during ApplyToControls
        // already see the new options.
        FlopFilter = config;
        ApplyToControls(config);
    }

    /// <summary>Reverts controls to the last daemon-applied filters.</summary>
    public void RevertPendingEdits()
    {
        // When the controls already equal FlopFilter, no property changes, so this explicit notify
        // still refreshes the command state.
        ApplyToControls(FlopFilter);
        
        SaveConfigCommand.NotifyCanExecuteChanged();
    }

    /// <summary>
    /// Clears the selected card first, which closes the rank picker, then recounts FlopCount for
    /// the options just applied.
    /// </summary>
    private void ApplyToControls(FlopFilterOptions config)
    {
        SelectedCard = null;
        TopCardFilter = config.TopCard;
        MidCardFilter = config.MidCard;
        LowCardFilter = config.LowCard;
        MaxTopMidDistance = AvailableDistances.FirstOrAny(config.MaxTopMidDistance);
        MaxMidLowDistance = AvailableDistances.FirstOrAny(config.MaxMidLowDistance);
        IncludeUnpaired = config.IncludeUnpaired;
        IncludePaired = config.IncludePaired;
        IncludeTrips = config.IncludeTrips;
        IncludeRainbow = config.IncludeRainbow;
        IncludeTwoTone = config.IncludeTwoTone;
        IncludeMonotone = config.IncludeMonotone;

        var flops = Poker.FlopFilter.Filter(
            _flops,
            TopCardFilter, MidCardFilter, LowCardFilter,
            MaxTopMidDistance.ValueOrFallback(0), MaxMidLowDistance.ValueOrFallback(0),
            IncludeUnpaired, IncludePaired, IncludeTrips, IncludeRainbow, IncludeTwoTone, IncludeMonotone);

        FlopCount = flops.Count;
    }
    
    /// <summary>
    /// Repeats the validity check because Execute can be called without consulting CanExecute.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanSaveConfig))]
    private void SaveConfig()
    {
        if (!IsValidConfig())
        {
            return;
        }

        // Filter strings are stored as typed but trimmed, as validated; comparisons canonicalize
        // them.
        FlopFilter = new FlopFilterOptions()
        {
            TopCard = TopCardFilter.Trim(),
            MidCard = MidCardFilter.Trim(),
            LowCard = LowCardFilter.Trim(),
            MaxTopMidDistance = MaxTopMidDistance.ValueOrFallback(0),
            MaxMidLowDistance = MaxMidLowDistance.ValueOrFallback(0),
            IncludeUnpaired = IncludeUnpaired,
            IncludePaired = IncludePaired,
            IncludeTrips = IncludeTrips,
            IncludeRainbow = IncludeRainbow,
            IncludeTwoTone = IncludeTwoTone,
            IncludeMonotone = IncludeMonotone,
        };

        // Uses the trimmed text just stored, matching how CanSaveConfig counted.
        var flops = Poker.FlopFilter.Filter(
            _flops,
            FlopFilter.TopCard, FlopFilter.MidCard, FlopFilter.LowCard,
            MaxTopMidDistance.ValueOrFallback(0), MaxMidLowDistance.ValueOrFallback(0),
            IncludeUnpaired, IncludePaired, IncludeTrips, IncludeRainbow, IncludeTwoTone, IncludeMonotone);

        FlopCount = flops.Count;
        // After this the edits equal FlopFilter, so the notify below disables saving until the
        // next change.
        FlopFilterUpdated?.Invoke(FlopFilter);

        SaveConfigCommand.NotifyCanExecuteChanged();
    }

    private bool IsValidConfig()
    {
        if (!IsValidCardFilter(TopCardFilter))
        {
            return false;
        }

        if (!IsValidCardFilter(MidCardFilter))
        {
            return false;
        }

        if (!IsValidCardFilter(LowCardFilter))
        {
            return false;
        }

        if (MaxTopMidDistance == null)
        {
            return false;
        }

        if (MaxMidLowDistance == null)
        {
            return false;
        }

        return true;
    }

    /// <summary>The board card currently being edited, or null when none.</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsPickingRank))]
    [NotifyPropertyChangedFor(nameof(RankPickerTitle))]
    private FlopBoardCard? _selectedCard;

    /// <summary>
    /// Used by the CustomValidation attributes; an empty filter yields Success.
    /// </summary>
    public static ValidationResult? ValidateCardFilter(string cardString)
    {
        if (!TryValidateCardFilter(cardString, out var errorMessage))
        {
            return new ValidationResult(errorMessage);
        }
        return ValidationResult.Success;
    }
    public static bool IsValidCardFilter(string cardString)
    {
        return TryValidateCardFilter(cardString, out var _);
    }

    /// <summary>
    /// After uppercasing and trimming, this accepts empty text, a single rank, a rank followed by
    /// '+', or rank '-' rank. For example, "abcd" fails with too many characters, while " k+"
    /// becomes "K+" and passes when K is listed in PokerHelper.RANKS.
    /// </summary>
    public static bool TryValidateCardFilter(string cardString, out string? errorMessage)
    {
        // Uppercasing lets lower-case input pass. Trimming matches the trimmed text that
        // CanSaveConfig and SaveConfig pass on.
        cardString = cardString.ToUpperInvariant().Trim();
        if (cardString.Length == 0)
        {
            errorMessage = null;
            return true;
        }
        if (cardString.Length > 3)
        {
            errorMessage = "Card filter contains too many characters";
            return false;
        }
        // The first character must appear in PokerHelper.RANKS; the length checks above guarantee
        // it exists.
        if (!PokerHelper.RANKS.Contains(cardString[0].ToString()))
        {
            errorMessage = "Card filter contains an invalid rank";
            return false;
        }
        if (cardString.Length == 2 && cardString[1] != '+')
        {
            errorMessage = "Card filter is invalid";
            return false;
        }
        // A three-character filter needs '-' in the middle and a listed rank at the end.
        if (cardString.Length == 3)
        {
            if (cardString[1] != '-' || !PokerHelper.RANKS.Contains(cardString[2].ToString()))
            {
                errorMessage = "Card filter is invalid";
                return false;
            }
        }
        errorMessage = null;
        return true;
    }
}

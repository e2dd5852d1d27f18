/*
 * Holds the board-texture facet selections (pairing, tone, connectivity and high, mid and low
 * rank) and the made-hand and draw category selections for a flop report. From them it builds a
 * row predicate for the table, a hand request, a chip summary and live per-facet counts over the
 * board set passed to SetBoards. Every option is subscribed through Watch, so toggling one runs
 * RaiseBoardFilterChanged or RaiseHandFilterChanged. Those methods refresh the derived properties,
 * the summary, the counts and which presets are active, and then fire the public event. Bulk
 * updates set _applying so per-option notifications are held back, then raise once afterwards.
 * Presets are read from and written to ReportPresetStore.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls;
using Belrirel.Api.Contracts.Reports;
using Belrirel.Api.Contracts.Reports.Models;
using Belrirel.Ui.Features.Reports.Services;
using Belrirel.Ui.Features.Reports.Table;
using Belrirel.Ui.Shared.Dialogs;

namespace Belrirel.Ui.Features.Reports.Filters;

/// <summary>Board-texture and flop-category filter state plus its derived summary.</summary>
public sealed partial class ReportFilterViewModel : ObservableObject
{
    /// <summary>
    /// When a rank group has more than this many selections, its summary chip shows a count instead
    /// of a list. For example, six selected ranks read "6 ranks".
    /// </summary>
    const int MaxSummarisedRanks = 5;

    /// <summary>
    /// Rank values in descending order, 14 down to 2. The high, mid and low lists each get one
    /// option per value, in this order, labelled by ReportBoardTexture.RankLabel.
    /// </summary>
    static readonly int[] Ranks = [14, 13, 12, 11, 10, 9, 8, 7, 6, 5, 4, 3, 2];

    readonly ReportPresetStore _store;
    readonly IInteractionService _interaction;
    /// <summary>
    /// Non-totals rows that have a texture, taken from the last SetBoards call. Facet counts stay
    /// zero while this is empty.
    /// </summary>
    IReadOnlyList<(string Board, ReportBoardTexture Texture)> _boards = [];
    /// <summary>
    /// True during bulk updates. Option handlers, OnSearchChanged and OnCombineWithOrChanged then
    /// skip their per-change work, and the caller raises once after clearing it.
    /// </summary>
    bool _applying;

    [ObservableProperty] string _search = string.Empty;
    /// <summary>
    /// False means And. CombineIndex exposes the same value as 0 or 1.
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(CombineIndex))] bool _combineWithOr;
    [ObservableProperty] bool _isEditorOpen;
    [ObservableProperty] IReadOnlyList<ReportFilterSummary> _summary = [];
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasActiveGroups))] int _activeGroupCount;
    [ObservableProperty] IReadOnlyList<ReportPresetOption> _presets = [];
    /// <summary>
    /// SavePresetCommand can only run while this name is non-blank, so its can-execute state is
    /// refreshed on every edit.
    /// </summary>
    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(SavePresetCommand))] string _newPresetName = string.Empty;
    [ObservableProperty] bool _isSavingPreset;

    /// <summary>
    /// Set to true only from outside this class. Every totals method below resets it to false.
    /// </summary>
    [ObservableProperty] bool _isCategoryTotalsStale;
    [ObservableProperty] bool _isCategoryTotalsUnavailable;

    public ReportFilterViewModel(ReportPresetStore store, IInteractionService interaction)
    {
        _store = store;
        _interaction = interaction;
        // Labels are paired with Enum.GetValues by index, so each label list must follow the
        // enum's order and have at least as many entries as there are values.
        Pairing = Options<ReportBoardPairing>(ReportBoardTextureLabels.Pairing);
        Tone = Options<ReportBoardTone>(ReportBoardTextureLabels.Tone);
        Connectivity = Options<ReportBoardConnectivity>(ReportBoardTextureLabels.Connectivity);
        HighCards = RankOptions();
        MidCards = RankOptions();
        LowCards = RankOptions();
        Made = [.. Enum.GetValues<ReportMadeCategory>().Select(value => Watch(new ReportCategoryOption<ReportMadeCategory>(value, ReportCategoryLabels.For(value)), hand: true))];
        // NotInRange is not offered as a draw option.
        Draw = [.. Enum.GetValues<ReportDrawCategory>().Where(value => value != ReportDrawCategory.NotInRange)
            .Select(value => Watch(new ReportCategoryOption<ReportDrawCategory>(value, ReportCategoryLabels.For(value)), hand: true))];
        // Loads the stored presets and marks as active any preset that already matches the empty
        // starting state.
        RebuildPresets();
    }

    /// <summary>Raised when a board facet or the texture search changed.</summary>
    public event Action? BoardFilterChanged;

    /// <summary>Raised when a hand category or the combine mode changed.</summary>
    public event Action? HandFilterChanged;

    public IReadOnlyList<ReportFacetOption<ReportBoardPairing>> Pairing { get; }

    public IReadOnlyList<ReportFacetOption<ReportBoardTone>> Tone { get; }

    public IReadOnlyList<ReportFacetOption<ReportBoardConnectivity>> Connectivity { get; }

    public IReadOnlyList<ReportFacetOption<int>> HighCards { get; }

    public IReadOnlyList<ReportFacetOption<int>> MidCards { get; }

    public IReadOnlyList<ReportFacetOption<int>> LowCards { get; }

    public IReadOnlyList<ReportCategoryOption<ReportMadeCategory>> Made { get; }

    public IReadOnlyList<ReportCategoryOption<ReportDrawCategory>> Draw { get; }

    /// <summary>
    /// These derived properties are not generated observables, so RaiseBoardFilterChanged and
    /// RaiseHandFilterChanged notify them by hand.
    /// </summary>
    public bool HasActiveGroups => ActiveGroupCount > 0;

    public bool HasBoardFilter =>
        AnySelected(Pairing) || AnySelected(Tone) || AnySelected(Connectivity) ||
        AnySelected(HighCards) || AnySelected(MidCards) || AnySelected(LowCards) ||
        !string.IsNullOrWhiteSpace(Search);

    public bool HasHandFilter => AnySelected(Made) || AnySelected(Draw);

    public bool HasBothHandGroups => AnySelected(Made) && AnySelected(Draw);

    public bool IsActive => HasBoardFilter || HasHandFilter;

    /// <summary>
    /// Any value other than 1 selects And. For example, setting 2 leaves CombineWithOr false.
    /// </summary>
    public int CombineIndex
    {
        get => CombineWithOr ? 1 : 0;
        set => CombineWithOr = value == 1;
    }

    public string CombineTip => !HasBothHandGroups
        ? "Select a made hand AND a draw to combine them"
        : "And: hands in both selections. Or: hands in either.";

    /// <summary>
    /// BoardState holds facet selections but not Search. Text typed into the search box therefore
    /// makes HasBoardFilter true but does not by itself allow saving.
    /// </summary>
    public bool CanSavePreset => !BoardState.IsEmpty || HasHandFilter;

    public string SavePresetTip => !CanSavePreset ? "Select a texture or a hand first" : "Save the current filter as a preset";

    public string EditorToggleTip => !IsEditorOpen ? "Edit the filters" : "Close the filter editor (Esc)";

    /// <summary>Current board-texture selections, the shareable part of the filter state.</summary>
    public ReportBoardFilterState BoardState => new()
    {
        Pairing = Selected(Pairing), Tone = Selected(Tone), Connectivity = Selected(Connectivity),
        HighCards = Selected(HighCards), MidCards = Selected(MidCards), LowCards = Selected(LowCards)
    };

    /// <summary>Current hand selections, the shareable part of the filter state.</summary>
    public ReportHandFilterState HandState => new()
    {
        Made = Selected(Made), Draw = Selected(Draw), CombineWithOr = CombineWithOr
    };

    /// <returns>The predicate the table uses, or <see langword="null"/> when no board facet is active.</returns>
    public Func<ReportRow, bool>? BuildBoardPredicate()
    {
        // The selections are copied into sets now, so the returned predicate keeps this snapshot.
        // A new predicate is needed after the selection changes.
        if (!HasBoardFilter) return null;
        var pairing = Selected(Pairing);
        var tone = Selected(Tone);
        var connectivity = Selected(Connectivity);
        var high = Selected(HighCards);
        var mid = Selected(MidCards);
        var low = Selected(LowCards);
        // Trimmed so surrounding spaces do not break the substring match. Whitespace-only search
        // already leaves HasBoardFilter false.
        var search = Search.Trim();
        // Within a facet any selected value passes, and across facets every non-empty facet must
        // pass. For example, with Tone {A, B} and High {14}, a row passes only when its tone is A
        // or B and its high rank is 14. Rows without a texture never pass.
        return row =>
        {
            if (row.Texture is not { } texture) return false;
            if (pairing.Count > 0 && !pairing.Contains(texture.Pairing)) return false;
            if (tone.Count > 0 && !tone.Contains(texture.Tone)) return false;
            if (connectivity.Count > 0 && !connectivity.Contains(texture.Connectivity)) return false;
            if (high.Count > 0 && !high.Contains(texture.High)) return false;
            if (mid.Count > 0 && !mid.Contains(texture.Mid)) return false;
            if (low.Count > 0 && !low.Contains(texture.Low)) return false;
            return search.Length == 0 || row.Board.Contains(search, StringComparison.OrdinalIgnoreCase);
        };
    }

    /// <summary>Replaces the board set used for the live per-facet counts.</summary>
    public void SetBoards(IReadOnlyList<ReportRow> rows)
    {
        // Totals rows and rows without a texture are dropped before the facet counts are
        // recomputed against the current selection.
        _boards = [.. rows.Where(row => !row.IsTotals && row.Texture is not null).Select(row => (row.Board, row.Texture!))];
        RecountFacets();
    }

    /// <returns>The hand request, or <see langword="null"/> when no hand category is selected.</returns>
    public ReportHandSelection? BuildHandSelection()
    {
        if (!HasHandFilter) return null;
        return new ReportHandSelection
        {
            Made = [.. Made.Where(option => option.IsSelected).Select(option => option.Value)],
            Draw = [.. Draw.Where(option => option.IsSelected).Select(option => option.Value)],
            Combine = CombineWithOr ? ReportSelectionCombine.Or : ReportSelectionCombine.And,
        };
    }

    /// <summary>Puts a saved board state back onto the controls.</summary>
    public void ApplyBoardState(ReportBoardFilterState state) => ApplyStates(state, hands: null);

    void ApplyStates(ReportBoardFilterState? board, ReportHandFilterState? hands)
    {
        // A hand state equal to the current one is dropped, so applying it neither rewrites the
        // options nor raises a hand change.
        if (hands is not null && hands.Equals(HandState)) hands = null;
        _applying = true;
        try
        {
            if (board is not null)
            {
                SetSelected(Pairing, board.Pairing);
                SetSelected(Tone, board.Tone);
                SetSelected(Connectivity, board.Connectivity);
                SetSelected(HighCards, board.HighCards);
                SetSelected(MidCards, board.MidCards);
                SetSelected(LowCards, board.LowCards);
                // Board states carry no search text, so applying one always clears the search.
                Search = string.Empty;
            }
            if (hands is not null)
            {
                SetSelected(Made, hands.Made);
                SetSelected(Draw, hands.Draw);
                // The saved combine mode is applied only when the saved state has both groups.
                // Otherwise the current mode is kept.
                if (hands.HasBothGroups) CombineWithOr = hands.CombineWithOr;
            }
        }
        finally
        {
            _applying = false;
        }
        // Events are raised after _applying is cleared, once per changed part, so handlers see the
        // finished state.
        if (board is not null) RaiseBoardFilterChanged();
        if (hands is not null) RaiseHandFilterChanged();
    }

    /// <summary>
    /// Each category option gets its total from the response, or is cleared when the response has
    /// no entry for it. Both status flags are then reset.
    /// </summary>
    public void SetCategoryTotals(FlopReportCategoryTotalsResponse totals, IReadOnlyList<ReportAction> actions)
    {
        ApplyTotals(Made, totals.Made, actions);
        ApplyTotals(Draw, totals.Draw, actions);
        IsCategoryTotalsUnavailable = false;
        IsCategoryTotalsStale = false;
    }

    /// <summary>
    /// Marks every category option as having no data, as opposed to ClearTotals, which drops the
    /// figures.
    /// </summary>
    public void SetCategoryTotalsEmpty()
    {
        foreach (var option in Made) option.SetEmpty();
        foreach (var option in Draw) option.SetEmpty();
        IsCategoryTotalsUnavailable = false;
        IsCategoryTotalsStale = false;
    }

    /// <summary>
    /// Clears the figures first, which resets both flags, and only then raises the unavailable
    /// flag.
    /// </summary>
    public void SetCategoryTotalsUnavailable()
    {
        ClearCategoryTotals();
        IsCategoryTotalsUnavailable = true;
    }

    public void ClearCategoryTotals()
    {
        foreach (var option in Made) option.ClearTotals();
        foreach (var option in Draw) option.ClearTotals();
        IsCategoryTotalsUnavailable = false;
        IsCategoryTotalsStale = false;
    }

    [RelayCommand]
    void ClearAll()
    {
        // Read before clearing, since afterwards HasHandFilter is always false. The hand event
        // fires only when hands were actually selected.
        var hands = HasHandFilter;
        _applying = true;
        try
        {
            foreach (var option in AllOptions()) option.IsSelected = false;
            Search = string.Empty;
        }
        finally
        {
            _applying = false;
        }
        // The board change is always raised, even when nothing was selected.
        RaiseBoardFilterChanged();
        if (hands) RaiseHandFilterChanged();
    }

    [RelayCommand]
    void ClearGroup(string key)
    {
        // Unknown keys are ignored. The "hands" key clears both Made and Draw and raises only the
        // hand change.
        var options = GroupFor(key);
        if (options is null) return;
        var hand = key == "hands";
        _applying = true;
        try
        {
            foreach (var option in options) option.IsSelected = false;
        }
        finally
        {
            _applying = false;
        }
        if (hand) RaiseHandFilterChanged(); else RaiseBoardFilterChanged();
    }

    [RelayCommand]
    void ToggleEditor() => IsEditorOpen = !IsEditorOpen;

    [RelayCommand]
    void CloseEditor() => IsEditorOpen = false;

    [RelayCommand]
    void ApplyPreset(ReportPresetOption? option)
    {
        if (option is null) return;
        var preset = option.Preset;
        // Applying a preset that is already active toggles it off. Each part it holds is reset to
        // the Empty state, and the parts it does not hold are left alone.
        var deselect = option.IsActive;
        ApplyStates(
            board: preset.HoldsBoard ? (deselect ? ReportBoardFilterState.Empty : preset.Board) : null,
            hands: preset.HoldsHands ? (deselect ? ReportHandFilterState.Empty : preset.Hands) : null);
    }

    [RelayCommand]
    async Task RemovePreset(ReportPresetOption? option)
    {
        // Non-removable presets are ignored, and the user must confirm before anything is deleted.
        if (option is null || !option.IsRemovable) return;
        var choice = await _interaction.PromptAsync(
            new PromptChoice("Delete", null, "Cancel"), "Delete Preset", $"Filter preset '{option.Label}' will be permanently removed");
        if (choice != PromptResult.Accepted) return;
        // The list is rebuilt only when the store reports that the preset was actually removed.
        if (_store.Remove(option.Preset.Id)) RebuildPresets();
    }

    [RelayCommand(CanExecute = nameof(CanSavePreset))]
    void BeginSavePreset() => IsSavingPreset = true;

    [RelayCommand(CanExecute = nameof(CanConfirmSavePreset))]
    void SavePreset()
    {
        // Saves the current board and hand states under the entered name. The name field is then
        // reset and the saving prompt closed.
        _store.Save(NewPresetName, BoardState, HandState);
        NewPresetName = string.Empty;
        IsSavingPreset = false;
        RebuildPresets();
    }

    [RelayCommand]
    void CancelSavePreset()
    {
        NewPresetName = string.Empty;
        IsSavingPreset = false;
    }

    bool CanConfirmSavePreset() => !string.IsNullOrWhiteSpace(NewPresetName);

    partial void OnSearchChanged(string value)
    {
        if (!_applying) RaiseBoardFilterChanged();
    }

    /// <summary>
    /// The combine mode changes the summary note and which presets match. Subscribers hear of it
    /// only when both groups are selected, because otherwise the mode has no effect.
    /// </summary>
    partial void OnCombineWithOrChanged(bool value)
    {
        if (_applying) return;
        RebuildSummary();
        RefreshPresetActivity();
        if (HasBothHandGroups) HandFilterChanged?.Invoke();
    }

    /// <summary>
    /// Closing the editor also abandons a preset save that is in progress.
    /// </summary>
    partial void OnIsEditorOpenChanged(bool value)
    {
        OnPropertyChanged(nameof(EditorToggleTip));
        if (!value) CancelSavePreset();
    }

    /// <summary>
    /// Derived properties are notified and the summary, counts and preset activity are rebuilt
    /// before the event fires, so subscribers read updated state.
    /// </summary>
    void RaiseBoardFilterChanged()
    {
        OnPropertyChanged(nameof(HasBoardFilter));
        OnPropertyChanged(nameof(IsActive));
        OnPropertyChanged(nameof(CanSavePreset));
        OnPropertyChanged(nameof(SavePresetTip));
        BeginSavePresetCommand.NotifyCanExecuteChanged();
        RebuildSummary();
        RecountFacets();
        RefreshPresetActivity();
        BoardFilterChanged?.Invoke();
    }

    /// <summary>
    /// Facet counts are not recomputed here, because they depend only on the board facets and the
    /// search text.
    /// </summary>
    void RaiseHandFilterChanged()
    {
        OnPropertyChanged(nameof(HasHandFilter));
        OnPropertyChanged(nameof(HasBothHandGroups));
        OnPropertyChanged(nameof(CombineTip));
        OnPropertyChanged(nameof(IsActive));
        OnPropertyChanged(nameof(CanSavePreset));
        OnPropertyChanged(nameof(SavePresetTip));
        BeginSavePresetCommand.NotifyCanExecuteChanged();
        RebuildSummary();
        RefreshPresetActivity();
        HandFilterChanged?.Invoke();
    }

    /// <summary>
    /// For each option, counts the boards that would pass if that option's own facet were ignored,
    /// so each facet's counts reflect the filters on all the other facets. For example, a board
    /// failing only the tone filter gets blocked == ToneBit. It is counted under its tone option
    /// but under no other facet. Boards failing the search are never counted.
    /// </summary>
    void RecountFacets()
    {
        // Counts are zeroed first, so an empty board set leaves every count at zero.
        foreach (var option in BoardFacetOptions()) option.Count = 0;
        if (_boards.Count == 0) return;
        var pairing = Selected(Pairing);
        var tone = Selected(Tone);
        var connectivity = Selected(Connectivity);
        var high = Selected(HighCards);
        var mid = Selected(MidCards);
        var low = Selected(LowCards);
        var search = Search.Trim();
        foreach (var (board, texture) in _boards)
        {
            if (search.Length > 0 && !board.Contains(search, StringComparison.OrdinalIgnoreCase)) continue;
            var blocked = 0;
            if (pairing.Count > 0 && !pairing.Contains(texture.Pairing)) blocked |= PairingBit;
            if (tone.Count > 0 && !tone.Contains(texture.Tone)) blocked |= ToneBit;
            if (connectivity.Count > 0 && !connectivity.Contains(texture.Connectivity)) blocked |= ConnectivityBit;
            if (high.Count > 0 && !high.Contains(texture.High)) blocked |= HighBit;
            if (mid.Count > 0 && !mid.Contains(texture.Mid)) blocked |= MidBit;
            if (low.Count > 0 && !low.Contains(texture.Low)) blocked |= LowBit;
            if (blocked == 0 || blocked == PairingBit) Increment(Pairing, texture.Pairing);
            if (blocked == 0 || blocked == ToneBit) Increment(Tone, texture.Tone);
            if (blocked == 0 || blocked == ConnectivityBit) Increment(Connectivity, texture.Connectivity);
            if (blocked == 0 || blocked == HighBit) Increment(HighCards, texture.High);
            if (blocked == 0 || blocked == MidBit) Increment(MidCards, texture.Mid);
            if (blocked == 0 || blocked == LowBit) Increment(LowCards, texture.Low);
        }
    }

    /// <summary>
    /// One power-of-two bit per facet, so the failing facets of a board combine into a single mask.
    /// </summary>
    const int PairingBit = 1, ToneBit = 2, ConnectivityBit = 4, HighBit = 8, MidBit = 16, LowBit = 32;

    /// <summary>
    /// Increments the first option whose value matches. Options without a value are skipped, and a
    /// value with no matching option adds nothing.
    /// </summary>
    static void Increment<T>(IReadOnlyList<ReportFacetOption<T>> options, T value)
    {
        foreach (var option in options)
        {
            if (!option.HasValue || !EqualityComparer<T>.Default.Equals(option.Value, value)) continue;
            option.Count++;
            return;
        }
    }

    IEnumerable<IReportFacetOption> BoardFacetOptions() =>
        Pairing.Cast<IReportFacetOption>().Concat(Tone).Concat(Connectivity).Concat(HighCards).Concat(MidCards).Concat(LowCards);

    /// <summary>
    /// A preset is active when every part it holds equals the current state. Its board part also
    /// requires an empty search. A preset that holds neither part is always active.
    /// </summary>
    void RefreshPresetActivity()
    {
        var board = BoardState;
        var hands = HandState;
        var searchEmpty = string.IsNullOrWhiteSpace(Search);
        foreach (var option in Presets)
        {
            var preset = option.Preset;
            option.IsActive = (!preset.HoldsBoard || (searchEmpty && preset.Board.Equals(board)))
                && (!preset.HoldsHands || preset.Hands.Equals(hands));
        }
    }

    void RebuildPresets()
    {
        // Creates fresh option objects from the store, so activity is recomputed for all of them.
        Presets = _store.Presets.Select(preset => new ReportPresetOption(preset)).ToList();
        RefreshPresetActivity();
    }

    /// <summary>
    /// Chips follow a fixed order: pairing, tone, high, mid, low, connectivity, then hands.
    /// ActiveGroupCount is the number of groups with at least one selection.
    /// </summary>
    void RebuildSummary()
    {
        var chips = new List<ReportFilterSummary>();
        AddSummary(chips, "pairing", "Pairing", Pairing);
        AddSummary(chips, "tone", "Tone", Tone);
        AddRankSummary(chips, "high", "High card", HighCards);
        AddRankSummary(chips, "mid", "Mid card", MidCards);
        AddRankSummary(chips, "low", "Low card", LowCards);
        AddSummary(chips, "connectivity", "Connectivity", Connectivity);
        AddHandSummary(chips);
        Summary = chips;
        ActiveGroupCount = chips.Count;
    }

    void AddHandSummary(List<ReportFilterSummary> chips)
    {
        var names = Made.Cast<SelectionOption>().Concat(Draw).Where(option => option.IsSelected).Select(option => option.DisplayText).ToList();
        if (names.Count == 0) return;
        // The combine note appears only when both made and draw categories are selected.
        var note = HasBothHandGroups ? CombineWithOr ? "Hands in either selection (or)" : "Hands in both selections (and)" : null;
        chips.Add(new ReportFilterSummary("hands", "Hand classes", string.Join(", ", names), note));
    }

    static void AddSummary<T>(List<ReportFilterSummary> chips, string key, string legend, IReadOnlyList<SelectionOption<T>> options)
    {
        var names = options.Where(option => option.IsSelected).Select(option => option.DisplayText).ToList();
        if (names.Count > 0) chips.Add(new ReportFilterSummary(key, legend, string.Join(", ", names), null));
    }

    static void AddRankSummary(List<ReportFilterSummary> chips, string key, string legend, IReadOnlyList<SelectionOption<int>> options)
    {
        var selected = options.Where(option => option.IsSelected).ToList();
        if (selected.Count == 0) return;
        var body = selected.Count > MaxSummarisedRanks
            ? $"{selected.Count} ranks"
            : string.Join(", ", selected.Select(option => option.DisplayText));
        chips.Add(new ReportFilterSummary(key, legend, body, null));
    }

    static void ApplyTotals<T>(IReadOnlyList<ReportCategoryOption<T>> options,
        IReadOnlyDictionary<string, ReportCategoryTotal> totals, IReadOnlyList<ReportAction> actions)
        where T : struct, Enum
    {
        // The weighting sums every entry in the response, including keys that match no option
        // here. Entries are looked up by the enum value's name.
        var weighting = totals.Values.Sum(static total => total.Weight);
        foreach (var option in options)
        {
            if (totals.TryGetValue(option.Value.ToString(), out var total)) option.SetTotals(total, weighting, actions);
            else option.ClearTotals();
        }
    }

    /// <summary>
    /// These keys match the summary chip keys, so a chip's key can be passed straight to
    /// ClearGroup.
    /// </summary>
    IEnumerable<SelectionOption>? GroupFor(string key) => key switch
    {
        "pairing" => Pairing,
        "tone" => Tone,
        "high" => HighCards,
        "mid" => MidCards,
        "low" => LowCards,
        "connectivity" => Connectivity,
        "hands" => Made.Concat<SelectionOption>(Draw),
        _ => null,
    };

    IReadOnlyList<ReportFacetOption<T>> Options<T>(IReadOnlyList<string> labels) where T : struct, Enum =>
        [.. Enum.GetValues<T>().Select((value, index) => Watch(new ReportFacetOption<T>(value, labels[index]), hand: false))];

    IReadOnlyList<ReportFacetOption<int>> RankOptions() =>
        [.. Ranks.Select(rank => Watch(new ReportFacetOption<int>(rank, ReportBoardTexture.RankLabel(rank)), hand: false))];

    /// <summary>
    /// Subscribes for the option's lifetime and reacts only to IsSelected changes. The hand flag
    /// decides which change is raised.
    /// </summary>
    TOption Watch<TOption>(TOption option, bool hand) where TOption : SelectionOption
    {
        option.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName != nameof(SelectionOption.IsSelected) || _applying) return;
            if (hand) RaiseHandFilterChanged(); else RaiseBoardFilterChanged();
        };
        return option;
    }

    IEnumerable<SelectionOption> AllOptions() =>
        Pairing.Cast<SelectionOption>().Concat(Tone).Concat(Connectivity).Concat(HighCards).Concat(MidCards).Concat(LowCards).Concat(Made).Concat(Draw);

    static bool AnySelected<T>(IReadOnlyList<SelectionOption<T>> options) => options.Any(option => option.IsSelected);

    /// <summary>
    /// Options without a value are left out, even when they are selected.
    /// </summary>
    static HashSet<T> Selected<T>(IReadOnlyList<SelectionOption<T>> options) =>
        options.Where(option => option.IsSelected && option.HasValue).Select(option => option.Value).ToHashSet();

    static void SetSelected<T>(IReadOnlyList<SelectionOption<T>> options, IReadOnlySet<T> values)
    {
        // Selects exactly the options whose values are in the set and deselects all others, so an
        // empty set clears the group.
        foreach (var option in options) option.IsSelected = option.HasValue && values.Contains(option.Value);
    }
}

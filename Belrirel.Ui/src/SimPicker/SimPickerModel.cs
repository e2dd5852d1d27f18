using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls;
using Belrirel.Core.Sims.Models;

namespace Belrirel.Ui.Features.SimPicker
{
    /// <summary>
    /// In-window view model for the wizard sim picker: a facet row to narrow the available packs, the
    /// resulting pack list, and in advanced mode a stack picker over the chosen pack's sims. Pack rows
    /// and stack options are cached per library and per sim, so what changes per selection is which
    /// packs are shown, which pack is highlighted, and the stack options.
    /// Holds no spinner: the caller sets <see cref="IsApplying"/> while a request is in flight.
    /// </summary>
    public sealed partial class SimPickerModel : ObservableObject
    {
        [ObservableProperty] private bool _showStacks;
        [ObservableProperty] private bool _isAdvancedExpanded;

        /// <summary>
        /// Pack-grid collapse driven by the step summary: Show packs reveals the list and Edit filters
        /// hides it again.
        /// </summary>
        [ObservableProperty] private bool _isPackListOpen;

        /// <summary>
        /// Set when the selected pack is filtered out of <see cref="Packs"/> while its game type is
        /// still selected and a player count has been chosen.
        /// </summary>
        [ObservableProperty] private bool _isSelectionHiddenByFilters;

        /// <summary>The selected pack is among <see cref="Packs"/>; drives the step-summary view.</summary>
        [ObservableProperty, NotifyPropertyChangedFor(nameof(IsPackStepDone)), NotifyPropertyChangedFor(nameof(IsStackStepDone))]
        private bool _isSelectionOnList;

        /// <summary>Step-summary text: the pack title plus the selected stack, if any.</summary>
        [ObservableProperty] private string _selectionSummary;

        [ObservableProperty] private SimLibrary _selectedLibrary;

        [ObservableProperty, NotifyPropertyChangedFor(nameof(IsStackStepDone))]
        private PokerSim _selectedPokerSim;

        [ObservableProperty] private bool _isApplying;

        /// <summary>The facet axes that narrow the packs.</summary>
        public SimPickerFilterModel Filters { get; } = new SimPickerFilterModel();

        /// <summary>Packs matching <see cref="Filters"/>, one cached row per library.</summary>
        public ObservableCollection<PackRowModel> Packs { get; } = new ObservableCollection<PackRowModel>();

        /// <summary>The current filter path, for the step's breadcrumb.</summary>
        public ObservableCollection<string> FilterPath { get; } = new ObservableCollection<string>();

        /// <summary>
        /// Stack options of the selected pack in advanced mode — the selection lives on the sims rather
        /// than on a library, so it's a sibling of <see cref="Packs"/>.
        /// </summary>
        public SelectionGroup<PokerSim> Stacks { get; } = new SelectionGroup<PokerSim>();

        public SimPickerModel()
        {
            Filters.Changed += OnFiltersChanged;
            Stacks.SelectionRequested += option =>
            {
                // A request without a value, such as a cleared choice, raises nothing.
                if (option.HasValue) PokerSimRequested?.Invoke(option.Value);
            };
        }

        /// <summary>The game type axis has a choice made.</summary>
        public bool IsGameTypeStepDone => Filters.GameTypes.SelectedOption != null;

        /// <summary>Players is optional, so it reads done once a choice is made rather than on "all".</summary>
        public bool IsPlayersStepDone => Filters.Players.IsFiltering;

        /// <summary>Reads done once any of the main or advanced sets is narrowed.</summary>
        public bool IsSpecificStepDone => Filters.HasMainSet || Filters.HasAdvancedSet;

        /// <summary>Pack step: the chosen pack is on the pack list (the step summary view).</summary>
        public bool IsPackStepDone => IsSelectionOnList;

        /// <summary>
        /// Stack step (advanced only): The pack is on the list AND a stack has actually been picked.
        /// </summary>
        public bool IsStackStepDone => IsSelectionOnList && SelectedPokerSim != null;

        /// <summary>No player count has been chosen yet.</summary>
        public bool IsAwaitingPlayers => !Filters.Players.IsFiltering;

        /// <summary>True once filters exclude every pack — only meaningful once a player count has been picked.</summary>
        public bool HasNoPacks => Packs.Count == 0 && !IsAwaitingPlayers;

        /// <summary>
        /// For example: 0 gives "0 packs", 1 gives "1 pack", 3 gives "3 packs".
        /// </summary>
        public string PackCountText => Packs.Count == 1 ? "1 pack" : $"{Packs.Count} packs";
        public string ShowPacksText => Packs.Count == 1 ? "Show 1 pack" : $"Show {Packs.Count} packs";

        /// <summary>Raised when the player picks a pack row.</summary>
        public event Action<SimLibrary> LibraryRequested;

        /// <summary>Raised when the player picks a stack option.</summary>
        public event Action<PokerSim> PokerSimRequested;

        /// <summary>Loads the libraries into the filters, which rebuild the pack rows.</summary>
        public void LoadLibraries(IEnumerable<SimLibrary> libraries)
        {
            Filters.LoadLibraries(libraries);
        }

        [RelayCommand]
        private void SelectPack(PackRowModel row)
        {
            // Picks are ignored while a request is in flight, so only one library request runs at
            // a time.
            if (row == null || IsApplying) return;
            LibraryRequested?.Invoke(row.Library);
        }

        [RelayCommand]
        private void SelectPlayers(SelectionOption<int> option)
        {
            // A null parameter leaves the current player choice unchanged.
            if (option is not null) Filters.Players.Selected = option;
        }

        [RelayCommand]
        private void ClearFilters() => Filters.Clear();

        [RelayCommand]
        private void ShowPacks() => IsPackListOpen = true;

        [RelayCommand]
        private void EditFilters() => IsPackListOpen = false;

        /// <summary>
        /// Places the current selection as given; the filters follow a newly selected library, and the
        /// stack options are rebuilt from the library's sims.
        /// </summary>
        public void SetSelection(SimLibrary library, PokerSim pokerSim)
        {
            // Compared by Id, so a different instance of the same library does not move the
            // filters. Passing null clears the selection without touching the filters.
            var libraryChanged = library != null && library.Id != SelectedLibrary?.Id;
            SelectedLibrary = library;
            // Set before ApplySelectionToRows so the summary includes the new stack.
            SelectedPokerSim = pokerSim;
            if (libraryChanged) Filters.Follow(library);
            // Runs whether or not the filters moved, so the highlight and summary always match the
            // arguments.
            ApplySelectionToRows();
            SyncStacks();
        }

        private void OnFiltersChanged()
        {
            // Rows keep Filters.Libraries order. Reusing cached rows means a library shown again
            // is the same object with its selection state.
            var rows = new List<PackRowModel>(Filters.Libraries.Select(GetOrCreateRow));
            ObservableCollectionSync.Apply(Packs, rows);
            ObservableCollectionSync.Apply(FilterPath, Filters.BuildFilterPath());
            ApplySelectionToRows();
            // These computed properties have no backing fields, so each filter change raises them
            // by hand.
            OnPropertyChanged(nameof(IsGameTypeStepDone));
            OnPropertyChanged(nameof(IsPlayersStepDone));
            OnPropertyChanged(nameof(IsSpecificStepDone));
            OnPropertyChanged(nameof(IsAwaitingPlayers));
            OnPropertyChanged(nameof(HasNoPacks));
            OnPropertyChanged(nameof(PackCountText));
            OnPropertyChanged(nameof(ShowPacksText));
        }

        private PackRowModel GetOrCreateRow(SimLibrary library)
        {
            if (_rowsByLibraryId.TryGetValue(library.Id, out var row)) return row;
            row = new PackRowModel(library);
            _rowsByLibraryId[library.Id] = row;
            return row;
        }

        private void ApplySelectionToRows()
        {
            var selectedId = SelectedLibrary?.Id;
            // Runs over every cached row, not only the shown ones, so a row that is filtered out
            // and later shown again carries no stale highlight.
            foreach (var row in _rowsByLibraryId.Values) row.IsSelected = selectedId == row.Library.Id;
            // Holds true when a library is selected but no shown row is that library, so it reads
            // as "hidden from the list". It depends on the loop above having just set every
            // IsSelected flag.
            var inList = SelectedLibrary != null && !Packs.Any(row => row.IsSelected);
            var hiddenByFilter = SelectedLibrary != null
                && Filters.IsSelectedGameType(SelectedLibrary.GameFormatName);
            // All three must hold: selected but not shown, its game type still selected, and a
            // player count chosen.
            IsSelectionHiddenByFilters = inList && hiddenByFilter && !IsAwaitingPlayers;
            IsSelectionOnList = SelectedLibrary != null && !inList;
            // The dictionary lookup cannot miss here: IsSelectionOnList means a row in Packs is
            // selected, and every such row came through GetOrCreateRow.
            SelectionSummary = IsSelectionOnList ? DescribeSelection(_rowsByLibraryId[SelectedLibrary.Id]) : null;
        }

        private string DescribeSelection(PackRowModel row)
        {
            // "0.##" trims trailing zeros: 100 gives "Title · 100bb", 12.5 gives "12.5bb", 33.333
            // gives "33.33bb".
            var stack = SelectedPokerSim != null ? $" · {SelectedPokerSim.BiggestStack:0.##}bb" : "";
            return row.Title + stack;
        }

        private void SyncStacks()
        {
            // Outside advanced mode the options are left as they are. OnShowStacksChanged rebuilds
            // them when the mode turns on. With no library, the options become an empty list.
            if (!ShowStacks) return;
            // Deepest first.
            var sims = SelectedLibrary == null
                ? new List<PokerSim>()
                : SelectedLibrary.PokerSims.OrderByDescending(sim => sim.BiggestStack).ToList();
            Stacks.SetOptions(sims.Select(GetOrCreateStackOption));
            Stacks.SetSelection(SelectedPokerSim);
        }

        private SelectionOption<PokerSim> GetOrCreateStackOption(PokerSim sim)
        {
            if (_stackOptionsBySimId.TryGetValue(sim.Id, out var option)) return option;
            // Uses the same format as the summary, so the option label matches the summary text.
            option = new SelectionOption<PokerSim>(sim, $"{sim.BiggestStack:0.##}bb");
            _stackOptionsBySimId[sim.Id] = option;
            return option;
        }

        partial void OnShowStacksChanged(bool value)
        {
            SyncStacks();
        }

        /// <summary>
        /// Both caches are keyed by Id, so rows and options survive as filters and selection
        /// change.
        /// </summary>
        private readonly Dictionary<Guid, PackRowModel> _rowsByLibraryId = new Dictionary<Guid, PackRowModel>();
        private readonly Dictionary<Guid, SelectionOption<PokerSim>> _stackOptionsBySimId = new Dictionary<Guid, SelectionOption<PokerSim>>();
    }
}

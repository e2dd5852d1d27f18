/*
 * Drives a cascading filter menu for choosing poker sims: a set of sim libraries is loaded and
 * grouped into game-format categories, and each selection narrows the options offered by the
 * selections after it. Every option list and selection is a generated observable property, so the
 * view binds to them and each assignment raises a change notification. The constructor wires two
 * reactive paths. A game-format change resets the other selections at once, while changes to the
 * remaining selections are combined, deduplicated, throttled and marshalled before FilterChanged
 * rebuilds the lists in a fixed order. Dispose tears these subscriptions down.
 */
namespace Belrirel.AvaloniaControls;

using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.AvaloniaControls.Utilities;
using Belrirel.Core.Sims.Models;
using Poker.Enums;
using R3;

#pragma warning disable CA1416

/// <summary>
/// This is basically a ViewModel used by the filter menu in the sim picker view.
/// </summary>
public partial class SimPickerState : ObservableObject, IDisposable
{
    /// <summary>
    /// Distinct game-format names from the loaded libraries, ordered by LoadSimLibraries;
    /// FilterChanged forces SelectedGameFormat back into this list.
    /// </summary>
    [ObservableProperty]
    private ObservableCollection<string> _gameFormatCategories = new();

    [ObservableProperty]
    private string _selectedGameFormat;

    [ObservableProperty]
    private ObservableCollection<SelectionOption<int>> _availableTableSizes = new();

    [ObservableProperty]
    private SelectionOption<int> _selectedTableSize;

    [ObservableProperty]
    private ObservableCollection<SelectionOption<float>> _availableAnteTypes = new();

    [ObservableProperty]
    private SelectionOption<float> _selectedAnteType;

    [ObservableProperty]
    private ObservableCollection<SelectionOption<StraddleType>> _availableStraddleTypes = new();

    [ObservableProperty]
    private SelectionOption<StraddleType> _selectedStraddleType;

    [ObservableProperty]
    private ObservableCollection<string> _availableStackSymmetryTypes = new();

    [ObservableProperty]
    private string _selectedStackSymmetryType;

    [ObservableProperty]
    private ObservableCollection<SelectionOption<string>> _availableBetSizeConfigTypes = new();

    [ObservableProperty]
    private SelectionOption<string> _selectedBetSizeConfigType;

    [ObservableProperty]
    private ObservableCollection<SelectionOption<string>> _availableRakeTypes = new();

    [ObservableProperty]
    private SelectionOption<string> _selectedRakeType;

    [ObservableProperty]
    private ObservableCollection<SimLibrary> _availableSimLibraries = new();

    [ObservableProperty]
    private SimLibrary _selectedSimLibrary;

    /// <summary>
    /// Stack options for the current filters; each option wraps one sim and shows that sim's
    /// formatted starting stacks.
    /// </summary>
    [ObservableProperty]
    private ObservableCollection<SelectionOption<PokerSim>> _availableStacks = new();

    /// <summary>
    /// Multi-selection of stack options; if it holds an Any option, FilterChanged applies no stack
    /// test to AvailablePokerSims.
    /// </summary>
    [ObservableProperty]
    private ObservableCollection<SelectionOption<PokerSim>> _selectedStacks = new();

    [ObservableProperty]
    private SelectionOption<PokerSim> _selectedStack;

    [ObservableProperty]
    private ObservableCollection<PokerSim> _availablePokerSims = new();

    [ObservableProperty]
    private ObservableCollection<PokerSim> _selectedPokerSims = new();

    [ObservableProperty]
    private PokerSim _selectedPokerSim;

    /// <summary>
    /// When true, FilterChanged builds no stack options and the picker stops at library level.
    /// </summary>
    [ObservableProperty]
    private bool _libraryOnlySelectionMode;

    /// <summary>
    /// Set for the duration of FilterChanged so that a call arriving while a pass is already
    /// running returns at once.
    /// </summary>
    private bool _isFiltering;
    /// <summary>
    /// Holds both constructor subscriptions so Dispose can end them together.
    /// </summary>
    private readonly CompositeDisposable _subscriptions = new();
    /// <summary>
    /// Full set from the last LoadSimLibraries call; every category and option list is derived from
    /// it.
    /// </summary>
    private readonly List<SimLibrary> _allSimLibraries = [];
    /// <summary>
    /// Built with this instance and passed to FilterMany so each option list can be narrowed by the
    /// selections above it.
    /// </summary>
    private readonly SimFilters _filters;

    /// <summary>
    /// This is basically a ViewModel used by the filter menu in the sim picker view.
    /// </summary>
    public SimPickerState()
    {
        _filters = new(this);

        // Subscribed directly, without throttling, so ResetFilters runs synchronously inside the
        // setter; the nulls it assigns then flow into the combined stream below and trigger a
        // filter pass.
        this.ObservePropertyChanged(x => x.SelectedGameFormat)
            .Subscribe(_ => GameFormatChanged())
            .DisposeWith(_subscriptions);

        // CombineLatest emits only after every source has produced a value, then again whenever
        // any of them changes, always carrying the latest value of each.
        var filterSelections = this.ObservePropertyChanged(x => x.LibraryOnlySelectionMode)
            .CombineLatest(
                this.ObservePropertyChanged(x => x.SelectedTableSize),
                this.ObservePropertyChanged(x => x.SelectedStraddleType),
                this.ObservePropertyChanged(x => x.SelectedAnteType),
                this.ObservePropertyChanged(x => x.SelectedRakeType),
                this.ObservePropertyChanged(x => x.SelectedBetSizeConfigType),
                this.ObservePropertyChanged(x => x.SelectedSimLibrary),
                (a, b, c, d, e, f, g) => (a, b, c, d, e, f, g));

        // SelectedStacks is observed as a property, so only assigning a new collection emits;
        // adding or removing items in place does not.
        var stackSelections = this.ObservePropertyChanged(x => x.SelectedStack)
            .CombineLatest(
                this.ObservePropertyChanged(x => x.SelectedStacks),
                (a, b) => (a, b));

        // DistinctUntilChanged compares the nested value tuples component by component, so
        // re-assigning equal values skips a pass. ThrottleLast keeps only the last emission in
        // each 10 ms window, collapsing the bursts of assignments made by FilterChanged and
        // ResetFilters. Results are delivered on the synchronization context that was current when
        // the constructor ran, so FilterChanged runs there.
        filterSelections
            .CombineLatest(stackSelections, (a, b) => (a, b))
            .DistinctUntilChanged()
            .ThrottleLast(TimeSpan.FromMilliseconds(10))
            .ObserveOnCurrentSynchronizationContext()
            .Subscribe(_ => FilterChanged())
            .DisposeWith(_subscriptions);
    }

    /// <summary>
    /// Sets the library that this picker will defer to when already having had values selected.
    /// </summary>
    public void LoadSimLibraries(IEnumerable<SimLibrary> simLibraries)
    {
        // Replaces the whole library set rather than merging into it.
        _allSimLibraries.Clear();
        _allSimLibraries.AddRange(simLibraries);

        // GroupBy followed by Key yields each distinct game-format name once.
        var categoryNames = _allSimLibraries
            .GroupBy(l => l.GameFormatName)
            .Select(g => g.Key);

        // Checks run in this order with case-sensitive Contains, so a name containing both "Cash"
        // and "MTT" ranks 1, and a lowercase "cash" falls through to 5.
        int PopularityRank(string name)
        {
            if (name.Contains("Cash"))
            {
                return 1;
            }
            if (name.Contains("MTT"))
            {
                return 2;
            }
            if (name.Contains("HU SnG"))
            {
                return 3;
            }
            if (name.Contains("Spins"))
            {
                return 4;
            }

            return 5;
        }

        // Example: "Spins", "Cash 6max" and "Custom" come out as "Cash 6max" (rank 1), "Spins"
        // (rank 4), "Custom" (rank 5); ties within a rank are broken by the default string
        // ordering.
        GameFormatCategories = categoryNames
            .OrderBy(PopularityRank)
            .ThenBy(x => x)
            .ToNewObservableCollectionIfChangedFromPreexisting(GameFormatCategories);
        // Yields null when no libraries were loaded. If this changes the format, the
        // SelectedGameFormat subscription resets the other selections.
        SelectedGameFormat = GameFormatCategories.FirstOrDefault();
    }

    /// <summary>
    /// Called when the game format changes to reset all other selections.
    /// </summary>
    public void GameFormatChanged()
    {
        ResetFilters();
    }

    /// <summary>
    /// Resets all filter selections to null.
    /// </summary>
    private void ResetFilters()
    {
        // Only assignments that change a value raise a notification. SelectedStackSymmetryType and
        // SelectedPokerSim are not in the filter stream, so clearing them does not by itself start
        // a filter pass. SelectedStacks is left untouched here.
        SelectedTableSize = null;
        SelectedStraddleType = null;
        SelectedAnteType = null;
        SelectedStackSymmetryType = null;
        SelectedBetSizeConfigType = null;
        SelectedRakeType = null;
        SelectedSimLibrary = null;
        SelectedStack = null;
        SelectedPokerSim = null;
    }

    /// <summary>
    /// Returns libraries for the currently selected category.
    /// </summary>
    private IEnumerable<SimLibrary> GetCurrentCategoryLibraries()
    {
        // Without a format no library matches, so an empty sequence is returned.
        if (string.IsNullOrEmpty(SelectedGameFormat))
        {
            return [];
        }

        // The query is lazy and reads SelectedGameFormat when enumerated, which is why
        // FilterChanged materializes it with ToList before reusing it.
        return _allSimLibraries
            .Where(l => l.GameFormatName == SelectedGameFormat);
    }

    /// <summary>
    /// Filters available options based on current selection.
    /// </summary>
    private void FilterChanged()
    {
        if (_isFiltering)
        {
            return;
        }

        // The flag is cleared in the finally block, so an early return or an exception still lets
        // the next pass run.
        try
        {
            _isFiltering = true;

            // If this assignment changes the format, the synchronous GameFormatChanged
            // subscription clears the single-value selections before the cascade below reads them.
            SelectedGameFormat = GameFormatCategories.FirstIfNotContained(SelectedGameFormat);

            // With no categories loaded, the option lists are left as they were.
            if (string.IsNullOrEmpty(SelectedGameFormat))
            {
                return;
            }

            // Each step below draws from this one snapshot, narrowed by every selection made in
            // the steps before it.
            var categoryLibraries = GetCurrentCategoryLibraries().ToList();

            // Table Size
            AvailableTableSizes = categoryLibraries
                .Select(l => l.TableSize)
                .Distinct()
                .OrderByDescending(x => x)
                .Select(x => new SelectionOption<int>(x))
                .Prepend(new SelectionOption<int>(SelectionOptionKind.Any))
                .ToNewObservableCollectionIfChangedFromPreexisting(AvailableTableSizes);
            // Table sizes are sorted largest first with an Any option prepended; libraries of size
            // 6 and 9 give Any, 9, 6.
            SelectedTableSize = AvailableTableSizes.FirstIfNotContained(SelectedTableSize);


            // Ante Type
            AvailableAnteTypes = categoryLibraries
                .FilterMany(_filters.TableSize)
                .Select(l => l.AntePercent)
                .Distinct()
                .Select(x => new SelectionOption<float>(x))
                .Prepend(new SelectionOption<float>(SelectionOptionKind.Any))
                .ToNewObservableCollectionIfChangedFromPreexisting(AvailableAnteTypes);
            // Ante values are not sorted, so after Any they follow the order in which the
            // libraries first show them.
            SelectedAnteType = AvailableAnteTypes.FirstIfNotContained(SelectedAnteType);

            // Straddle Type
            AvailableStraddleTypes = categoryLibraries
                .FilterMany(_filters.TableSize, _filters.Ante)
                .Select(l => l.StraddleType)
                .Distinct()
                .Select(x => new SelectionOption<StraddleType>(x, TextFormatters.FormatStraddleType(x)))
                .Prepend(new SelectionOption<StraddleType>(SelectionOptionKind.Any))
                .ToNewObservableCollectionIfChangedFromPreexisting(AvailableStraddleTypes);
            SelectedStraddleType = AvailableStraddleTypes.FirstIfNotContained(SelectedStraddleType);

            // Rake Type
            AvailableRakeTypes = categoryLibraries
                .FilterMany(_filters.TableSize, _filters.Ante, _filters.Straddle)
                .Select(l => l.RakeName)
                .Distinct()
                .Select(x => new SelectionOption<string>(x, TextFormatters.FormatRakeName(x)))
                .Prepend(new SelectionOption<string>(SelectionOptionKind.Any))
                .ToNewObservableCollectionIfChangedFromPreexisting(AvailableRakeTypes);
            SelectedRakeType = AvailableRakeTypes.FirstIfNotContained(SelectedRakeType);

            // Bet Size Config
            AvailableBetSizeConfigTypes = categoryLibraries
                .FilterMany(
                    _filters.TableSize,
                    _filters.Ante,
                    _filters.Straddle,
                    _filters.Rake)
                .Select(l => l.PostflopSizeConfigName)
                .Distinct()
                .Select(x => new SelectionOption<string>(x))
                .Prepend(new SelectionOption<string>(SelectionOptionKind.Any))
                .ToNewObservableCollectionIfChangedFromPreexisting(AvailableBetSizeConfigTypes);
            SelectedBetSizeConfigType = AvailableBetSizeConfigTypes.FirstIfNotContained(SelectedBetSizeConfigType);

            // Sim Library
            AvailableSimLibraries = categoryLibraries
                .FilterMany(
                    _filters.TableSize,
                    _filters.Ante,
                    _filters.Straddle,
                    _filters.Rake,
                    _filters.BetSize)
                .ToNewObservableCollectionIfChangedFromPreexisting(AvailableSimLibraries);
            // Libraries themselves are offered only after all five option filters above have been
            // applied.
            SelectedSimLibrary = AvailableSimLibraries.FirstIfNotContained(SelectedSimLibrary);

            // Library-only mode skips building stack options: the stack list is emptied in place
            // and the single stack selection cleared.
            if (LibraryOnlySelectionMode)
            {
                AvailableStacks.Clear();
                SelectedStack = null;

                // Poker Sim
                AvailablePokerSims = AvailableSimLibraries
                    .FilterMany(
                        _filters.TableSize,
                        _filters.Ante,
                        _filters.Straddle,
                        _filters.Rake,
                        _filters.BetSize,
                        _filters.SimLibrary)
                    .SelectMany(l => l.PokerSims)
                    .Where(x => SelectedStack is { HasValue: true } && TextFormatters.FormatStacks(x.StartingStacksInBb) == SelectedStack.DisplayText)
                    .ToNewObservableCollectionIfChangedFromPreexisting(AvailablePokerSims);
                SelectedPokerSim = AvailablePokerSims.FirstIfNotContained(SelectedPokerSim);
            }
            else
            {
                // Available Stacks
                AvailableStacks = categoryLibraries
                    .FilterMany(
                        _filters.TableSize,
                        _filters.Ante,
                        _filters.Straddle,
                        _filters.Rake,
                        _filters.BetSize,
                        _filters.SimLibrary)
                    .SelectMany(l => l.PokerSims)
                    .OrderByDescending(s => s.StartingStacksInBb.First())
                    .Select(sim => new SelectionOption<PokerSim>(sim, TextFormatters.FormatStacks(sim.StartingStacksInBb)))
                    .ToNewObservableCollectionIfChangedFromPreexisting(AvailableStacks);
                // Stacks are ordered by each sim's first starting stack, descending, so a sim at
                // 100 bb precedes one at 40 bb; First() requires every sim to have at least one
                // stack. The fallback picks the first option, or null when there is none.
                SelectedStack = AvailableStacks.FirstIfNotContained(SelectedStack) ?? AvailableStacks.FirstOrDefault();

                // Selected Stacks
                SelectedStacks = SelectedStacks
                    .ConstrainToAvailable(AvailableStacks)
                    .ToNewObservableCollectionIfChangedFromPreexisting(SelectedStacks);

                // Poker Sim
                var hasAnySelected = SelectedStacks.Any(x => x.Kind == SelectionOptionKind.Any);

                // An Any entry in SelectedStacks turns off the stack test. Otherwise a sim is kept
                // when its formatted stacks text equals the display text of some selected valued
                // option, so matching is by text rather than by the option's sim. With nothing
                // selected the predicate matches no sim.
                AvailablePokerSims = AvailableSimLibraries
                    .FilterMany(
                        _filters.TableSize,
                        _filters.Ante,
                        _filters.Straddle,
                        _filters.Rake,
                        _filters.BetSize,
                        _filters.SimLibrary)
                    .SelectMany(l => l.PokerSims)
                    .WhereIf(
                        !hasAnySelected,
                        x =>
                        {
                            return SelectedStacks.Any(stack =>
                                stack.HasValue
                                && TextFormatters.FormatStacks(x.StartingStacksInBb) == stack.DisplayText);
                        })
                    .ToNewObservableCollectionIfChangedFromPreexisting(AvailablePokerSims);
            }
        }
        finally
        {
            _isFiltering = false;
        }
    }

    /// <inheritdoc />
    public void Dispose()
    {
        // A second call returns here, so disposing twice has no further effect.
        if (_subscriptions.IsDisposed)
        {
            return;
        }

        _subscriptions.Dispose();
        // Tells the runtime that no finalizer needs to run for this instance.
        GC.SuppressFinalize(this);
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaControls.Utilities;
using Belrirel.Core.Sims.Models;
using Poker.Enums;

namespace Belrirel.Ui.Features.SimPicker;

/// <summary>
/// The filter dock's heart. It is wired into every axis's <see cref="ISimPickerFilterAxis.SelectionChanged"/>
/// event and recomputes on every change. The axes cascade: each axis's <c>Values</c> are the distinct
/// SimLibrary values that match the selected game type and every axis above it. The result is
/// <see cref="Libraries"/>, the filtered list.
/// </summary>
public sealed partial class SimPickerFilterModel : ObservableObject
{
    /// <summary>Rake/Ante/Straddle/FlopCoverage, in the order the strip lays them out.</summary>
    public IReadOnlyList<ISimPickerFilterAxis> MainAxes { get; }

    /// <summary>RfiSize/Flats/BvbLimps/Room.</summary>
    public IReadOnlyList<ISimPickerFilterAxis> AdvancedAxes { get; }

    private readonly List<SimLibrary> _allLibraries = new();

    private bool _isRecomputing;
    private bool _isRecomputeQueued;

    public SimPickerFilterModel()
    {
        // Resets Players too, because player counts differ per game type.
        GameTypes.SelectionRequested += _ => OnGameTypeChanged();
        MainAxes = new ISimPickerFilterAxis[] { Rake, Ante, Straddle, FlopCoverage };
        AdvancedAxes = new ISimPickerFilterAxis[] { RfiSize, Flats, BvbLimps, Room };

        RfiSize.SetValues(PlaceholderPackData.RfiSizes);
        Flats.SetValues(PlaceholderPackData.Flats);
        BvbLimps.SetValues(PlaceholderPackData.BvbLimps);
        Room.SetValues(PlaceholderPackData.Rooms);

        // Subscribed last, so the SetValues calls above run before any axis is hooked to
        // Recompute.
        foreach (var axis in AllAxes)
            axis.SelectionChanged += Recompute;
    }

    // --- the state -----------------------------------------------------------------------------------

    /// <summary>The game types dropdown; changing it resets every axis.</summary>
    public SelectionGroup<string> GameTypes { get; } = new();

    /// <summary>Always shown, ahead of the main axes.</summary>
    public SimPickerFilterAxis<int> Players { get; } =
        new("Players", value => $"{value} players");

    // A string keyed on RakeName, so the selected value compares exactly with each library's own.
    public SimPickerFilterAxis<string> Rake { get; } = new("Rake", text => $"{text} rake");

    /// <summary>Filters on AntePercent; the crumb reads "No ante" for a zero ante.</summary>
    public SimPickerFilterAxis<float> Ante { get; } =
        new("Ante", text => FormatCrumb(text, "ante"));

    // The crumb reads "<value> straddle", or "No straddle" for "None".
    public SimPickerFilterAxis<StraddleType> Straddle { get; } =
        new("Straddle", text => FormatCrumb(text, "straddle"));

    /// <summary>Has no crumb text, so it never shows in the filter path.</summary>
    public SimPickerFilterAxis<PackCoverage> FlopCoverage { get; } =
        new("Flop coverage");

    public SimPickerFilterAxis<string> RfiSize { get; } =
        new("RFI size", value => $"{value} RFI");

    public SimPickerFilterAxis<string> Flats { get; } =
        new("Flats", value => $"Flats: {value}");

    public SimPickerFilterAxis<string> BvbLimps { get; } =
        new("BvB limps", value => $"BvB limps: {value}");

    public SimPickerFilterAxis<string> Room { get; } = new("Room");

    /// <summary>All axes, in extraction order: Players, Rake, Ante, Straddle, FlopCoverage, RfiSize, Flats, BvbLimps, Room.</summary>
    private IEnumerable<ISimPickerFilterAxis> AllAxes => new ISimPickerFilterAxis[]
        { Players, Rake, Ante, Straddle, FlopCoverage, RfiSize, Flats, BvbLimps, Room };

    /// <summary>Main and advanced filters set — the Filters button's number.</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasActiveFilters))]
    private int _activeFilterCount;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasMainSet))]
    private int _mainSetCount;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasAdvancedSet))]
    private int _advancedSetCount;

    public bool HasActiveFilters => ActiveFilterCount > 0;
    public bool HasMainSet => MainSetCount > 0;
    public bool HasAdvancedSet => AdvancedSetCount > 0;

    /// <summary>The filtered-library list — resolved on every recompute, empty until the Players axis picks a value.</summary>
    public IReadOnlyList<SimLibrary> Libraries { get; private set; } = [];

    /// <summary>
    /// Fires after every recompute, once any recompute requested while it was running has also run.
    /// </summary>
    public event Action? Changed;

    /// <summary>Stores the libraries, excluding retired ones, fills the game types and recomputes.</summary>
    public void LoadLibraries(IEnumerable<SimLibrary> libraries)
    {
        _allLibraries.Clear();
        // Retired libraries are dropped before game types are collected, so a format with only
        // retired libraries is never offered.
        _allLibraries.AddRange(libraries.Where(library => !library.IsRetired));
        // Game types are ordered by their rank, then by name.
        var gameFormatNames = _allLibraries
            .Select(library => library.GameFormatName).Distinct()
            .OrderBy(PackLabels.GameFormatRank)
            .ThenBy(name => name)
            .ToList();
        GameTypes.SetOptions(gameFormatNames.Select(
            name => new SelectionOption<string>(name, PackLabels.GameFormat(name))));
        // Default to the first game type on load.
        if (GameTypes.SelectedOption is null && gameFormatNames.Count > 0)
            GameTypes.SetSelection(gameFormatNames[0]);
        Recompute();
    }

    /// <summary>True when <paramref name="gameFormatName"/> is the game type the dropdown currently selects.</summary>
    public bool IsSelectedGameType(string gameFormatName) =>
        GameTypes.SelectedOption is { } selected && selected.HasValue && selected.Value == gameFormatName;

    /// <summary>
    /// Moves the filters onto the given library: switches the game type first when it differs (resetting
    /// every axis), then selects the library's player count. When the library is still not among
    /// <see cref="Libraries"/>, every axis is reset and only the player count is selected again.
    /// </summary>
    public void Follow(SimLibrary library)
    {
        if (!IsSelectedGameType(library.GameFormatName))
        {
            GameTypes.SetSelection(library.GameFormatName);
            ResetAxes();
            // The recompute refills Players with the new format's counts before the player count
            // is selected below.
            Recompute();
        }
        if (Players.Current != library.TableSize)
        {
            Players.Select(library.TableSize);
            Recompute();
        }
        // When the library survives the current filters, they are kept as they are.
        if (Libraries.Any(candidate => candidate.Id == library.Id))
            return;
        // Otherwise every filter is dropped. The reset also clears Players, so the count is
        // selected again.
        ResetAxes();
        Players.Select(library.TableSize);
        Recompute();
    }

    /// <summary>The "Clear filters" button's whole body: resets every main and advanced axis; Players is kept.</summary>
    public void Clear()
    {
        // Players is not reset, because Libraries stays empty without a player count.
        foreach (var axis in MainAxes.Concat(AdvancedAxes))
            axis.Reset();
        Recompute();
    }

    private void ResetAxes()
    {
        foreach (var axis in AllAxes)
            axis.Reset();
    }

    /// <summary>
    /// The path strip's crumb list: the selected game type's <c>DisplayText</c>, then every axis's
    /// <c>CrumbText</c> in extraction order; axes without crumb text are skipped.
    /// </summary>
    public IReadOnlyList<string> BuildFilterPath()
    {
        var crumbs = new List<string>();
        if (GameTypes.SelectedOption is { } gameTypeOption)
        {
        crumbs.Add(gameTypeOption.DisplayText);
        }
        var activeAxes = new[] { (ISimPickerFilterAxis)Players }
            .Concat(MainAxes)
            .Concat(AdvancedAxes);
        // Axes with no crumb text, such as FlopCoverage and Room, yield null and are dropped here.
        crumbs.AddRange(activeAxes.Select(axis => axis.CrumbText).OfType<string>());
        return crumbs;
    }

    private void OnGameTypeChanged()
    {
        ResetAxes();
        Recompute();
    }

    /// <summary>
    /// Runs <see cref="RunPass"/>. A recompute requested while a pass is running is queued and run right
    /// after it; <see cref="Changed"/> fires once all passes are done.
    /// </summary>
    public void Recompute()
    {
        // Selecting a value inside RunPass, such as the automatic player count, raises
        // SelectionChanged and re-enters here. The flag turns that nested call into a queued pass
        // instead of recursion.
        if (_isRecomputing)
        {
            _isRecomputeQueued = true;
            return;
        }
        _isRecomputing = true;
        try
        {
            // The loop repeats until a pass finishes without queuing another. Each pass sees the
            // selections the previous one made.
            do
            {
                _isRecomputeQueued = false;
                RunPass();
            } while (_isRecomputeQueued);
        }
        finally
        {
            // Cleared in finally so that a throwing pass does not block every later Recompute.
            // Changed is skipped in that case.
            _isRecomputing = false;
        }
        // Raised after the flag is cleared, so a handler that calls Recompute starts a full new
        // run rather than a queued pass.
        Changed?.Invoke();
    }

    /// <summary>
    /// The cascade: the libraries of the selected game type are narrowed axis by axis (Players, Rake,
    /// Ante, Straddle, FlopCoverage); each axis's values come from what the axes above it left. A single
    /// player count is selected automatically.
    /// </summary>
    private void RunPass()
    {
        // A missing selection, or an option without a value, empties every cascading axis and the
        // library list.
        if (GameTypes.SelectedOption is not { HasValue: true } selectedFormat)
        {
            ClearAxisValues();
            return;
        }
        var formatFiltered = _allLibraries.Where(library => library.GameFormatName == selectedFormat.Value).ToList();
        // Player counts are offered in ascending order.
        var distinctPlayerCounts = formatFiltered.Select(library => library.TableSize).Distinct().Order().ToList();
        Players.SetValues(distinctPlayerCounts);
        // A selection is made only when exactly one count exists and none is chosen yet. The
        // Select re-enters Recompute, which queues one more pass with Players set.
        if (distinctPlayerCounts is { Count: 1 } && !Players.IsFiltering)
            Players.Select(distinctPlayerCounts[0]);

        var playerFiltered = formatFiltered.WhereIfNotNullOrAny(Players.Current, library => library.TableSize == Players.Current!.Value).ToList();
        Rake.SetValues(playerFiltered.Select(library => library.RakeName).Distinct(),
            TextFormatters.FormatRakeName);
        // Each axis offers only values present in the previous step's list. For example, Rake
        // lists only rakes that exist for the chosen player count.
        var rakeFiltered = playerFiltered.WhereIfNotNullOrAny(Rake.Current, library => library.RakeName == Rake.Current!.Value).ToList();

        Ante.SetValues(rakeFiltered.Select(library => library.AntePercent).Distinct().OrderBy(ante => ante), FormatAnte);
        // The difference is below float.Epsilon only when it is zero, so this is an exact match.
        // The offered values come from the libraries' own AntePercent.
        var anteFiltered = rakeFiltered.WhereIfNotNullOrAny(Ante.Current, library =>
            Math.Abs(library.AntePercent - Ante.Current!.Value) < float.Epsilon).ToList();

        Straddle.SetValues(anteFiltered.Select(library => library.StraddleType).Distinct(), TextFormatters.FormatStraddleType);
        var straddleFiltered = anteFiltered.WhereIfNotNullOrAny(Straddle.Current, library =>
            library.StraddleType == Straddle.Current!.Value).ToList();
        // Coverage values are ordered by PackCoverage's own ordering.
        FlopCoverage.SetValues(straddleFiltered.Select(library => PackLabels.Coverage(library)).Distinct().Order(),
            PackLabels.Coverage);
        var coverageFiltered = straddleFiltered.WhereIfNotNullOrAny(FlopCoverage.Current, library =>
            PackLabels.Coverage(library) == FlopCoverage.Current!.Value).ToList();

        // No libraries until a Players value is chosen.
        Libraries = Players.IsFiltering ? [.. coverageFiltered] : [];
        CountActiveFilters();
    }

    /// <summary>Counts the set axes separately for the main and the advanced strip, and in total.</summary>
    private void CountActiveFilters()
    {
        // Players is left out of every count, so an automatically chosen player count never shows
        // on the Filters button.
        MainSetCount = MainAxes.Count(axis => axis.IsFiltering);
        AdvancedSetCount = AdvancedAxes.Count(axis => axis.IsFiltering);
        ActiveFilterCount = MainSetCount + AdvancedSetCount;
    }

    private void ClearAxisValues()
    {
        Players.SetValues([]);
        Rake.SetValues([]);
        Ante.SetValues([]);
        Straddle.SetValues([]);
        FlopCoverage.SetValues([]);
        // The advanced axes keep their values, because only the cascading axes depend on the game
        // type.
        Libraries = [];
        CountActiveFilters();
    }

    /// <summary>
    /// "None" reads as "No ante"/"No straddle" on the chip; every other value reads "<value> <noun>".
    /// </summary>
    private static string FormatCrumb(string text, string noun) =>
        text == "None" ? $"No {noun}" : $"{text} {noun}";

    /// <summary>
    /// Zero or negative ante yields "None", which FormatCrumb turns into "No ante". Otherwise
    /// trailing zeros are dropped: 10 gives "10", 12.5 gives "12.5" and 0.125 gives "0.13".
    /// </summary>
    private static string FormatAnte(float antePercent) => antePercent <= 0
        ? "None"
        : $"{antePercent:0.##}";
}

/*
 * Holds one player's range for the hand matrix: weights per combo and per combo group, optional
 * equity and EV heatmaps, and a strategy with its colors. The short constructor derives group
 * weights from combo weights through PokerHelper and leaves Strategy, StrategyColors and
 * StrategyBrushes null. The full constructor copies every collection it receives and builds one
 * brush per color. The two normalizing getters scale weights so the largest becomes 1. They fill a
 * private cache on first use and hand out a fresh copy on each call.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Belrirel.Ui.Shared.RangeViews;
using Belrirel.Ui.Shared.UserConfiguration.Options;
using BetSizeDisplayMode = Belrirel.Core.Shared.BetSizeDisplayMode;
using Belrirel.Core.SimBrowser;
using CommunityToolkit.Mvvm.ComponentModel;
using Poker;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.AvaloniaControls.RangeViews;

public class PlayerRangeDisplayModel : ObservableObject
{
    public MatrixDisplayMode DisplayMode { get; set; }
    public BetSizeDisplayMode BetSizeDisplayMode { get; set; }
    public float BbInChips { get; set; }
    public Dictionary<string, float> ComboGroupRangeWeights { get; }
    /// <summary>
    /// This can be replaced after construction, but a cache that GetNormalizedComboRangeWeights has
    /// already filled keeps the old scaled values.
    /// </summary>
    public Dictionary<string, float> ComboRangeWeights { get; set; }
    private readonly Dictionary<string, float> _normalizedComboGroupRangeWeights = [];
    private readonly Dictionary<string, float> _normalizedComboRangeWeights = [];
    public Dictionary<string, float>? ComboGroupEquityHeatmap { get; init; }
    public Dictionary<string, float>? ComboEquityHeatmap { get; init; }
    public Dictionary<string, float>? ComboGroupEvHeatmap { get; init; }
    public Dictionary<string, float>? ComboEvHeatmap { get; init; }
    public ReadOnlyCollection<PlayerActionOption> Strategy { get; }
    public ReadOnlyCollection<Color> StrategyColors { get; }
    public ReadOnlyCollection<IBrush> StrategyBrushes { get; }
    public IBrush MatrixTextBrush { get; init; } = Brushes.White;

    public PlayerRangeDisplayModel(Dictionary<string, float> comboRangeWeights)
    {
        this.DisplayMode = MatrixDisplayMode.Strategy;
        // Copying means later edits to the caller's dictionary do not reach this model.
        this.ComboRangeWeights = new Dictionary<string, float>(comboRangeWeights);
        // Only the values go to PokerHelper and the keys are dropped, so the result follows the
        // dictionary's enumeration order.
        var comboGroupWeighgts = PokerHelper.MapComboWeightsToComboGroupNames(comboRangeWeights.Values.ToList());
        this.ComboGroupRangeWeights = new Dictionary<string, float>(comboGroupWeighgts);
    }

    public PlayerRangeDisplayModel(
        MatrixDisplayMode displayMode,
        BetSizeDisplayMode betSizeDisplayMode,
        float bbInChips,
        Dictionary<string, float> comboGroupRangeWeights,
        Dictionary<string, float> comboRangeWeight,
        IEnumerable<PlayerActionOption> strategy,
        IReadOnlyList<Color> strategyColors,
        IBrush matrixTextBrush)
    {
        this.DisplayMode = displayMode;
        this.BbInChips = bbInChips;
        this.BetSizeDisplayMode = betSizeDisplayMode;
        this.ComboGroupRangeWeights = new Dictionary<string, float>(comboGroupRangeWeights);
        this.ComboRangeWeights = new Dictionary<string, float>(comboRangeWeight);
        this.Strategy = new ReadOnlyCollection<PlayerActionOption>(strategy.ToList());
        this.StrategyColors = new ReadOnlyCollection<Color>(strategyColors.ToList());
        // Brush i wraps color i, so StrategyBrushes lines up index for index with StrategyColors.
        this.StrategyBrushes = new ReadOnlyCollection<IBrush>(strategyColors.Select(color => (IBrush)new ImmutableSolidColorBrush(color)).ToList());
        this.MatrixTextBrush = matrixTextBrush;
    }

    public Dictionary<string, float> GetNormalizedComboGroupRangeWeights()
    {
        // Once filled, the cache is returned every time, so later edits to ComboGroupRangeWeights
        // are ignored.
        if (_normalizedComboGroupRangeWeights.Count > 0)
        {
            return _normalizedComboGroupRangeWeights.ToDictionary();
        }
        if (ComboGroupRangeWeights == null)
        {
            return [];
        }
        // Max throws InvalidOperationException when the dictionary is empty.
        var maxWeight = ComboGroupRangeWeights.Values.Max();
        // A maximum of 0 or 1 needs no scaling. A plain copy is returned and nothing is cached, so
        // this check runs again on each call.
        if (maxWeight is 0 or 1)
        {
            return ComboGroupRangeWeights.ToDictionary();
        }

        // Example: a maximum of 0.5 gives a factor of 2, so a weight of 0.25 becomes 0.5 and the
        // maximum becomes 1.
        var normalizationFactor = 1f / maxWeight;
        foreach (var (comboGroupName, weight) in ComboGroupRangeWeights)
        {
            _normalizedComboGroupRangeWeights[comboGroupName] = weight * normalizationFactor;
        }

        return _normalizedComboGroupRangeWeights.ToDictionary();
    }

    /// <summary>
    /// Uses the same caching and scaling rules as the group version, but it has no null guard.
    /// </summary>
    public Dictionary<string, float> GetNormalizedComboRangeWeights()
    {
        if (_normalizedComboRangeWeights.Count > 0)
        {
            return _normalizedComboRangeWeights.ToDictionary();
        }
        
        // This throws on an empty ComboRangeWeights.
        var maxWeight = ComboRangeWeights.Values.Max();
        if (maxWeight is 0 or 1)
        {
            return ComboRangeWeights.ToDictionary();
        }

        var normalizationFactor = 1f / maxWeight;
        foreach (var (comboName, weight) in ComboRangeWeights)
        {
            _normalizedComboRangeWeights[comboName] = weight * normalizationFactor;
        }

        return _normalizedComboRangeWeights.ToDictionary();
    }
}

/*
 * Holds one player's range weights, keyed per combo and per combo group, with the strategy's
 * actions, colors and brushes used to draw a range matrix. The constructors copy the incoming
 * dictionaries and lists, so later changes made by the caller do not reach this model. The two
 * getter methods rescale the weights so the largest becomes 1. Each computes its result once into
 * a private cache and then returns a fresh copy on every call.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.Core.Shared;
using Belrirel.Core.SimBrowser;
using Poker;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.AvaloniaControls.RangeViews;

public class PlayerRangeDisplayModel : ObservableObject
{
    /// <summary>
    /// Cache for GetNormalizedComboGroupRangeWeights; it stays empty until the first call that
    /// actually rescales.
    /// </summary>
    private readonly Dictionary<string, float> _normalizedComboGroupRangeWeights = new();
    /// <summary>
    /// Cache for GetNormalizedComboRangeWeights. Once filled, later replacement of
    /// ComboRangeWeights through its setter does not refresh it.
    /// </summary>
    private readonly Dictionary<string, float> _normalizedComboRangeWeights = new();
    public MatrixDisplayMode DisplayMode { get; set; }
    public BetSizeDisplayMode BetSizeDisplayMode { get; set; }
    public float BbInChips { get; set; }
    public Dictionary<string, float> ComboGroupRangeWeights { get; }
    public Dictionary<string, float> ComboRangeWeights { get; set; }
    public ReadOnlyCollection<PlayerActionOption> Strategy { get; }
    public ReadOnlyCollection<Color> StrategyColors { get; }
    public ReadOnlyCollection<IBrush> StrategyBrushes { get; }
    public IBrush MatrixTextBrush { get; } = Brushes.White;

    /// <summary>
    /// This constructor assigns only the display mode and the weights. Strategy, StrategyColors and
    /// StrategyBrushes stay null, and BbInChips stays 0.
    /// </summary>
    public PlayerRangeDisplayModel(
        Dictionary<string, float> comboRangeWeights
    )
    {
        DisplayMode = MatrixDisplayMode.Played;
        ComboRangeWeights = new(comboRangeWeights);
        // Only the values are passed, in the dictionary's enumeration order, so the group mapping
        // depends on that order and not on the keys.
        var comboGroupRangeWeights = PokerHelper.MapComboWeightsToComboGroupNames(comboRangeWeights.Values.ToList());
        ComboGroupRangeWeights = new(comboGroupRangeWeights);
    }

    public PlayerRangeDisplayModel(
        MatrixDisplayMode displayMode,
        BetSizeDisplayMode betSizeDisplayMode,
        float bbInChips,
        Dictionary<string, float> comboGroupRangeWeights,
        Dictionary<string, float> comboRangeWeight,
        IEnumerable<PlayerActionOption> strategy,
        IReadOnlyList<Color> strategyColors,
        IBrush matrixTextBrush
    )
    {
        DisplayMode = displayMode;
        BbInChips = bbInChips;
        BetSizeDisplayMode = betSizeDisplayMode;
        ComboGroupRangeWeights = new(comboGroupRangeWeights);
        ComboRangeWeights = new(comboRangeWeight);
        Strategy = new(strategy.ToList());
        StrategyColors = new(strategyColors.ToList());
        // One immutable brush is built per color, in the same order, so StrategyBrushes[i] paints
        // StrategyColors[i].
        StrategyBrushes = new(strategyColors.Select<Color, IBrush>(color => new ImmutableSolidColorBrush(color)).ToList());
        MatrixTextBrush = matrixTextBrush;
    }

    public Dictionary<string, float> GetNormalizedComboGroupRangeWeights()
    {
        // A non-empty cache means a previous call already rescaled, so it is copied out instead of
        // recomputed.
        if (_normalizedComboGroupRangeWeights.Count > 0)
        {
            return _normalizedComboGroupRangeWeights.ToDictionary();
        }

        // Max throws on an empty dictionary.
        var maxValue = ComboGroupRangeWeights.Values.Max();

        // A max of 0 cannot be divided by, and a max of 1 is already normalized. Either way a copy
        // of the raw weights is returned and nothing is cached.
        if (maxValue == 0 || maxValue == 1)
        {
            return ComboGroupRangeWeights.ToDictionary();
        }

        // Example: weights {AA: 0.5, KK: 0.25} give max 0.5 and inverse 2, so the result is {AA:
        // 1, KK: 0.5}.
        var inverseMaxValue = 1 / maxValue;
        foreach (var (key, value) in ComboGroupRangeWeights)
        {
            _normalizedComboGroupRangeWeights[key] = value * inverseMaxValue;
        }

        return _normalizedComboGroupRangeWeights.ToDictionary();
    }

    public Dictionary<string, float> GetNormalizedComboRangeWeights()
    {
        if (_normalizedComboRangeWeights.Count > 0)
        {
            return _normalizedComboRangeWeights.ToDictionary();
        }

        // Same steps as the group version: an empty dictionary throws here, and a max of 0 or 1
        // returns an uncached copy.
        var maxValue = ComboRangeWeights.Values.Max();

        if (maxValue == 0 || maxValue == 1)
        {
            return ComboRangeWeights.ToDictionary();
        }

        var inverseMaxValue = 1 / maxValue;
        foreach (var (key, value) in ComboRangeWeights)
        {
            _normalizedComboRangeWeights[key] = value * inverseMaxValue;
        }

        return _normalizedComboRangeWeights.ToDictionary();
    }
}

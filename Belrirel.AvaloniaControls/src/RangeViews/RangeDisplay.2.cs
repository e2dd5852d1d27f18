/*
 * A view model for a poker hand matrix. UpdateFromGameState copies the acting player's combo
 * weights, combo-group weights and action strategy, and can sort the board's combos into made-hand
 * and draw categories. Applyfilters rebuilds the displayed models from those copies each time a
 * filter input changes: hand categories, suit filter, rounding or display mode. It publishes
 * FilteredRangeModel and then either DisplayRangeModel or, when one action is selected, that
 * action's share of the range through ShowRangeView. The base copies are never changed by
 * filtering, so filters can be swapped or cleared without losing data.
 */
using Avalonia;
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;

using Belrirel.Core.Shared;
using Belrirel.Core.SimBrowser;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.UserConfiguration;

using Poker;
using Poker.Enums;
using Poker.HandEvaluation;
using Poker.Solvers.UniversalSolver;


using System;
using System.Collections.Generic;
using System.Linq;

namespace Belrirel.AvaloniaControls.RangeViews;

public partial class RangeDisplay : ObservableObject
{
    [ObservableProperty]
    public partial IBrush MatrixTextBrush { get; set; }
    [ObservableProperty]
    public partial MatrixDisplayMode DisplayMode { get; set; } = MatrixDisplayMode.Range;
    [ObservableProperty]
    public partial Dictionary<MadeHandValue, HashSet<string>> MadeHands { get; set; } = [];
    /// <summary>
    /// The categories the user picked; ApplyHandFilters matches them against the MadeHands and
    /// DrawHands lookup built from the current board.
    /// </summary>
    public List<MadeHandValue> SelectedMadeHands { get; } = [];
    [ObservableProperty]
    public partial Dictionary<DrawHandValue, HashSet<string>> DrawHands { get; set; } = [];
    public List<DrawHandValue> SelectedDrawHands { get; } = [];
    public HandFilterMode CurrentFilterMode { get; private set; }
    [ObservableProperty]
    public partial PlayerRangeDisplayModel BaseRangeModel { get; set; }
    [ObservableProperty]
    public partial PlayerRangeDisplayModel FilteredRangeModel { get; set; }
    [ObservableProperty]
    public partial PlayerRangeDisplayModel DisplayRangeModel { get; set; }


    /// <summary>
    /// The step, in percentage points, that action frequencies are rounded to; 0 turns rounding
    /// off.
    /// </summary>
    private int _roundingFactor = 0;


    [ObservableProperty]
    public partial float BbInChips { get; set; }
    [ObservableProperty]
    public partial BetSizeDisplayMode BetSizeDisplayMode { get; set; }

    [ObservableProperty]
    public partial string ActiveComboGroup { get; set; }
    [ObservableProperty]
    public partial string LockedComboGroup { get; set; }

    /// <summary>
    /// Replaced with fresh copies on each game state update, so later changes to the player object
    /// do not reach the matrix.
    /// </summary>
    public Dictionary<string, float> BaseComboRange { get; private set; } = [];
    public Dictionary<string, float> BaseComboGroupRange { get; private set; } = [];

    [ObservableProperty]
    public partial int SelectedStrategyIndex { get; set; } = -1;
    public IReadOnlyList<PlayerActionOption> BaseStrategy { get; private set; } = Array.Empty<PlayerActionOption>();
    public IReadOnlyList<Color> StrategyColors { get; private set; } = Array.Empty<Color>();
    public List<string> ActionLabels { get; private set; } = [];


    /// <summary>
    /// A copy of the combos passed to UpdateSuitFilter; empty means no suit filter.
    /// </summary>
    private readonly ICollection<string> _suitFilteredCombos = [];
    /// <summary>
    /// The board the current hand categories were computed for, used to skip recomputing them when
    /// the board has not changed.
    /// </summary>
    private readonly List<string> _board = [];

    public RangeDisplay()
    {
        MatrixTextBrush = GetTextBrush();
    }

    /// <summary>
    /// Replaces both selections and the AND/OR mode, then rebuilds the display models at once.
    /// </summary>
    public void UpdateHandFilters(IList<MadeHandValue> madeHandsValues, IList<DrawHandValue> drawHandValues, HandFilterMode filterMode)
    {
        SelectedMadeHands.Clear();
        SelectedMadeHands.AddRange(madeHandsValues);

        SelectedDrawHands.Clear();
        SelectedDrawHands.AddRange(drawHandValues);

        CurrentFilterMode = filterMode;

        Applyfilters();
    }

    public void ClearHandFilters()
    {
        SelectedMadeHands.Clear();
        SelectedDrawHands.Clear();
        Applyfilters();
    }
    /// <summary>
    /// If the acting player cannot be found, it returns early and the previous ranges and models
    /// stay on screen. When isShowingHandCats is false, the old categories are kept and still take
    /// part in filtering.
    /// </summary>
    public void UpdateFromGameState(GameState gameState, bool isShowingHandCats = true)
    {
        // Changing DisplayMode here runs OnDisplayModeChanged, which applies filters to the
        // previous base data before the new data is copied in below.
        DisplayMode = DisplayMode == MatrixDisplayMode.Evs ? MatrixDisplayMode.Range : DisplayMode; // Reset to range view if showing EVs.

        BbInChips = gameState.BbInChips;

        var actionPlayer = gameState.Players.FirstOrDefault(p => p.AbsolutePosition == gameState.ActingPlayerPosition);
        if (actionPlayer == null) return;
        BaseComboRange = new Dictionary<string, float>(actionPlayer.ComboRange);
        BaseComboGroupRange = new Dictionary<string, float>(actionPlayer.ComboGroupRange);
        BaseStrategy = actionPlayer.Strategy.AsReadOnly();
        StrategyColors = GetStrategyColors(BaseStrategy);
        MatrixTextBrush = GetTextBrush();

        BaseRangeModel = new PlayerRangeDisplayModel(
            DisplayMode,
            BetSizeDisplayMode,
            BbInChips,
            BaseComboGroupRange,
            BaseComboRange,
            BaseStrategy,
            StrategyColors,
            MatrixTextBrush);

        if (isShowingHandCats)
        {
            SetHandCategories(gameState.Board);
        }

        Applyfilters();
    }

    /// <summary>
    /// Gives fold and check/call one color each and all-ins their own color. Other bets and raises
    /// get numbered colors by their position among the bet/raise options. All-ins also advance
    /// betIndex, so with options Bet, All-in, Bet the last bet gets the second bet color. The inner
    /// switch has no default arm, so more than nine bet/raise options throw
    /// SwitchExpressionException, and an unparseable setting makes Color.Parse throw.
    /// </summary>
    private IReadOnlyList<Color> GetStrategyColors(IReadOnlyList<PlayerActionOption> strategy)
    {
        int betIndex = 0;
        List<Color> colors = [];
        foreach (var action in strategy)
        {
            string colorHex = action.PlayerAction.Type switch
            {
                ActionType.Fold => UserConfig.Settings.Colors.MatrixColorFold,
                ActionType.Check or ActionType.Call => UserConfig.Settings.Colors.MatrixColorCheckCall,
                ActionType.Bet or ActionType.Raise when action.PlayerAction.IsAllin => UserConfig.Settings.Colors.MatrixColorAllin,
                ActionType.Bet or ActionType.Raise => betIndex switch
                {
                    0 => UserConfig.Settings.Colors.MatrixColorBets1,
                    1 => UserConfig.Settings.Colors.MatrixColorBets2,
                    2 => UserConfig.Settings.Colors.MatrixColorBets3,
                    3 => UserConfig.Settings.Colors.MatrixColorBets4,
                    4 => UserConfig.Settings.Colors.MatrixColorBets5,
                    5 => UserConfig.Settings.Colors.MatrixColorBets6,
                    6 => UserConfig.Settings.Colors.MatrixColorBets7,
                    7 => UserConfig.Settings.Colors.MatrixColorBets8,
                    8 => UserConfig.Settings.Colors.MatrixColorBets9,
                },
            };

            colors.Add(Color.Parse(colorHex));

            if (action.PlayerAction.Type is ActionType.Bet or ActionType.Raise)
            {
                betIndex++;
            }
        }
        return colors;
    }

    static int _gradientCounter = 0;

    /// <summary>
    /// Unlike strategy colors, an unparseable text color setting falls back to black instead of
    /// throwing.
    /// </summary>
    private static IBrush GetTextBrush()
    {
        return Color.TryParse(UserConfig.Settings.Colors.MatrixColorText, out Color color)
            ? new Avalonia.Media.Immutable.ImmutableSolidColorBrush(color)
            : Brushes.Black;
    }

    /// <summary>
    /// Builds a five-stop diagonal gradient from 15% lighter to 15% darker than the base color. The
    /// shared static counter flips the direction on every call: top-left to bottom-right, then the
    /// reverse, and so on.
    /// </summary>
    private static IBrush CreatePopGradient(string baseHex)
    {
        var baseColor = Color.Parse(baseHex);
        var highlight = AdjustBrightness(baseColor, 0.15);
        var highlightSoft = AdjustBrightness(baseColor, 0.08);
        var shadow = AdjustBrightness(baseColor, -0.08);
        var shadowDark = AdjustBrightness(baseColor, -0.15);

        _gradientCounter++;
        int variation = _gradientCounter % 2;

        var gradient = new LinearGradientBrush
        {
            StartPoint = variation == 0
                ? new RelativePoint(0, 0, RelativeUnit.Relative)
                : new RelativePoint(1, 1, RelativeUnit.Relative),
            EndPoint = variation == 0
                ? new RelativePoint(1, 1, RelativeUnit.Relative)
                : new RelativePoint(0, 0, RelativeUnit.Relative)
        };

        gradient.GradientStops = new GradientStops
        {
            new GradientStop(highlight, 0.0),
            new GradientStop(highlightSoft, 0.3),
            new GradientStop(baseColor, 0.5),
            new GradientStop(shadow, 0.7),
            new GradientStop(shadowDark, 1.0)
        };

        return gradient;
    }

    /// <summary>
    /// A positive amount moves each channel toward 255 by that fraction; a negative amount scales
    /// the channel toward 0. For R=100: +0.15 gives 100+155*0.15=123.25, which becomes 123, and
    /// -0.15 gives 100*0.85=85. Alpha is kept.
    /// </summary>
    private static Color AdjustBrightness(Color color, double amount)
    {
        if (amount >= 0)
        {
            return Color.FromArgb(
                color.A,
                (byte)Math.Clamp(color.R + (255 - color.R) * amount, 0, 255),
                (byte)Math.Clamp(color.G + (255 - color.G) * amount, 0, 255),
                (byte)Math.Clamp(color.B + (255 - color.B) * amount, 0, 255));
        }
        else
        {
            double factor = -amount;
            return Color.FromArgb(
                color.A,
                (byte)Math.Clamp(color.R * (1 - factor), 0, 255),
                (byte)Math.Clamp(color.G * (1 - factor), 0, 255),
                (byte)Math.Clamp(color.B * (1 - factor), 0, 255));
        }
    }
    private void SetHandCategories(List<string> boardCards)
    {
        // Clear hand categories if no board cards
        if (!boardCards.Any())
        {
            _board.Clear();
            MadeHands = [];
            DrawHands = [];
            return;
        }

        // Return if board cards have not changed
        if (boardCards.SequenceEqual(_board))
        {
            return;
        }

        _board.Clear();
        _board.AddRange(boardCards);
        // The board cards are joined into one string, for example "AhKd7c", before evaluation.
        var boardEvaluator = BoardEvaluator.GetHandValues(string.Join("", _board));

        // Inverts the evaluator's combo-to-value pairs into value-to-combo sets, so a filter can
        // test membership per selected category.
        Dictionary<MadeHandValue, HashSet<string>> madeHands = [];
        foreach (var (combo, handValue) in boardEvaluator.MadeHandValues)
        {
            if (!madeHands.TryGetValue(handValue, out HashSet<string>? value))
            {
                value = [];
                madeHands[handValue] = value;
            }

            value.Add(combo);
        }
        // A new dictionary is assigned rather than the old one changed, so the generated setter
        // raises a property change.
        MadeHands = madeHands;

        Dictionary<DrawHandValue, HashSet<string>> drawHands = [];
        foreach (var (combo, drawValue) in boardEvaluator.DrawHandValues)
        {
            if (!drawHands.TryGetValue(drawValue, out HashSet<string>? value))
            {
                value = [];
                drawHands[drawValue] = value;
            }

            value.Add(combo);
        }

        DrawHands = drawHands;
    }

    /// <summary>
    /// Index -1 returns to the plain range view. Otherwise each combo's filtered range weight is
    /// multiplied by the chosen action's frequency: a weight of 0.8 and a frequency of 0.5 give
    /// 0.4. This reads FilteredRangeModel, so Applyfilters must already have run with a non-empty
    /// range. Every combo in HandOrder must be a key in both dictionaries.
    /// </summary>
    public void ShowRangeView(int strategyIndex)
    {
        if (strategyIndex == -1)
        {
            SelectedStrategyIndex = -1;
            DisplayMode = MatrixDisplayMode.Range;
            Applyfilters();
            return;
        }

        var comboRange = FilteredRangeModel.ComboRangeWeights;
        var action = FilteredRangeModel.Strategy[strategyIndex];

        var resultRange = new Dictionary<string, float>();
        foreach (var combo in PokerHelper.HandOrder)
        {
            float inRange = comboRange[combo];
            float inAction = action.ComboFrequencies[combo];
            resultRange[combo] = inRange * inAction;
        }

        // The index is set before DisplayMode because the mode change runs Applyfilters, which
        // calls back here only when SelectedStrategyIndex is already at least 0. The second call
        // sets an unchanged mode, which raises no change, so the recursion stops.
        SelectedStrategyIndex = strategyIndex;
        DisplayMode = MatrixDisplayMode.Evs;
        DisplayRangeModel = new PlayerRangeDisplayModel(resultRange);
    }

    public void UpdateSuitFilter(ICollection<string> filteredCombos)
    {
        // The caller's collection is copied, so later changes to it do not affect filtering until
        // this is called again.
        _suitFilteredCombos.Clear();

        foreach (var combo in filteredCombos)
        {
            _suitFilteredCombos.Add(combo);
        }


        Applyfilters();
    }

    public void UpdateRounding(int roundingFactor)
    {
        _roundingFactor = roundingFactor;
        Applyfilters();
    }

    /// <summary>
    /// Works on fresh copies of the base range and strategy, including new frequency and EV
    /// dictionaries, so each filter pass starts from the unfiltered data. Both filters only set
    /// combo weights to zero. Group weights and per-group action frequencies are then recomputed
    /// from the filtered weights. Rounding runs last so it also covers the recomputed group
    /// frequencies.
    /// </summary>
    void Applyfilters()
    {
        if (BaseComboRange.Count == 0) return; // There is no valid range to apply filters to

        var comboRange = new Dictionary<string, float>(BaseComboRange);
        var comboGroupRange = new Dictionary<string, float>(BaseComboGroupRange);
        var strategy = new List<PlayerActionOption>(BaseStrategy.Count);

        foreach (var action in BaseStrategy)
        {
            strategy.Add(new PlayerActionOption
            {
                NodeId = action.NodeId,
                PlayerAction = new PlayerAction(
                    action.PlayerAction.Type,
                    action.PlayerAction.Amount,
                    action.PlayerAction.BbInChips,
                    action.PlayerAction.PercentOfPot,
                    action.PlayerAction.IsAllin),
                ComboFrequencies = action.ComboFrequencies.ToDictionary(),
                ComboGroupFrequencies = action.ComboGroupFrequencies.ToDictionary(),
                ComboEvs = action.ComboEvs.ToDictionary(),
                ComboGroupEvs = action.ComboGroupEvs.ToDictionary(),
            });
        }

        ApplyHandFilters(comboRange);
        ApplySuitFilter(comboRange);
        UpdateComboGroupRange(comboRange, comboGroupRange);
        UpdateStrategy(comboRange, comboGroupRange, strategy);
        ApplyRounding(strategy);

        FilteredRangeModel = new PlayerRangeDisplayModel(
            DisplayMode,
            BetSizeDisplayMode,
            BbInChips,
            comboGroupRange,
            comboRange,
            strategy,
            StrategyColors,
            MatrixTextBrush);

        // In single-action mode, the filtered data is passed through ShowRangeView instead of
        // being shown as the whole range.
        if (DisplayMode == MatrixDisplayMode.Evs && SelectedStrategyIndex >= 0)
        {
            ShowRangeView(SelectedStrategyIndex);
            return;
        }

        DisplayRangeModel = new PlayerRangeDisplayModel(
            DisplayMode,
            BetSizeDisplayMode,
            BbInChips,
            comboGroupRange,
            comboRange,
            strategy,
            StrategyColors,
            MatrixTextBrush);
    }

    /// <summary>
    /// Sets each group to the plain average of its combos' weights. For example, 3 of 6 combos at
    /// 1.0 and the rest at 0 give 0.5. UpdateStrategy later rewrites the groups it iterates with a
    /// different average.
    /// </summary>
    private void UpdateComboGroupRange(Dictionary<string, float> comboRange, Dictionary<string, float> comboGroupRange)
    {
        foreach (var (comboGroup, _) in comboGroupRange)
        {
            var combos = PokerHelper.GetCombosFromComboGroup(comboGroup);
            comboGroupRange[comboGroup] = 0;

            foreach (var combo in combos)
            {
                var freq = comboRange[combo];
                comboGroupRange[comboGroup] += freq / combos.Count;
            }
        }
    }

    /// <summary>
    /// Rounds each frequency to the nearest multiple of the factor in percent. With a factor of 5,
    /// 0.37 becomes 37, then 7.4, then 7, then 35, then 0.35. Math.Round on decimal uses
    /// round-half-to-even, so 7.5 steps would become 8 and 2.5 would become 2. Then each combo's or
    /// group's frequencies across all actions are scaled to sum to 1 when they are off by more than
    /// 0.001. For example, three 0.35 values summing to 1.05 each become about 0.333, which is no
    /// longer on the rounding grid.
    /// </summary>
    private void ApplyRounding(List<PlayerActionOption> strategy)
    {
        if (_roundingFactor == 0) return;

        foreach (var action in strategy)
        {
            foreach (var (key, value) in action.ComboFrequencies)
            {
                var scaled = Math.Round((decimal)(value * 100) / _roundingFactor) * _roundingFactor;
                action.ComboFrequencies[key] = (float)(scaled / 100);
            }

            foreach (var (key, value) in action.ComboGroupFrequencies)
            {
                var scaled = Math.Round((decimal)(value * 100) / _roundingFactor) * _roundingFactor;
                action.ComboGroupFrequencies[key] = (float)(scaled / 100);
            }
        }

        foreach (var combo in strategy.SelectMany(s => s.ComboFrequencies.Keys).Distinct())
        {
            float total = strategy.Sum(s => s.ComboFrequencies.GetValueOrDefault(combo, 0f));
            if (Math.Abs(total - 1f) > 0.001f && total > 0)
            {
                foreach (var action in strategy)
                {
                    if (action.ComboFrequencies.ContainsKey(combo))
                    {
                        action.ComboFrequencies[combo] /= total;
                    }
                }
            }
        }

        foreach (var comboGroup in strategy.SelectMany(s => s.ComboGroupFrequencies.Keys).Distinct())
        {
            float total = strategy.Sum(s => s.ComboGroupFrequencies.GetValueOrDefault(comboGroup, 0f));
            if (Math.Abs(total - 1f) > 0.001f && total > 0)
            {
                foreach (var action in strategy)
                {
                    if (action.ComboGroupFrequencies.ContainsKey(comboGroup))
                    {
                        action.ComboGroupFrequencies[comboGroup] /= total;
                    }
                }
            }
        }
    }

    private void ApplySuitFilter(Dictionary<string, float> comboRange)
    {
        int suitCount = _suitFilteredCombos.Count;
        // Either no filter is set or all 1326 two-card combos are included, so there is nothing to
        // remove.
        if (suitCount == 0 || suitCount == 1326) return;

        var include = new HashSet<string>(_suitFilteredCombos);
        foreach (var (combo, freq) in comboRange)
        {
            comboRange[combo] = include.Contains(combo) ? freq : 0f;
        }
    }

    /// <summary>
    /// Does nothing when no category is selected or there are no categories, such as with an empty
    /// board. In And mode, a combo is kept only if it belongs to at least one selected made-hand
    /// category (when any are selected) and to at least one selected draw category (when any are
    /// selected). In the other mode, it is kept if it belongs to any selected category of either
    /// kind.
    /// </summary>
    private void ApplyHandFilters(Dictionary<string, float> comboRange)
    {
        if ((SelectedMadeHands.Count == 0 && SelectedDrawHands.Count == 0) ||
            (MadeHands.Count == 0 && DrawHands.Count == 0)) return;

        if (CurrentFilterMode == HandFilterMode.And)
        {
            foreach (var (combo, freq) in comboRange)
            {
                if (SelectedMadeHands.Count > 0 &&
                    !SelectedMadeHands.Any(handValue => MadeHands.TryGetValue(handValue, out var handValues) && handValues.Contains(combo)))
                {
                    comboRange[combo] = 0f;
                }
                else if (SelectedDrawHands.Count > 0 &&
                    !SelectedDrawHands.Any(drawValue => DrawHands.TryGetValue(drawValue, out var drawValues) && drawValues.Contains(combo)))
                {
                    comboRange[combo] = 0f;
                }
            }
        }
        else
        {

            foreach (var (combo, freq) in comboRange)
            {
                bool hasMadeHands = SelectedMadeHands.Count == 0 ||
                    SelectedMadeHands.Any(handValue => MadeHands.TryGetValue(handValue, out var handValues) && handValues.Contains(combo));

                bool hasDrawHands = SelectedDrawHands.Count == 0 ||
                    SelectedDrawHands.Any(drawValue => DrawHands.TryGetValue(drawValue, out var drawValues) && drawValues.Contains(combo));

                if (SelectedMadeHands.Count > 0 || SelectedDrawHands.Count > 0)
                {
                    if (!((SelectedMadeHands.Count > 0 &&
                           SelectedMadeHands.Any(handValue => MadeHands.TryGetValue(handValue, out var handValues) && handValues.Contains(combo))) ||
                          (SelectedDrawHands.Count > 0 &&
                           SelectedDrawHands.Any(drawValue => DrawHands.TryGetValue(drawValue, out var drawValues) && drawValues.Contains(combo)))))
                    {
                        comboRange[combo] = 0f;
                    }
                }
            }
        }
    }


    /// <summary>
    /// For each group in ComboGroupOrder, the group weight is the average over only its non-zero
    /// combos. For example, weights of 1, 1 and four zeros give 1.0, not the 0.33 a plain average
    /// would give. Each action's group frequency is weighted by range: frequencies 0.5 and 1.0 on
    /// two combos of weight 1 give 1.5/2 = 0.75. A group whose combos are all filtered out gets 0
    /// for both.
    /// </summary>
    private void UpdateStrategy(
        Dictionary<string, float> comboRange,
        Dictionary<string, float> comboGroupRange,
        List<PlayerActionOption> strategy)
    {

        foreach (var comboGroup in PokerHelper.ComboGroupOrder)
        {
            var combos = PokerHelper.GetCombosFromComboGroup(comboGroup);

            float sumInRange = 0;
            int nonZeroCombos = 0;

            foreach (var combo in combos)
            {
                if (comboRange[combo] > 0)
                {
                    sumInRange += comboRange[combo];
                    nonZeroCombos++;
                }
            }

            sumInRange = nonZeroCombos == 0 ? 0f : sumInRange / nonZeroCombos;
            comboGroupRange[comboGroup] = sumInRange;

            foreach (var action in strategy)
            {
                float contribution = 0f;
                float totalRangeWeight = 0f;

                foreach (var combo in combos)
                {
                    float inAction = action.ComboFrequencies[combo];
                    float inRange = comboRange[combo];

                    contribution += inAction * inRange; // Σ(ComboFreq * RangeFreq)
                    totalRangeWeight += inRange;        // Σ(RangeFreq)
                }

                action.ComboGroupFrequencies[comboGroup] = totalRangeWeight > 0f
                    ? contribution / totalRangeWeight
                    : 0f;
            }
        }
    }

    /// <summary>
    /// Runs only when the value actually changes. Leaving the EV mode clears the action selection,
    /// and every mode change rebuilds the models.
    /// </summary>
    partial void OnDisplayModeChanged(MatrixDisplayMode value)
    {
        if (value != MatrixDisplayMode.Evs)
        {
            SelectedStrategyIndex = -1;
        }

        Applyfilters();
    }
}

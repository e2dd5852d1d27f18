using Avalonia;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.AvaloniaControls.Utilities;
using Belrirel.Ui.Shared.RangeViews;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Shared.UserConfiguration.Options;
using BetSizeDisplayMode = Belrirel.Core.Shared.BetSizeDisplayMode;
using Belrirel.Core.SimBrowser;
using Poker;
using Poker.Enums;
using Poker.HandEvaluation;
using Poker.Solvers.UniversalSolver;
using System.Collections.Immutable;

namespace Belrirel.AvaloniaControls.RangeViews;
public partial class RangeDisplay : ObservableObject
{
    private int _roundingFactor;
    private Dictionary<string, float>? _comboGroupEquityHeatmap;
    private Dictionary<string, float>? _comboEquityHeatmap;
    private Dictionary<string, float>? _comboGroupEvHeatmap;
    private Dictionary<string, float>? _comboEvHeatmap;

    [ObservableProperty]
    public partial MatrixDisplayMode DisplayMode { get; set; } = MatrixDisplayMode.Strategy;

    // --- Observable properties
    [ObservableProperty]
    public partial IBrush MatrixTextBrush { get; set; }

    [ObservableProperty]
    public partial PlayerRangeDisplayModel BaseRangeModel { get; set; }

    [ObservableProperty]
    public partial PlayerRangeDisplayModel FilteredRangeModel { get; set; }

    [ObservableProperty]
    public partial PlayerRangeDisplayModel? DisplayRangeModel { get; set; }

    [ObservableProperty]
    public partial Dictionary<MadeHandValue, HashSet<string>> MadeHands { get; set; } = [];

    [ObservableProperty]
    public partial Dictionary<DrawHandValue, HashSet<string>> DrawHands { get; set; } = [];

    [ObservableProperty]
    public partial float BbInChips { get; set; }

    [ObservableProperty]
    public partial BetSizeDisplayMode BetSizeDisplayMode { get; set; }

    /// <summary>
    /// -1 means no action is selected for range view.
    /// </summary>
    [ObservableProperty]
    public partial int SelectedStrategyIndex { get; set; } = -1;

    [ObservableProperty]
    public partial string? ActiveComboGroup { get; set; }

    [ObservableProperty]
    public partial string? LockedComboGroup { get; set; }

    public HandFilterMode CurrentFilterMode { get; private set; }

    // --- Selected filters
    public List<MadeHandValue> SelectedMadeHands { get; } = [];

    public List<DrawHandValue> SelectedDrawHands { get; } = [];

    public Dictionary<string, float> BaseComboRange { get; private set; } = [];

    public Dictionary<string, float> BaseComboGroupRange { get; private set; } = [];

    public IReadOnlyList<PlayerActionOption> BaseStrategy { get; private set; } = [];

    public IReadOnlyList<Color> StrategyColors { get; private set; } = [];

    public List<string> ActionLabels { get; private set; } = [];

    // --- Suit filter state - changes only on DeckTable GameState changes
    private readonly ICollection<string> _suitFilteredCombos = [];

    // --- Hand filter state - changes only on GameState board changes
    private readonly List<string> _board = [];

    // Tracks user's preferred display mode (Combos, etc.) so we can restore it when exiting range view
    private MatrixDisplayMode _lastNonRangeDisplayMode = MatrixDisplayMode.Strategy;

    // Counter for alternating gradient directions (static so consecutive cells differ)
    private static int _gradientCounter;

    public RangeDisplay()
    {
        MatrixTextBrush = GetTextBrush();
    }

    public void UpdateHandFilters(IList<MadeHandValue> madeHandsValues, IList<DrawHandValue> drawHandValues, HandFilterMode filterMode)
    {
        SelectedMadeHands.Clear();
        SelectedMadeHands.AddRange(madeHandsValues);
        SelectedDrawHands.Clear();
        SelectedDrawHands.AddRange(drawHandValues);
        CurrentFilterMode = filterMode;
        Applyfilters();
    }

    /// <summary>
    /// CurrentFilterMode is kept and applies again when filters are next set.
    /// </summary>
    public void ClearHandFilters()
    {
        SelectedMadeHands.Clear();
        SelectedDrawHands.Clear();
        Applyfilters();
    }

    public void UpdateFromGameState(GameState gameState, bool isShowingHandCats = true)
    {
        // Restore non-range display mode when transitioning from range view to a new action
        if (DisplayMode == MatrixDisplayMode.Range)
        {
            // Switching the mode here already runs Applyfilters on the previous base data. The
            // models are rebuilt again below once the new player is loaded.
            DisplayMode = _lastNonRangeDisplayMode;
        }

        BbInChips = gameState.BbInChips;

        var player = gameState.Players
            .FirstOrDefault(p => p.AbsolutePosition == gameState.ActingPlayerPosition);

        // Stop updating if user has reached game tree leaf
        if (player is null)
        {
            // BbInChips and a restored DisplayMode are already applied at this point, while the
            // range, strategy and models from the previous spot stay.
            return;
        }

        // Set data base for modifications
        BaseComboRange = new(player.ComboRange);
        BaseComboGroupRange = new(player.ComboGroupRange);
        // AsReadOnly wraps the player's list without copying it. Applyfilters copies each action
        // before changing frequencies.
        BaseStrategy = player.Strategy.AsReadOnly();
        StrategyColors = GetStrategyColors(BaseStrategy);

        // Handle new bet sizing display from config
        MatrixTextBrush = GetTextBrush();

        // Create new range model base
        BaseRangeModel = new(DisplayMode, BetSizeDisplayMode, BbInChips, BaseComboGroupRange, BaseComboRange, BaseStrategy, StrategyColors, MatrixTextBrush);

        // Sets hand catergories based on board
        if (isShowingHandCats)
            SetHandCategories(gameState.Board);

        // Update to filters based on BASE
        Applyfilters();
    }

    /// <summary>
    /// Updates the display for a specific player position, regardless of the acting player.
    /// </summary>
    public void UpdateForPlayer(GameState gameState, AbsolutePosition position)
    {
        // Unlike UpdateFromGameState, this neither restores the display mode from range view nor
        // updates hand categories. MadeHands and DrawHands stay from the last board that was set.
        var player = gameState.Players
            .FirstOrDefault(p => p.AbsolutePosition == position);

        if (player is null)
        {
            return;
        }

        BbInChips = gameState.BbInChips;

        // Set data base for modifications
        BaseComboRange = new(player.ComboRange);
        BaseComboGroupRange = new(player.ComboGroupRange);
        BaseStrategy = player.Strategy.AsReadOnly();
        StrategyColors = GetStrategyColors(BaseStrategy);

        // Handle new bet sizing display from config
        MatrixTextBrush = GetTextBrush();

        // Create new range model base
        BaseRangeModel = new(DisplayMode, BetSizeDisplayMode, BbInChips, BaseComboGroupRange, BaseComboRange, BaseStrategy, StrategyColors, MatrixTextBrush);

        // Update to filters based on BASE
        Applyfilters();
    }

    /// <summary>
    /// Returns one colour per action in the same order, so StrategyColors[i] belongs to
    /// BaseStrategy[i].
    /// </summary>
    private IReadOnlyList<Color> GetStrategyColors(IReadOnlyList<PlayerActionOption> strategy)
    {
        int increasedBetIndex = 0;

        var colors = new List<Color>(strategy.Count);

        foreach (var actionProbability in strategy)
        {
            var actionType = actionProbability.PlayerAction.Type;

            // This relies on enum order: any type numerically below Fold throws instead of getting
            // a colour.
            if ((int)actionType < (int)ActionType.Fold)
            {
                // This is critical for this display to return a value
                throw new ArgumentOutOfRangeException(nameof(strategy), actionType, "Unsupported action type for strategy color.");
            }

            var hex = PokerActionStyler.GetActionColor(actionType, increasedBetIndex, actionProbability.PlayerAction.IsAllin);
            colors.Add(Color.Parse(hex));

            // Each raise option takes the next colour index, so the first raise uses 0 and the
            // second uses 1. Other action types never advance it.
            if (actionType is ActionType.Bet or ActionType.Raise)
            {
                increasedBetIndex++;
            }
        }

        return colors;
    }

    /// <summary>
    /// Falls back to black when the configured text colour does not parse.
    /// </summary>
    private static IBrush GetTextBrush()
    {
        // Logic for handling matrix display preferences
        if (Color.TryParse(UserConfig.Settings.Colors.MatrixColorText, out var color))
        {
            return new ImmutableSolidColorBrush(color);
        }
        return Brushes.Black;
    }

    private static IBrush CreatePopGradient(string baseHex)
    {
        Color baseColor = Color.Parse(baseHex);

        // Create color variations for a "pop" 3D effect
        var lighter = AdjustBrightness(baseColor, 0.15);   // Lighter for top-left
        var slightlyLighter = AdjustBrightness(baseColor, 0.08);  // Slightly lighter transition
        var original = baseColor;                          // Original color in middle
        var slightlyDarker = AdjustBrightness(baseColor, -0.08);  // Slightly darker transition  
        var darker = AdjustBrightness(baseColor, -0.15);   // Darker for bottom-right

        // Alternate gradient directions for consecutive cells
        _gradientCounter++;
        // The counter is static and shared by all instances, so the alternation runs across every
        // brush created, not per matrix.
        bool reverse = (_gradientCounter % 2) == 1;

        return new LinearGradientBrush
        {
            StartPoint = reverse ? new RelativePoint(1, 1, RelativeUnit.Relative) : new RelativePoint(0, 0, RelativeUnit.Relative),
            EndPoint = reverse ? new RelativePoint(0, 0, RelativeUnit.Relative) : new RelativePoint(1, 1, RelativeUnit.Relative),
            GradientStops =
            [
                new GradientStop(lighter, 0.0),           // Start (top-left)
                new GradientStop(slightlyLighter, 0.3),   // Quick transition
                new GradientStop(original, 0.5),          // Stay original in middle
                new GradientStop(slightlyDarker, 0.7),    // Quick transition
                new GradientStop(darker, 1.0)             // End (bottom-right)
            ]
        };
    }

    private static Color AdjustBrightness(Color color, double amount)
    {
        // Positive amounts move each channel toward 255 and negative ones scale it toward 0; alpha
        // is kept. Example: R 100 gives 123 at 0.15 and 85 at -0.15.
        if (amount >= 0)
        {
            return Color.FromArgb(
                color.A,
                (byte)Math.Clamp(color.R + (255 - color.R) * amount, 0, 255),
                (byte)Math.Clamp(color.G + (255 - color.G) * amount, 0, 255),
                (byte)Math.Clamp(color.B + (255 - color.B) * amount, 0, 255)
            );
        }
        else
        {
            double factor = -amount;
            return Color.FromArgb(
                color.A,
                (byte)Math.Clamp(color.R * (1 - factor), 0, 255),
                (byte)Math.Clamp(color.G * (1 - factor), 0, 255),
                (byte)Math.Clamp(color.B * (1 - factor), 0, 255)
            );
        }
    }

    private void SetHandCategories(List<string> boardCards)
    {
        // An empty board clears the cached board and the categories. This turns hand filters off
        // and makes the next board a fresh evaluation.
        if (!boardCards.Any())
        {
            _board.Clear();
            MadeHands = [];
            DrawHands = [];
            return;
        }

        // Reevaluation based on board changes (flop, turn, river)
        if (boardCards.SequenceEqual(_board)) return;

        // Set new board reference
        _board.Clear();
        _board.AddRange(boardCards);

        var handValues = BoardEvaluator.GetHandValues(string.Join("", _board));

        // Made hands
        var tempMadeHands = new Dictionary<MadeHandValue, HashSet<string>>();
        // The results are inverted from combo to value into value to combo set, so a filter can
        // test membership for each selected category.
        foreach (var (combo, handValue) in handValues.MadeHandValues)
        {
            if (!tempMadeHands.TryGetValue(handValue, out var set))
            {
                set = [];
                tempMadeHands[handValue] = set;
            }
            set.Add(combo);
        }
        MadeHands = tempMadeHands;

        // Draw hands
        var tempDrawHands = new Dictionary<DrawHandValue, HashSet<string>>();
        foreach (var (combo, drawValue) in handValues.DrawHandValues)
        {
            if (!tempDrawHands.TryGetValue(drawValue, out var set))
            {
                set = [];
                tempDrawHands[drawValue] = set;
            }
            set.Add(combo);
        }
        DrawHands = tempDrawHands;
    }

    /// <summary>
    /// Enters range display mode for a specific strategy, highlighting combos where the player takes the specified action.
    /// </summary>
    public void EnterRangeView(int strategyIndex)
    {
        if (strategyIndex < 0)
        {
            throw new ArgumentOutOfRangeException(nameof(strategyIndex), strategyIndex,
                "Range view requires a valid strategy index.");
        }

        // Calculate child range: for combos where action taken, weight = current weight × frequency
        // This creates a "range" showing all combos that take this action
        var filteredRange = FilteredRangeModel.ComboRangeWeights;
        var strategyOption = FilteredRangeModel.Strategy[strategyIndex];
        var childRange = new Dictionary<string, float>();
        // Example: a filtered weight of 0.5 and a frequency of 0.4 give 0.2. Both lookups use the
        // indexer, so every combo in HandOrder must exist in the filtered range and in this
        // action's frequencies.
        foreach (var combo in PokerHelper.HandOrder)
        {
            var currentWeight = filteredRange[combo];
            var frequency = strategyOption.ComboFrequencies[combo];
            childRange[combo] = currentWeight * frequency;
        }

        SelectedStrategyIndex = strategyIndex;
        // Setting DisplayMode runs OnDisplayModeChanged, which calls Applyfilters and replaces
        // DisplayRangeModel with the filtered model. The child-range model must therefore be
        // assigned after this line or it would be overwritten.
        DisplayMode = MatrixDisplayMode.Range;

        // Create model with child range (same as base range model, but with weighted combo range)
        // We don't apply hand/suit filters in range view - shows pure action-based range
        DisplayRangeModel = new PlayerRangeDisplayModel(childRange)
        {
            ComboGroupEquityHeatmap = _comboGroupEquityHeatmap,
            ComboEquityHeatmap = _comboEquityHeatmap,
            ComboGroupEvHeatmap = _comboGroupEvHeatmap,
            ComboEvHeatmap = _comboEvHeatmap,
        };
    }

    /// <summary>
    /// Exits range display mode and returns to normal filtered range view.
    /// </summary>
    public void ExitRangeView()
    {
        SelectedStrategyIndex = -1;

        // Only restore if DisplayMode hasn't already been changed by the UI
        if (DisplayMode != _lastNonRangeDisplayMode)
        {
            // A different value runs OnDisplayModeChanged, which rebuilds DisplayRangeModel. An
            // equal value raises no change notification, so the other branch calls Applyfilters
            // itself.
            DisplayMode = _lastNonRangeDisplayMode;
            // DisplayMode handler will recreate DisplayRangeModel
        }
        else
        {
            // Already in correct mode, just recreate to null out DisplayRangeModel
            Applyfilters();
        }
    }

    /// <summary>
    /// Sets the preferred matrix display mode that will be restored when exiting range view.
    /// This tracks what the user wants to see (Combos, Equity, Ev) independent of Range toggle state.
    /// </summary>
    public void SetPreferredMatrixDisplayMode(MatrixDisplayMode mode)
    {
        if (mode == MatrixDisplayMode.Range)
        {
            // Don't track Range as preferred - it's temporary during range inspection
            throw new ArgumentOutOfRangeException(nameof(mode));
        }

        // While in range view the mode is only stored. ExitRangeView or the next
        // UpdateFromGameState applies it.
        _lastNonRangeDisplayMode = mode;

        // If not currently in range view, update display immediately
        if (DisplayMode != MatrixDisplayMode.Range)
        {
            DisplayMode = mode;
        }
    }

    // --- Suit filter
    public void UpdateSuitFilter(ICollection<string> filteredCombos)
    {
        // The combos are copied into a private collection, so later changes to the caller's
        // collection don't affect filtering.
        _suitFilteredCombos.Clear();
        foreach (var combo in filteredCombos)
        {
            _suitFilteredCombos.Add(combo);
        }

        Applyfilters();
    }

    // --- Rounding
    public void UpdateRounding(int roundingFactor)
    {
        // Zero turns rounding off, because ApplyRounding then returns at once.
        _roundingFactor = roundingFactor;
        Applyfilters();
    }

    // --- Heatmap data
    public void SetHeatmapData(
        Dictionary<string, float> comboGroupEquityHeatmap,
        Dictionary<string, float> comboEquityHeatmap,
        Dictionary<string, float> comboGroupEvHeatmap,
        Dictionary<string, float> comboEvHeatmap)
    {
        // Only the references are stored and no model is rebuilt. The maps take effect at the next
        // Applyfilters or EnterRangeView.
        _comboGroupEquityHeatmap = comboGroupEquityHeatmap;
        _comboEquityHeatmap = comboEquityHeatmap;
        _comboGroupEvHeatmap = comboGroupEvHeatmap;
        _comboEvHeatmap = comboEvHeatmap;
    }

    /// <summary>
    /// Clears heatmap data and reapplies filters to recreate base model at Min/Max.
    /// Used when switching out of heatmaps range inspection mode.
    /// </summary>
    public void ClearHeatmapData()
    {
        _comboGroupEquityHeatmap = null;
        _comboEquityHeatmap = null;
        _comboGroupEvHeatmap = null;
        _comboEvHeatmap = null;
        Applyfilters(); // Recreates both models with null heatmaps
    }

    /// <summary>
    /// Any non-Range mode, however it is set, becomes the mode restored after range view and clears
    /// the selected action.
    /// </summary>
    partial void OnDisplayModeChanged(MatrixDisplayMode value)
    {
        if (value != MatrixDisplayMode.Range)
        {
            _lastNonRangeDisplayMode = value;
            SelectedStrategyIndex = -1;
        }

        Applyfilters();
    }

    /// <summary>
    /// Every call rebuilds both models from the Base data, so filters never stack. Until a player's
    /// range has been loaded, the call returns and leaves the models untouched.
    /// </summary>
    private void Applyfilters()
    {
        if (BaseComboRange.Count == 0) return;

        // Refresh from BASE
        var comboRange = new Dictionary<string, float>(BaseComboRange);
        var comboGroupRange = new Dictionary<string, float>(BaseComboGroupRange);

        // Each action is copied in full because BaseStrategy wraps the player's own list, and
        // UpdateStrategy and rounding overwrite the frequency dictionaries. Sharing them would
        // change the base data and make the changes pile up on every call.
        var strategy = new List<PlayerActionOption>(BaseStrategy.Count);
        foreach (var s in BaseStrategy)
        {
            strategy.Add(new PlayerActionOption
            {
                NodeId = s.NodeId,
                PlayerAction = new PlayerAction(s.PlayerAction.Type, s.PlayerAction.Amount, s.PlayerAction.BbInChips, s.PlayerAction.PercentOfPot, s.PlayerAction.IsAllin),
                ComboFrequencies = s.ComboFrequencies.ToDictionary(),
                ComboGroupFrequencies = s.ComboGroupFrequencies.ToDictionary(),
                ComboEvs = s.ComboEvs.ToDictionary(),
                ComboGroupEvs = s.ComboGroupEvs.ToDictionary()
            });
        }

        // Apply filters based on ordertype: Hand -> Suit -> Combo Group
        ApplyHandFilters(comboRange);
        ApplySuitFilter(comboRange);
        UpdateComboGroupRange(comboRange, comboGroupRange);
        // Group frequencies come from the unrounded combo frequencies. Rounding then runs on
        // combos and groups separately, so a rounded group value can differ from the average of
        // its rounded combos.
        UpdateStrategy(comboRange, comboGroupRange, strategy);

        ApplyRounding(strategy);

        // Create new models
        FilteredRangeModel = new(DisplayMode, BetSizeDisplayMode, BbInChips, comboGroupRange, comboRange, strategy, StrategyColors, MatrixTextBrush)
        {
            ComboGroupEquityHeatmap = _comboGroupEquityHeatmap,
            ComboEquityHeatmap = _comboEquityHeatmap,
            ComboGroupEvHeatmap = _comboGroupEvHeatmap,
            ComboEvHeatmap = _comboEvHeatmap,
        };

        // Update display range model
        DisplayRangeModel = new(DisplayMode, BetSizeDisplayMode, BbInChips, comboGroupRange, comboRange, strategy, StrategyColors, MatrixTextBrush)
        {
            ComboGroupEquityHeatmap = _comboGroupEquityHeatmap,
            ComboEquityHeatmap = _comboEquityHeatmap,
            ComboGroupEvHeatmap = _comboGroupEvHeatmap,
            ComboEvHeatmap = _comboEvHeatmap,
        };
    }

    private void UpdateComboGroupRange(Dictionary<string, float> comboRange, Dictionary<string, float> comboGroupRange)
    {
        // Update combo group weights from updated combo range
        foreach (var (comboGroup, _) in comboGroupRange)
        {
            var combosInGroup = PokerHelper.GetCombosFromComboGroup(comboGroup);
            // Group weights are recomputed after the hand and suit filters, so groups reflect
            // zeroed combos.
            comboGroupRange[comboGroup] = CalculateComboGroupWeight(comboRange, combosInGroup);
        }
    }

    private void ApplyRounding(List<PlayerActionOption> strategy)
    {
        if (_roundingFactor == 0) return;

        // Iterate all combos and round their per-action frequencies so they sum to 1.0.
        var allCombos = strategy.SelectMany(s => s.ComboFrequencies.Keys).Distinct().ToList();

        foreach (var combo in allCombos)
        {
            NormalizeRounded(strategy,  _roundingFactor, combo, comboGroup: false);
        }

        // Also round per-action combo group frequencies so group-level percentages follow the same convention.
        var allComboGroups = strategy.SelectMany(s => s.ComboGroupFrequencies.Keys).Distinct().ToList();
        foreach (var comboGroup in allComboGroups)
        {
            NormalizeRounded(strategy,  _roundingFactor, comboGroup, comboGroup: true);
        }
    }

    /// <summary>
    /// Rounds one combo's (or combo group's) frequency in every action to the nearest multiple of
    /// the factor in percent (0.337 with a factor of 5 gives 0.35), then scales them back so they
    /// sum to 1. A total within 0.001 of 1, or a total of 0, is left alone.
    /// </summary>
    private static void NormalizeRounded(List<PlayerActionOption> strategy, int roundingFactor, string key, bool comboGroup)
    {
        var frequencies = strategy
            .Select(action => comboGroup ? action.ComboGroupFrequencies : action.ComboFrequencies)
            .Where(dict => dict.ContainsKey(key))
            .ToList();

        foreach (var dict in frequencies)
        {
            var scaled = Math.Round((decimal)(dict[key] * 100) / roundingFactor) * roundingFactor;
            dict[key] = (float)(scaled / 100);
        }

        var total = frequencies.Sum(dict => dict[key]);
        if (Math.Abs(total - 1f) > 0.001f && total > 0)
        {
            foreach (var dict in frequencies)
            {
                dict[key] /= total;
            }
        }
    }

    private void ApplySuitFilter(Dictionary<string, float> comboRange)
    {
        var suitFilteredCombos = _suitFilteredCombos.Count;

        // Early exit: no filter active (none or all 1326 combos selected)
        if (suitFilteredCombos == 0 || suitFilteredCombos == 1326)
        {
            return;
        }

        HashSet<string> remainingCombos = [.. _suitFilteredCombos];

        // Apply suit filter
        foreach (var (combo, weight) in comboRange)
        {
            comboRange[combo] = remainingCombos.Contains(combo) ? weight : 0;
        }
    }

    private void ApplyHandFilters(Dictionary<string, float> comboRange)
    {
        var hasMadeFilter = SelectedMadeHands.Count > 0;
        var hasDrawFilter = SelectedDrawHands.Count > 0;

        // Early exit: no filters active or no cached hands
        if ((!hasMadeFilter && !hasDrawFilter) ||
            (MadeHands.Count == 0 && DrawHands.Count == 0))
        {
            return;
        }

        // A combo keeps its weight only if it is in at least one selected made-hand category (when
        // any are selected) and in at least one selected draw category (when any are selected).
        // Failing either active side zeroes it.
        if (CurrentFilterMode == HandFilterMode.And)
        {
            // Match ALL: each combo must be in ALL selected made hands AND ALL selected draw hands
            foreach (var (combo, _) in comboRange)
            {
                if (hasMadeFilter && !SelectedMadeHands.Any(handValue =>
                    MadeHands.TryGetValue(handValue, out var comboSet) && comboSet.Contains(combo)))
                {
                    comboRange[combo] = 0;
                    continue;
                }

                if (hasDrawFilter && !SelectedDrawHands.Any(drawValue =>
                    DrawHands.TryGetValue(drawValue, out var comboSet) && comboSet.Contains(combo)))
                {
                    comboRange[combo] = 0;
                }
            }
        }
        else
        {
            // Match ANY: combo must be in at least one selected group (made or draw)
            foreach (var (combo, _) in comboRange)
            {
                var madeMatches = hasMadeFilter
                    ? SelectedMadeHands.Any(handValue => MadeHands.TryGetValue(handValue, out var comboSet) && comboSet.Contains(combo))
                    : false; // No made filter = no match
                var drawMatches = hasDrawFilter
                    ? SelectedDrawHands.Any(drawValue => DrawHands.TryGetValue(drawValue, out var comboSet) && comboSet.Contains(combo))
                    : false; // No draw filter = no match

                // Only filter out if at least one filter type is active
                if ((hasMadeFilter || hasDrawFilter) && (!madeMatches && !drawMatches))
                {
                    comboRange[combo] = 0; // No matches: filter out
                }
            }
        }
    }

    private void UpdateStrategy(Dictionary<string, float> comboRange, Dictionary<string, float> comboGroupRange, List<PlayerActionOption> strategy)
    {
        // We need to work ONLY with combo groups here so 
        // the general storage for combo and combo group ranges remain intact (see BaseRangeModel).
        foreach (var comboGroup in PokerHelper.ComboGroupOrder)
        {
            // Calculate adjusted combo group weights
            var combos = PokerHelper.GetCombosFromComboGroup(comboGroup);
            comboGroupRange[comboGroup] = CalculateComboGroupWeight(comboRange, combos);

            // Calculate adjusted action frequencies per combo group
            foreach (var p in strategy)
            {
                // The group frequency is the weight-averaged combo frequency. Example: two combos
                // with weights 1 and 0 and frequencies 0.8 and 0.2 give 0.8, so filtered-out
                // combos add nothing. A group whose weights are all zero gets 0 instead of a
                // division by zero.
                float numerator = 0f, denominator = 0f;

                foreach (var combo in combos)
                {
                    float frequency = p.ComboFrequencies[combo], weight = comboRange[combo];
                    numerator += frequency * weight;
                    denominator += weight;
                }

                p.ComboGroupFrequencies[comboGroup] = denominator > 0 ? numerator / denominator : 0f;
            }
        }
    }

    private float CalculateComboGroupWeight(IReadOnlyDictionary<string, float> comboRange, IReadOnlyCollection<string> combos)
    {
        // The group weight is the mean of its combo weights, not the sum. Example: six combos with
        // three at 1.0 and three filtered to 0 give 0.5. An empty combo list returns 0 so nothing
        // is divided by zero.
        if (combos.Count == 0) return 0f;

        float sum = 0f;
        foreach (var combo in combos)
        {
            sum += comboRange[combo];
        }
        return sum / combos.Count;
    }
}

using Avalonia.Media;
using Avalonia.Media.Immutable;
using Belrirel.Api.Contracts.Reports;
using Belrirel.Api.Contracts.Reports.Models;
using Belrirel.AvaloniaControls.RangeViews;
using Belrirel.Ui.Shared.RangeViews;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Shared.UserConfiguration.Options;
using Poker;
using Poker.Solvers.UniversalSolver;
using Belrirel.Core.Shared;
using Belrirel.Core.SimBrowser;

namespace Belrirel.Ui.Features.Reports.Table;

/// <summary>
/// Builds the shared range-view display models from a flop report's
/// per-combo columns: a player's range grid, with the line's action
/// frequencies and EV maps where they apply.
/// </summary>
public static class ReportRangeModel
{
    /// <summary>
    /// The player's range display model. On the player's own decision a
    /// pinned action filters the grid to that action; without a pinned
    /// action the grid shows the full strategy as action frequencies (or
    /// EVs when <paramref name="showEv"/>). On the other player's
    /// decision the grid shows the plain range weights.
    /// </summary>
    public static PlayerRangeDisplayModel Build(
        FlopReportDetailResponse detail, ReportLine line,
        IReadOnlyList<ReportAction> actions, bool forOop, float bbInChips,
        int actionIndex = -1, bool showEv = false,
        BetSizeDisplayMode betSizeDisplayMode = BetSizeDisplayMode.Bbs)
    {
        // Reach is widened into the full combo layout up front because every later map, product
        // and group weight indexes it by engine combo.
        var reach = Widen(detail, forOop ? detail.ReachOop : detail.ReachIp);
        var lineIsOop = string.Equals(line.Actor, "OOP",
            StringComparison.OrdinalIgnoreCase);

        // Only the player who acts on this line has action frequencies and EVs. The other player
        // gets plain weights.
        var forLine = forOop == lineIsOop;
        // An out-of-range index, including the default -1, falls through to the full-strategy view
        // instead of throwing.
        if (forLine && actionIndex >= 0 && actionIndex < actions.Count)
            return BuildActionRange(detail, actions[actionIndex], reach, bbInChips, showEv);

        var comboWeights = PokerHelper.MapComboFloatsToComboNames(reach);
        var comboGroupWeights = PokerHelper.MapComboWeightsToComboGroupNames(reach);
        var strategy = forLine
            ? BuildStrategy(detail, line, actions, reach, bbInChips)
            : new List<PlayerActionOption>();
        var actionColors = forLine
            ? actions.Select(action => action.Color).ToList()
            : new List<Color>();
        return new PlayerRangeDisplayModel(
            forLine ? showEv ? MatrixDisplayMode.StrategyAndEv : MatrixDisplayMode.Strategy : MatrixDisplayMode.Range,
            betSizeDisplayMode, bbInChips, comboGroupWeights, comboWeights,
            strategy, actionColors, TextBrush())
        {
            ComboGroupEvHeatmap = showEv
                ? EvHeatmap(detail, reach, Doubles(forOop ? detail.EvOopCc : detail.EvIpCc), bbInChips)
                : null,
        };
    }

    /// <summary>
    /// The single-action range model: the pinned action's frequency map,
    /// with its EV heatmap on request.
    /// </summary>
    private static PlayerRangeDisplayModel BuildActionRange(
        FlopReportDetailResponse detail, ReportAction action,
        float[] reach, float bbInChips, bool showEv)
    {
        var freq = Widen(detail, At(detail.Freq, action.DataIndex));
        // The range is reach times frequency, so the grid shows the mass taking this action. For
        // example, reach 0.5 and frequency 0.4 give 0.2.
        var actionRange = new float[PokerHelper.NumberOfCombos];
        for (var i = 0; i < actionRange.Length; i++)
            actionRange[i] = reach[i] * freq[i];
        return new PlayerRangeDisplayModel(
            PokerHelper.MapComboFloatsToComboNames(actionRange))
        {
            MatrixTextBrush = TextBrush(),
            ComboGroupEvHeatmap = showEv
                ? EvHeatmap(detail, actionRange,
                    At(detail.ActionEvCc, action.DataIndex), bbInChips)
                : null,
        };
    }

    /// <summary>
    /// The range-weighted mean EV (bb) per combo group of the weighted
    /// combos. Null when there is no stored EV.
    /// </summary>
    private static Dictionary<string, float>? EvHeatmap(
        FlopReportDetailResponse detail, float[] weights,
        List<double?>? evCentichips, float bbInChips)
    {
        if (evCentichips is null)
            return null;
        var groups = new Dictionary<string, (float Weighted, float Weight)>();
        // The loop is bounded by both counts, so a short EV column leaves the remaining combos out
        // of the mean.
        for (var i = 0; i < detail.ComboIndex.Count && i < evCentichips.Count; i++)
        {
            var combo = detail.ComboIndex[i];
            // The uint cast also rejects negative indices. Zero-weight combos are skipped, so
            // every stored group has a positive weight and the division below never sees zero
            // weight.
            if ((uint)combo >= PokerHelper.NumberOfCombos || weights[combo] <= 0f)
                continue;
            // A null EV is left out of the mean rather than counted as zero.
            if (evCentichips[i] is not { } ev)
                continue;
            var key = ReportCombos.Groups[combo];
            var (weighted, weight) = groups.GetValueOrDefault(key);
            // Centichips × 0.01 gives chips, and the division below gives bb. For example, weights
            // 1 and 3 with EVs 200 and 600 give (2 + 18) / 4 = 5 chips, which is 2.5 bb at 2 chips
            // per bb.
            groups[key] = (weighted + weights[combo] * (float)ev * 0.01f,
                weight + weights[combo]);
        }
        // Null rather than an empty map when no group got a value.
        return groups.Count > 0
            ? groups.ToDictionary(pair => pair.Key,
                pair => pair.Value.Weighted / pair.Value.Weight / bbInChips)
            : null;
    }

    /// <summary>
    /// The full per-combo mixed strategy of a player decision as action
    /// options: the parent-reach-weighted combo-group aggregation
    /// (PokerHelper) applied to frequencies and to EVs (chips,
    /// = centichips × 0.01).
    /// </summary>
    private static List<PlayerActionOption> BuildStrategy(
        FlopReportDetailResponse detail, ReportLine line,
        IReadOnlyList<ReportAction> actions, float[] reach, float bbInChips)
    {
        var parentReach = reach.ToList();
        var frequencies = actions
            .Select(action => (IList<float>)Widen(detail,
                At(detail.Freq, action.DataIndex)).ToList()).ToList();
        var evs = actions
            .Select(action => (IList<float>)Widen(detail,
                At(detail.ActionEvCc, action.DataIndex), 0.01f).ToList()).ToList();
        var comboGroupFrequencies = PokerHelper.ConvertComboStrategyToComboGroups(
            frequencies, parentReach);
        var options = new List<PlayerActionOption>(actions.Count);
        for (var index = 0; index < actions.Count; index++)
        {
            var action = actions[index];
            options.Add(new PlayerActionOption
            {
                NodeId = $"{line.Key}:{action.DataIndex}",
                PlayerAction = new PlayerAction(action.Type, action.SizeChips,
                    bbInChips, ReportActions.PercentOfPot(action.SizeChips, line.PotChips,
                        line.Key), action.IsAllIn),
                ComboFrequencies = PokerHelper.MapComboFloatsToComboNames(frequencies[index]),
                ComboGroupFrequencies = PokerHelper.MapComboGroupFloatsToComboGroupNames(
                    comboGroupFrequencies[index]),
                ComboEvs = PokerHelper.MapComboFloatsToComboNames(evs[index]),
                ComboGroupEvs = PokerHelper.MapComboGroupFloatsToComboGroupNames(
                    PokerHelper.ConvertComboEvsToComboGroups(evs[index], parentReach)),
            });
        }
        return options;
    }

    /// <summary>A data-index-keyed column by index; out-of-bounds is null.</summary>
    private static List<double?>? At(List<List<double?>?> columns, int index) =>
        index >= 0 && index < columns.Count ? columns[index] : null;

    /// <inheritdoc cref="At(List{List{double?}?}, int)"/>
    private static List<double?>? At(List<List<int?>?> columns, int index) =>
        index >= 0 && index < columns.Count && columns[index] is { } column
            ? Doubles(column) : null;

    /// <summary>
    /// Null ints stay null, so missing values remain distinguishable after conversion.
    /// </summary>
    private static List<double?> Doubles(List<int?> column) =>
        column.Select(value => value is { } v ? (double?)v : null).ToList();

    /// <summary>
    /// The 1326 engine-layout values from a dense column, NULL (no holder)
    /// slots as 0, scaled.
    /// </summary>
    private static float[] Widen(FlopReportDetailResponse detail,
        List<double> column, float scale = 1f) =>
        Widen(detail, column.Select(value => (double?)value).ToList(), scale);

    /// <summary>
    /// ComboIndex maps dense position i to an engine combo. Combos it doesn't list, null values and
    /// out-of-range indices all stay 0.
    /// </summary>
    private static float[] Widen(FlopReportDetailResponse detail,
        List<double?>? column, float scale = 1f)
    {
        var values = new float[PokerHelper.NumberOfCombos];
        // A missing column reads as all zeros, so an absent action shows zero frequency and zero
        // EV.
        if (column is null)
            return values;
        for (var i = 0; i < detail.ComboIndex.Count && i < column.Count; i++)
        {
            var combo = detail.ComboIndex[i];
            if ((uint)combo < PokerHelper.NumberOfCombos && column[i] is { } value)
                values[combo] = (float)value * scale;
        }
        return values;
    }

    /// <summary>The matrix cell-name colour, from the user's settings.</summary>
    private static IBrush TextBrush() => Color.TryParse(
        UserConfig.Settings.Colors.MatrixColorText, out var color)
        ? new ImmutableSolidColorBrush(color)
        : Brushes.Black;
}

using Belrirel.Ui.Features.Reports.Filters;

namespace Belrirel.Ui.Features.Reports.Table;

/// <summary>
/// The columns the report table is built from.
/// </summary>
public sealed class ReportTableLayout
{
    /// <summary>
    /// Hard cap on how far <see cref="FitTo"/> may grow a value column, as a multiple
    /// of the column's own width.
    /// </summary>
    public const double MaxStretch = 1.3;

    internal ReportTableLayout(
        IReadOnlyList<ReportColumn> columns,
        IReadOnlyList<ReportValueSlot> slots,
        IReadOnlyList<ReportColumn>? axisColumns = null)
    {
        Columns = columns;
        Slots = slots;
        AxisColumns = axisColumns ?? [];
    }

    public IReadOnlyList<ReportColumn> Columns { get; }

    /// <summary>
    /// Every value column, shown or hidden, grouped by kind. Empty when none were given.
    /// </summary>
    public IReadOnlyList<ReportColumn> AxisColumns { get; }

    // Internal rather than public: the cell values are read through
    // ReportTableBuilder.BuildRow rather than off the layout directly.
    internal IReadOnlyList<ReportValueSlot> Slots { get; }

    public double TotalWidth => Columns.Sum(column => column.Width);

    /// <summary>
    /// A copy of this layout with its value columns widened to fill
    /// <paramref name="width"/>. When <paramref name="measureHeader"/> is given, each
    /// value column first grows to at least its header's measured width. The remaining
    /// space is then shared out evenly among the value columns, each growing by at most
    /// <see cref="MaxStretch"/> − 1 times its own width. Board and strategy columns keep
    /// their widths. Returns <see langword="this"/> unchanged when nothing was measured
    /// and there is no space to share.
    /// </summary>
    public ReportTableLayout FitTo(double width, Func<string, double>? measureHeader = null)
    {
        IReadOnlyList<ReportColumn> columns = Columns;
        if (measureHeader is not null)
        {
            // Measured header widths are rounded up to whole pixels, and they can only grow a
            // column, never shrink it.
            columns = columns.Select(column => column.Kind != ReportColumnKind.Value
                ? column
                : column with { Width = Math.Max(column.Width, Math.Ceiling(measureHeader(column.Header))) }).ToList();
        }

        var floats = columns.Count(column => column.Kind == ReportColumnKind.Value);
        var remaining = width - columns.Sum(column => column.Width);
        // Requiring at least one pixel per value column keeps the floored share above zero. When
        // the window is narrower than the columns, nothing shrinks. Each column is still capped,
        // so space past the caps stays unused. For example, 250 px over five value columns gives a
        // share of 50, but a 78 px column grows only by Floor(78 × 0.3) = 23, to 101.
        if (floats > 0 && remaining >= floats)
        {
            var share = Math.Floor(remaining / floats);
            columns = columns.Select(column => column.Kind != ReportColumnKind.Value
                ? column
                : column with { Width = column.Width + Math.Min(share, Math.Floor(column.Width * (MaxStretch - 1))) }).ToList();
        }

        // Reference equality holds only when nothing was measured and nothing was shared.
        // Measuring always builds a new list, so a new layout is returned even when no width
        // changed.
        return ReferenceEquals(columns, Columns) ? this : new ReportTableLayout(columns, Slots, AxisColumns);
    }
}

/// <summary>The row builder: shapes every board's simulated data into the report table.</summary>
public static class ReportTableBuilder
{
    /// <summary>Width of the board column, in device-independent pixels.</summary>
    public const double BoardWidth = 101;

    /// <summary>Width of the strategy bar column.</summary>
    public const double StrategyWidth = 280;

    /// <summary>Width of a per-action cell (frequency, global frequency and EV).</summary>
    public const double ActionWidth = 78;

    /// <summary>Width of a metric cell (global reach, EV and equity).</summary>
    public const double MetricWidth = 74;

    private const string ActionFrequencyCategory = "ACTION FREQUENCY";
    private const string GlobalFrequencyCategory = "GLOBAL FREQUENCY";
    private const string ActionEvCategory = "ACTION EV";
    private const string EvEquityCategory = "EV & EQUITY";
    private const string AdvantageCategory = "ADVANTAGE";

    /// <summary>
    /// Builds the column layout for the current actions, column toggles, and which
    /// side the acting player is on. Global reach trails the per-action global columns;
    /// the EV advantage column sits between EV and equity and reads acting player
    /// minus opponent.
    /// </summary>
    public static ReportTableLayout BuildLayout(
        IReadOnlyList<ReportAction> actions, ReportColumnToggles toggles, bool actorIsOop)
    {
        var columns = new List<ReportColumn>
        {
            new()
            {
                Id = "board", Header = "Board", Width = BoardWidth, Kind = ReportColumnKind.Board, Sort = ReportSortKind.Board,
            },
            new() { Id = "strategy", Header = "Strategy", Width = StrategyWidth, Kind = ReportColumnKind.Strategy },
        };

        var slots = new List<ReportValueSlot>();
        var actionColumns = new List<ReportColumn>();
        var globalColumns = new List<ReportColumn>();
        var evColumns = new List<ReportColumn>();

        foreach (var action in actions)
        {
            // Captured by the delegates below, so this has to be a fresh local per
            // action rather than a shared loop variable.
            var index = action.DataIndex;
            // This is shared by one action's frequency and global columns. Both dim when that
            // action's frequency is missing or not solver-approved.
            Func<ReportBoardData, bool> frequencyDim = board => !IsSolverApproved(Frequency(board, index));

            // Every column gets a slot whether or not its toggle shows it, so slot positions and
            // row arrays keep the same shape across toggle changes. Only the columns list depends
            // on the toggles.
            var frequency = Add(slots, $"freq-{index}", action.Label, $"Freq: {action.Label}", ActionFrequencyCategory, ActionWidth, true,
                new ReportValueSlot(board => Frequency(board, index), true, frequencyDim))
                with { Description = $"How often the hands that reach this spot take {action.Label}." };
            actionColumns.Add(frequency);
            columns.Add(frequency);

            var global = Add(slots, $"global-{index}", $"{action.Label} glb", $"Global: {action.Label}", GlobalFrequencyCategory, ActionWidth, false,
                new ReportValueSlot(board => board.GlobalActionFrequency(index, actorIsOop), true, frequencyDim))
                with { Description = $"How often {action.Label} is taken, as a share of the acting player's whole flop range rather than just the hands that reach this spot." };
            globalColumns.Add(global);
            if (toggles.ShowGlobal)
            {
                columns.Add(global);
            }

            var evColumn = Add(slots, $"ev-{index}", $"{action.Label} EV", $"EV: {action.Label}", ActionEvCategory, ActionWidth, false,
                new ReportValueSlot(board => ActionEv(board, index), false));
            evColumns.Add(evColumn);
            if (toggles.ShowActionEvs)
            {
                columns.Add(evColumn);
            }
        }

        ReportColumn[] globalReach =
        [
            Add(slots, "globalOop", "OOP glb", "Global reach OOP", GlobalFrequencyCategory, MetricWidth, true,
                new ReportValueSlot(board => board.GlobalReach(true), true))
                with { Description = "Share of OOP's flop range still in the hand at this spot." },
            Add(slots, "globalIp", "IP glb", "Global reach IP", GlobalFrequencyCategory, MetricWidth, false,
                new ReportValueSlot(board => board.GlobalReach(false), true))
                with { Description = "Share of IP's flop range still in the hand at this spot." },
        ];
        globalColumns.AddRange(globalReach);
        if (toggles.ShowGlobal)
        {
            columns.AddRange(globalReach);
        }

        // The EV group starts a new column group only when the global reach columns are hidden,
        // since those otherwise start the group.
        var evOop = Add(slots, "evOop", "EV OOP", "EV OOP", EvEquityCategory, MetricWidth, !toggles.ShowGlobal, new ReportValueSlot(board => board.EvOopChips, false));
        var evIp = Add(slots, "evIp", "EV IP", "EV IP", EvEquityCategory, MetricWidth, false, new ReportValueSlot(board => board.EvIpChips, false));
        var ofOrder = actorIsOop ? "OOP" : "IP";
        var otherLabel = actorIsOop ? "IP" : "OOP";
        var evAdvantage = Add(slots, "evAdv", "EV adv", $"EV advantage ({ofOrder} − {otherLabel})", AdvantageCategory, MetricWidth, false,
            new ReportValueSlot(board =>
            {
                // Advantage is always the acting player's EV minus the opponent's.
                var actor = actorIsOop ? board.EvOopChips : board.EvIpChips;
                var opponent = actorIsOop ? board.EvIpChips : board.EvOopChips;
                // The advantage is null when either side's EV is missing.
                return actor is null || opponent is null ? null : actor.Value - opponent.Value;
            }, false))
            with { Baseline = 0, Description = $"EV advantage of the acting player vs the opponent. Currently: positive favors {ofOrder}." };
        var eqOop = Add(slots, "eqOop", "EQ OOP", "Equity OOP", EvEquityCategory, MetricWidth, false, new ReportValueSlot(board => board.EqOop, true));
        var eqIp = Add(slots, "eqIp", "EQ IP", "Equity IP", EvEquityCategory, MetricWidth, false, new ReportValueSlot(board => board.EqIp, true));
        // The shown order puts the advantage between EV and equity, while the axis list below puts
        // it last.
        columns.AddRange([evOop, evIp, evAdvantage, eqOop, eqIp]);

        // Every value column, shown or hidden, grouped by kind, with the EV advantage
        // column last.
        List<ReportColumn> axisColumns =
        [
            ..actionColumns,
            ..globalColumns,
            ..evColumns,
            evOop,
            evIp,
            eqOop,
            eqIp,
            evAdvantage,
        ];
        return new ReportTableLayout(columns, slots, axisColumns);
    }

    /// <summary>One row: a formatted cell, a raw value and a dim flag per value slot of the layout.</summary>
    /// <param name="board">The board whose data fills the row.</param>
    /// <param name="layout">The column plan the row is shaped to.</param>
    /// <param name="actions">Provides each action's colour for the strategy bar.</param>
    /// <param name="chipsPerBigBlind">For converting chip EVs to big blinds.</param>
    /// <param name="actorIsOop">Which side's global reach the row carries.</param>
    /// <param name="isTotals">Whether this row is the range-wide summary rather than a
    /// per-board row; a summary row gets no board texture.</param>
    public static ReportRow BuildRow(
        ReportBoardData board, ReportTableLayout layout, IReadOnlyList<ReportAction> actions,
        int chipsPerBigBlind, bool actorIsOop, bool isTotals = false)
    {
        // These arrays are sized to every slot, hidden columns included, and are indexed by each
        // column's ValueIndex.
        var values = new double?[layout.Slots.Count];
        var cells = new string[layout.Slots.Count];
        var dims = new bool[layout.Slots.Count];
        for (var index = 0; index < layout.Slots.Count; index++)
        {
            var slot = layout.Slots[index];
            var value = slot.Read(board);
            values[index] = value;
            cells[index] = slot.IsShare ? ReportFormat.Percent(value) : ReportFormat.BigBlinds(value, chipsPerBigBlind);
            // A slot without its own dim rule yields null here, which counts as not dim.
            dims[index] = ReportFormat.IsDim(cells[index]) || slot.IsDim?.Invoke(board) == true;
        }

        return new ReportRow
        {
            Id = board.Index,
            Board = board.Board,
            Texture = isTotals ? null : ReportBoardTexture.TryParse(board.Board),
            Strategy = BuildStrategy(board, actions),
            Reach = board.GlobalReach(actorIsOop),
            Cells = cells,
            Values = values,
            Dims = dims,
            IsTotals = isTotals,
        };
    }

    /// <summary>
    /// Folds <paramref name="boards"/> into one summary board. Action frequencies and
    /// EVs, EV and equity are means weighted by each board's iso weight × matchup;
    /// reach and matchup shares are means weighted by iso weight alone.
    /// </summary>
    public static ReportBoardData Aggregate(IReadOnlyList<ReportBoardData> boards, int actionCount)
    {
        var frequency = new double[actionCount];
        var evs = new double?[actionCount];
        var weightTotal = 0d;
        var isoWeightTotal = 0d;
        var evWeight = new double[actionCount];
        var evSum = new double[actionCount];
        var evOopSum = 0d;
        var evOopWeight = 0d;
        var evIpSum = 0d;
        var evIpWeight = 0d;
        var eqOopSum = 0d;
        var eqOopWeight = 0d;
        var eqIpSum = 0d;
        var eqIpWeight = 0d;
        // ReachOop/ReachIp/RootReach*/Matchup are already share-valued (0..1), so
        // they are averaged by iso weight alone.
        var reachOopSum = 0d;
        var reachIpSum = 0d;
        var rootReachOopSum = 0d;
        var rootReachIpSum = 0d;
        var matchupSum = 0d;
        foreach (var item in boards)
        {
            // The combined weight is iso weight × matchup, so iso weight 4 with matchup 0.5 weighs
            // 2.
            var weight = (double)item.IsoWeight;
            var weighted = weight * item.Matchup;
            weightTotal += weighted;
            isoWeightTotal += weight;
            for (var index = 0; index < actionCount; index++)
            {
                // A board with fewer frequencies than actionCount counts as 0 for the missing
                // actions but still adds to weightTotal, so it pulls that action's mean down
                // rather than being left out.
                var value = index < item.ActionFrequencies.Length ? item.ActionFrequencies[index] : 0;
                frequency[index] += weighted * value;
                var actionEv = ActionEv(item, index);
                if (actionEv is { } actionEvValue)
                {
                    // Action EVs are also weighted by how often the action is taken. Boards whose
                    // EV is missing or not solver-approved are skipped. For example, boards
                    // weighted 2 and 1 with frequencies 0.5 and 1.0 and EVs 10 and 4 each weigh 1,
                    // giving a mean of 7.
                    var actionWeight = weighted * value;
                    evWeight[index] += actionWeight;
                    evSum[index] += actionWeight * actionEvValue;
                }
            }

            // Each EV and equity keeps its own weight total, so a board missing one value leaves
            // that mean untouched instead of pulling it toward zero.
            Accumulate(item.EvOopChips, weighted, ref evOopSum, ref evOopWeight);
            Accumulate(item.EvIpChips, weighted, ref evIpSum, ref evIpWeight);
            Accumulate(item.EqOop, weighted, ref eqOopSum, ref eqOopWeight);
            Accumulate(item.EqIp, weighted, ref eqIpSum, ref eqIpWeight);
            reachOopSum += weight * item.ReachOop;
            reachIpSum += weight * item.ReachIp;
            rootReachOopSum += weight * item.RootReachOop;
            rootReachIpSum += weight * item.RootReachIp;
            matchupSum += weight * item.Matchup;
        }

        // Normalised by the total of weighted count rather than by a fixed flop count,
        // so averages of a subset range (fewer flops) land on the same 0..1 scale as
        // averages of the full range.
        for (var index = 0; index < actionCount; index++)
        {
            // With no weight at all, frequencies fall to 0 while action EVs become null.
            frequency[index] = weightTotal > 0 ? frequency[index] / weightTotal : 0;
            evs[index] = evWeight[index] > 0 ? evSum[index] / evWeight[index] : null;
        }

        // Index -1, an empty board and iso weight 1 mark the folded summary board.
        return new ReportBoardData
        {
            Index = -1,
            Board = string.Empty,
            IsoWeight = 1,
            ActionFrequencies = frequency,
            ActionEvChips = evs,
            EvOopChips = Mean(evOopSum, evOopWeight),
            EvIpChips = Mean(evIpSum, evIpWeight),
            EqOop = Mean(eqOopSum, eqOopWeight),
            EqIp = Mean(eqIpSum, eqIpWeight),
            ReachOop = Share(reachOopSum, isoWeightTotal),
            ReachIp = Share(reachIpSum, isoWeightTotal),
            RootReachOop = Share(rootReachOopSum, isoWeightTotal),
            RootReachIp = Share(rootReachIpSum, isoWeightTotal),
            Matchup = Share(matchupSum, isoWeightTotal),
        };
    }

    private static IReadOnlyList<ReportStrategySegment> BuildStrategy(
        ReportBoardData board, IReadOnlyList<ReportAction> actions)
    {
        var segments = new List<ReportStrategySegment>(actions.Count);
        foreach (var action in actions)
        {
            // A missing frequency counts as 0, and actions with zero frequency get no bar segment.
            var frequency = Frequency(board, action.DataIndex) ?? 0;
            if (frequency > 0)
            {
                segments.Add(new ReportStrategySegment(frequency, action.Color, action.Label));
            }
        }

        return segments;
    }

    private static double? Frequency(ReportBoardData board, int index)
    {
        // An out-of-range index, including a negative one, yields null rather than throwing.
        return index >= 0 && index < board.ActionFrequencies.Length ? board.ActionFrequencies[index] : null;
    }

    private static double? ActionEv(ReportBoardData board, int index)
    {
        // An EV is returned only when the action's frequency on this board is solver-approved;
        // otherwise it is null.
        return index >= 0 && index < board.ActionEvChips.Length && IsSolverApproved(Frequency(board, index))
            ? board.ActionEvChips[index]
            : null;
    }

    private static bool IsSolverApproved(double? frequency)
    {
        return frequency is { } value && Belrirel.Core.Solving.BelrirelSolver.IsSolverApproved(value);
    }

    // Adds one weighted value to a (sum, weight) pair; missing values and
    // non-positive weights are skipped.
    private static void Accumulate(double? value, double weight, ref double total, ref double totalWeight)
    {
        if (value is null || weight <= 0)
        {
            return;
        }

        total += weight * value.Value;
        totalWeight += weight;
    }

    // Weighted mean, or null when nothing was accumulated.
    private static double? Mean(double total, double weight) => weight > 0 ? total / weight : null;

    /// <summary>
    /// Unlike Mean, a zero weight gives 0 rather than null, so reach and matchup shares are never
    /// missing.
    /// </summary>
    private static double Share(double total, double weight) => weight > 0 ? total / weight : 0;

    private static ReportColumn Add(
        List<ReportValueSlot> slots,
        string id,
        string header,
        string label,
        string category,
        double width,
        bool groupStart,
        ReportValueSlot slot,
        double? baseline = null,
        string? description = null)
    {
        var column = new ReportColumn
        {
            Id = id,
            Header = header,
            Label = label,
            Description = description,
            Category = category,
            Width = width,
            Kind = ReportColumnKind.Value,
            GroupStart = groupStart,
            Sort = ReportSortKind.Value,
            IsShare = slot.IsShare,
            Baseline = baseline,
            ValueIndex = slots.Count,
        };
        // The column's ValueIndex was read from slots.Count before this add, so it always equals
        // the slot's position and BuildRow can index its arrays by it.
        slots.Add(slot);
        return column;
    }

    /// <summary>A board column and a strategy column.</summary>
    public static ReportTableLayout BoardAndStrategy { get; } = new(
    [
        new ReportColumn { Id = "board", Header = "Board", Width = BoardWidth, Kind = ReportColumnKind.Board },
        new ReportColumn { Id = "strategy", Header = "Strategy", Width = 96, Kind = ReportColumnKind.Strategy },
    ], []);

    /// <summary>The board column alone.</summary>
    public static ReportTableLayout BoardOnly { get; } = new(
    [
        new ReportColumn { Id = "board", Header = "Board", Width = BoardWidth, Kind = ReportColumnKind.Board },
    ], []);
}

/*
 * Builds the scatter, ranked-line and mix plot models for the report and keeps the comparison
 * panels in step with one another. Each builder records the rows it plotted in _plotRows, so a
 * plot index i maps to _plotRows[i] when handling selection, hover and the selected-board list.
 * Subscribe stores an unsubscribe closure for each plot model, and UnsubscribePlots runs and
 * clears them all. Selection, focus and viewport changes from one panel are copied to the others
 * while _syncingPlots is set, which stops the copies from echoing back.
 */
using AvaloniaColors = Avalonia.Media.Color;
using AvaloniaPoint = Avalonia.Point;
using AvaloniaSize = Avalonia.Size;
using System.Collections;
using System.Collections.Immutable;
using Avalonia.Media.Immutable;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaControls.Plots;
using Belrirel.Ui.Features.Reports.Filters;
using Belrirel.Ui.Features.Reports.Table;

namespace Belrirel.Ui.Features.Reports;

/// <summary>
/// Globally filtered report surface that can compare a selected metric against any aggregate axis.
/// </summary>
public sealed partial class AggregatedReportViewModel : ObservableObject, IDisposable
{
    /// <summary>
    /// Keeps the user's picks across a rebuild by matching option values, so an action that still
    /// exists stays selected under its new index-based option.
    /// </summary>
    private void RebuildCompareOptions()
    {
        var selected = CompareOptions.Where(option => option.IsSelected).Select(option => option.Value).ToHashSet();
        foreach (var option in CompareOptions)
            option.PropertyChanged -= OnCompareOptionChanged;
        var options = _actions.Select((action, index) => ReportActionOption.For(index, action)).ToList();
        foreach (var option in options)
        {
            // IsSelected is restored before the handler is attached, so restoring a pick does not
            // trigger a plot rebuild for each option.
            option.IsSelected = selected.Contains(option.Value);
            option.PropertyChanged += OnCompareOptionChanged;
        }

        CompareOptions = options;
    }

    private void OnCompareOptionChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // While ClearCompare is unticking options, this skips the per-option rebuilds;
        // ClearCompare rebuilds once when it finishes.
        if (!_clearingCompare && e.PropertyName == nameof(ReportActionOption.IsSelected))
            RebuildPlot();
    }

    [RelayCommand]
    private void ClearCompare()
    {
        // Returns early when nothing is ticked, so the plot is not rebuilt without need.
        if (!CompareOptions.Any(option => option.IsSelected))
            return;
        _clearingCompare = true;
        try
        {
            foreach (var option in CompareOptions)
                option.IsSelected = false;
        }
        finally
        {
            _clearingCompare = false;
        }

        RebuildPlot();
    }

    private ScatterPlotModel? BuildScatterPlot(IReadOnlyList<ReportRow> rows)
    {
        var x = XColumn;
        var y = YColumn;
        if (x == null || y == null)
            return null;
        // The rows are stored in the order given, so scatter point i is rows[i].
        _plotRows = rows;
        return ScatterFor(rows, x, y);
    }

    private LinePlotModel? BuildLinePlot(IReadOnlyList<ReportRow> rows, HashSet<int> active)
    {
        var metric = YColumn;
        if (metric == null)
            return null;

        // Only active rows form the main series, and _plotRows follows that ranked order. With 10
        // rows and 7 active, the line has 7 values, and the reference line ranks all 10 when
        // ShowsInactive is set.
        var ranked = Rank(rows.Where(row => active.Contains(row.Id)), metric);
        _plotRows = ranked;
        var values = ranked.Select(row => PlotValue(row, metric)).ToList();
        var reference = ShowsInactive && ranked.Count < rows.Count
            ? Rank(rows, metric).Select(row => PlotValue(row, metric)).ToList()
            : null;
        // If any plotted value, reference values included, is negative, a zero baseline is drawn
        // unless the metric sets its own baseline.
        var crossesZero = values.Concat(reference ?? []).Any(value => value < 0);
        return new LinePlotModel(values)
        {
            XLabel = $"Boards by {metric.Label} ({(RanksHighToLow ? "high → low" : "low → high")})",
            YLabel = AxisLabel(metric),
            ValueFormat = metric.IsShare ? PlotAxisFormat.Percent : PlotAxisFormat.Number,
            Baseline = metric.Baseline ?? (crossesZero ? 0 : null),
            ReferenceValues = reference
        };
    }

    /// <summary>
    /// Missing values always sort last: they count as double.MinValue when sorting high to low and
    /// as double.MaxValue when sorting low to high.
    /// </summary>
    private List<ReportRow> Rank(IEnumerable<ReportRow> rows, ReportColumn metric) =>
        RanksHighToLow ? rows.OrderByDescending(row => Value(row, metric) ?? double.MinValue).ToList() : rows.OrderBy(row => Value(row, metric) ?? double.MaxValue).ToList();

    private RadVizPlotModel? BuildMixPlot(IReadOnlyList<ReportRow> rows)
    {
        var layout = Layout;
        if (layout == null || _actions.Count == 0)
            return null;
        // Each action needs a layout column with the id "freq-" plus its DataIndex. If any one is
        // absent, no mix plot is built. Within a row, a missing value is plotted as 0.
        var columns = _actions.Select(action => layout.Columns.FirstOrDefault(column => column.Id == $"freq-{action.DataIndex}")).ToList();
        if (columns.Any(column => column == null))
            return null;
        _plotRows = rows;
        var anchors = _actions.Select(action => new PlotAnchor(action.Label, action.Color)).ToList();
        var values = rows.Select(row => (IReadOnlyList<double>)columns.Select(column => Value(row, column!) ?? 0).ToList()).ToList();
        return new RadVizPlotModel(anchors, values) { ItemColors = rows.Select(row => ReportPointColors.Resolve(row, ActiveColorBy)).ToList(), ItemOpacities = ReportPointOpacity.For(rows) };
    }

    /// <summary>
    /// The handlers are held in locals so that the exact same delegate instances can be removed
    /// later by the stored closure.
    /// </summary>
    private void Subscribe(PlotModel model)
    {
        Action onSelectionChanged = () => OnPanelSelectionChanged(model);
        Action onFocusChanged = () => OnPanelFocusChanged(model);
        System.ComponentModel.PropertyChangedEventHandler onPropertyChanged = (_, e) => OnPlotPropertyChanged(model, e);
        model.SelectionChanged += onSelectionChanged;
        model.FocusChanged += onFocusChanged;
        model.PropertyChanged += onPropertyChanged;
        _unsubscribePlots.Add(() =>
        {
            model.SelectionChanged -= onSelectionChanged;
            model.FocusChanged -= onFocusChanged;
            model.PropertyChanged -= onPropertyChanged;
        });
    }

    private void UnsubscribePlots()
    {
        foreach (var unsubscribe in _unsubscribePlots)
            unsubscribe();
        _unsubscribePlots.Clear();
        // The hover source is dropped because the models it referred to are no longer subscribed.
        _hoverSource = null;
    }

    /// <summary>
    /// Keeps every comparison panel on the selection the user made in any one of them.
    /// </summary>
    private void OnPanelSelectionChanged(PlotModel source)
    {
        // Applying the selection to other panels raises their SelectionChanged events; this guard
        // ignores those echoes.
        if (_syncingPlots)
            return;
        MirrorToOtherPanels(source, panel => panel.Select(source.SelectedIndices));
        // Indices outside _plotRows are dropped, and the rest are turned into row ids.
        _selectedBoardIds = source.SelectedIndices
            .Where(index => index >= 0 && index < _plotRows.Count)
            .Select(index => _plotRows[index].Id)
            .ToHashSet();
        RebuildSelectedBoards();
    }

    /// <summary>
    /// Keeps every comparison panel visually aligned with the focused point.
    /// </summary>
    private void OnPanelFocusChanged(PlotModel source)
    {
        if (_syncingPlots)
            return;
        MirrorToOtherPanels(source, panel => panel.Focus(source.FocusedIndex));
        OnPlotFocusChanged();
    }

    private void MirrorToOtherPanels(PlotModel source, Action<PlotModel> apply)
    {
        // With fewer than two panels there is nothing to copy, and the sync flag is not touched.
        if (ComparePanels.Count < 2)
            return;
        _syncingPlots = true;
        try
        {
            foreach (var panel in ComparePanels)
                if (!ReferenceEquals(panel.Plot, source))
                    apply(panel.Plot);
        }
        finally
        {
            _syncingPlots = false;
        }
    }

    /// <summary>
    /// Keeps plots linked and mirrors the nearest point into the tooltip and table below.
    /// </summary>
    private void OnPlotPropertyChanged(PlotModel source, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // Only hover and viewport changes matter here; any other property change is ignored.
        if (e.PropertyName is not (nameof(PlotModel.HoveredIndex) or nameof(PlotModel.HoveredX) or nameof(PlotModel.HoveredY) or nameof(PlotModel.Viewport)))
            return;
        if (e.PropertyName is nameof(PlotModel.HoveredIndex) or nameof(PlotModel.HoveredX) or nameof(PlotModel.HoveredY))
        {
            UpdateHoveredBoard(source);
            return;
        }

        // The viewport is copied only when this change did not come from a copy, but zoom state is
        // re-announced for every panel.
        if (!_syncingPlots)
            MirrorToOtherPanels(source, panel => panel.Viewport = source.Viewport);
        OnPropertyChanged(nameof(IsPlotZoomed));
    }

    private void UpdateHoveredBoard(PlotModel source)
    {
        // A cleared hover, such as index -1, wipes the card only if it comes from the panel that
        // owns the hover, or if no panel owns it. This way, a panel the pointer is leaving cannot
        // erase a hover that another panel has just set.
        if (source.HoveredIndex < 0 || source.HoveredIndex >= _plotRows.Count)
        {
            if (ReferenceEquals(source, _hoverSource) || _hoverSource == null)
                ClearHoveredBoard();
            return;
        }

        // When the hover moves to another panel, the old card and highlight are cleared first.
        if (!ReferenceEquals(source, _hoverSource))
        {
            ClearHoveredBoard();
            _hoverSource = source;
        }

        var row = _plotRows[source.HoveredIndex];
        HoveredBoard = new ReportHoverCard(row, HoverStats(row, source), source.IsActive(source.HoveredIndex));
        TooltipX = source.HoveredX;
        TooltipY = source.HoveredY;
        // Only the panel that produced the hover is flagged; every other panel is unflagged.
        foreach (var panel in ComparePanels)
            panel.IsHovered = ReferenceEquals(panel.Plot, source);
    }

    private List<ReportHoverStat> HoverStats(ReportRow row, PlotModel source)
    {
        var stats = new List<ReportHoverStat>();
        // In mix mode there is one line per action, drawn in that action's colour. An action with
        // no frequency column is skipped.
        if (ChartKind == ReportChartKind.Mix)
        {
            foreach (var action in _actions)
            {
                var column = Layout?.Columns.FirstOrDefault(column => column.Id == $"freq-{action.DataIndex}");
                if (column != null)
                    stats.Add(new(action.Label, Format(column, Value(row, column)), new ImmutableSolidColorBrush(action.Color)));
            }
        }
        else
        {
            var x = ChartKind == ReportChartKind.Scatter ? XColumn : null;
            // A panel's own metric comes before the global Y column, so each panel's tooltip shows
            // the value it plots.
            var y = ComparePanelFor(source)?.Metric ?? YColumn;
            Add(x);
            Add(y);
            // The ev and eq columns for the actor's side are added unless they are already shown
            // as the X or Y line.
            var side = ActorIsOop ? "Oop" : "Ip";
            foreach (var id in new[] { $"ev{side}", $"eq{side}" })
                if (x?.Id != id && y?.Id != id)
                    Add(Layout?.Columns.FirstOrDefault(column => column.Id == id));
        }

        // Matchups is added only when the row id indexes _boardData, rounded and formatted with
        // thousands separators, for example 1234.6 becomes "1,235".
        if (row.Id >= 0 && row.Id < _boardData.Count)
            stats.Add(new("Matchups", System.Math.Round(_boardData[row.Id].Matchup).ToString("N0"), null));
        return stats;

        void Add(ReportColumn? column)
        {
            if (column != null)
                stats.Add(new(HoverLabel(column), Format(column, Value(row, column)), null));
        }
    }

    /// <summary>
    /// Frequency columns get a "Freq: " prefix so they read differently from other metrics with the
    /// same header.
    /// </summary>
    private static string HoverLabel(ReportColumn column) =>
        column.Id.StartsWith("freq-", StringComparison.Ordinal) ? $"Freq: {column.Header}" : column.Header;

    private void ClearHoveredBoard()
    {
        HoveredBoard = null;
        _hoverSource = null;
        foreach (var panel in ComparePanels)
            panel.IsHovered = false;
    }

    private ReportComparePanel? ComparePanelFor(PlotModel plot) => ComparePanels.FirstOrDefault(panel => ReferenceEquals(panel.Plot, plot));

    private void RebuildSelectedBoards()
    {
        var plot = Plot;
        var x = XColumn;
        var y = YColumn;
        // Without a plot or both axes, all selection outputs are reset to empty.
        if (plot == null || x == null || y == null)
        {
            SelectedBoards = [];
            InactiveSelectedBoards = [];
            SelectionSummary = string.Empty;
            return;
        }

        // Selected rows are listed from highest to lowest Y value, and rows with no Y value come
        // last.
        var entries = plot.SelectedIndices
            .Where(index => index >= 0 && index < _plotRows.Count)
            .Select(index => (Row: _plotRows[index], IsActive: plot.IsActive(index)))
            .OrderByDescending(entry => Value(entry.Row, y) ?? double.MinValue)
            .ToList();
        SelectedBoards = entries.Where(entry => entry.IsActive).Select(entry => Describe(entry.Row, x, y, true)).ToList();
        InactiveSelectedBoards = entries.Where(entry => !entry.IsActive).Select(entry => Describe(entry.Row, x, y, false)).ToList();
        var values = SelectedBoards.Select(board => board.Row).ToList();
        // The summary is built from active selected boards only. Mix shows a count, Lines shows
        // the Y range, and Scatter shows both the X and Y ranges.
        SelectionSummary = values.Count == 0
            ? string.Empty
            : ChartKind == ReportChartKind.Mix
                ? $"{values.Count} boards"
                : ChartKind == ReportChartKind.Lines
                    ? $"{y.Header} {Range(values, y)}"
                    : $"{x.Header} {Range(values, x)} · {y.Header} {Range(values, y)}";
        MarkSelectedBoard();
    }

    /// <summary>
    /// X and Y are each formatted with their own column's rules for the board list.
    /// </summary>
    private ReportSelectedBoard Describe(ReportRow row, ReportColumn x, ReportColumn y, bool isActive) =>
        new(row, Format(x, Value(row, x)), Format(y, Value(row, y)), isActive);
}

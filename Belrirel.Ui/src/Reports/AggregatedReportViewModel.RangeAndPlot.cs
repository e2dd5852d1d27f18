/*
 * Loads the selected board's detail, builds the action filter, picks the plot axes and rebuilds
 * the plot for the aggregated report. LoadSelectedRangeAsync stores the fetched detail in
 * _selectedDetail. RebuildSelectedRange and RebuildHandCard then derive SelectedRange,
 * SelectionStats and HandCard from it and the current line. RebuildPlot uses compare panels when
 * scatter compare metrics are picked, and otherwise builds one plot by ChartKind. It marks
 * inactive points and reapplies the board selection. _plotRows maps plot point indices back to
 * rows and is shared by the inactive marking and RestoreSelection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.Api.Contracts.Reports;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaControls.Plots;
using Belrirel.AvaloniaTheme;
using Belrirel.Results;
using Belrirel.Ui.Features.Reports.Services;
using Belrirel.Ui.Features.Reports.Table;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.UserConfiguration;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.Reports;

/// <summary>View model for the aggregated report: a per-board metric table with lazy detail loading.</summary>
public sealed partial class AggregatedReportViewModel : ObservableObject, IDisposable
{
    /// <summary>Fetches the detail of the selected board on the current line and maps failures to a selection message.</summary>
    private async Task LoadSelectedRangeAsync(CancellationToken ct)
    {
        // Without a report, a selected row and a current line there is nothing to request, so all
        // state, including the busy flag, is left untouched.
        if (_report is not { } reportRef || SelectedRow is not { } row || CurrentLine() is not { } line)
            return;

        // The old message and retry flag are cleared before the request, so a previous failure is
        // not shown while the new detail loads.
        SelectionMessage = null;
        CanRetryDetail = false;
        IsDetailBusy = true;
        try
        {
            var result = await _reports.GetDetailAsync(reportRef, line.Key, row.Board, ct);
            // A result that arrives after cancellation is dropped without changing the detail,
            // range or message.
            if (ct.IsCancellationRequested)
                return;
            if (result.IsError)
            {
                // The diagnostic goes only to the log; the user sees the shorter text from
                // Describe.
                _logger.LogWarning(result.Error.Exception, "Board detail failed for {Board} on line {Line}: {Diagnostic}",
                    row.Board, line.Key, ReportErrorMessage.Diagnostic(result.Error));
                // The failure clears the previous board's detail, range and stats, so they are not
                // shown next to the error message.
                _selectedDetail = null;
                SelectedRange = null;
                SelectionStats = null;
                SelectionMessage = ReportErrorMessage.Describe(result.Error);
                CanRetryDetail = ReportErrorMessage.IsRetryable(result.Error);
                // With _selectedDetail now null, this sets HandCard to null.
                RebuildHandCard();
                return;
            }

            _selectedDetail = result.Value;
            RebuildSelectedRange();
        }
        finally
        {
            // A cancelled load leaves IsDetailBusy set; only a load that ran to completion or
            // failed clears it.
            if (!ct.IsCancellationRequested)
                IsDetailBusy = false;
        }
    }

    // A background recompute has no caller to await it — log rather than lose the exception.
    private async void RunAndForget(Task task)
    {
        // Cancellations are swallowed without logging; any other exception is logged and not
        // rethrown, so the async void method never throws.
        try
        {
            await task;
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Aggregated report background work failed");
        }
    }

    private void RebuildSelectedRange()
    {
        // Without detail or a current line, the existing SelectedRange and SelectionStats are kept
        // as they are.
        if (_selectedDetail is not { } detail || CurrentLine() is not { } line)
            return;

        // The range depends on the action list, perspective, chip scale, selected action, EV mode
        // and bet size display setting, so a change to any of them needs this rebuild.
        SelectedRange = ReportRangeModel.Build(detail, line, _actions, ShowsOopRange, ChipsPerBigBlind(), SelectedActionIndex, ShowsMatrixEv,
            UserConfig.Settings.BetSizeDisplayMode);
        SelectionStats = ReportSelectionStats.From(detail, ShowsOopRange, ChipsPerBigBlind());
        RebuildHandCard();
    }

    /// <summary>
    /// HandCard is non-null only while both a detail and a hovered combo group exist.
    /// </summary>
    private void RebuildHandCard()
        => HandCard = _selectedDetail is { } detail && HoveredComboGroup is { } group
            ? ReportHandCard.From(detail, group, _actions, ShowsOopRange, ActorIsOop, ChipsPerBigBlind())
            : null;

    private void RebuildActionOptions()
    {
        // The options list starts with the "All" entry, then adds one option per action carrying
        // its index.
        var options = new List<ReportActionOption> { ReportActionOption.All() };
        options.AddRange(_actions.Select((ReportAction action, int index) => ReportActionOption.For(index, action)));
        ActionOptions.SetOptions(options);
        ActionOptions.SetSelection(SelectedActionIndex);
        // The chip list is the action options followed by this view model itself as the last item.
        MatrixChips = [.. ActionOptions.Options, this];
    }

    private void OnActionOptionRequested(SelectionOption<int> option) => SelectedActionIndex = option.Value;

    /// <summary>
    /// Choosing the selected action again resets the index to -1. For example, with 2 selected,
    /// ToggleAction(2) gives -1 and ToggleAction(3) gives 3.
    /// </summary>
    [RelayCommand]
    private void ToggleAction(int actionIndex) => SelectedActionIndex = SelectedActionIndex == actionIndex ? -1 : actionIndex;

    private void RebuildAxisChoices(ReportTableLayout layout)
    {
        IReadOnlyList<ReportColumn> columns = layout.AxisColumns;
        AxisColumns = columns;
        // Each category becomes a header item with a null column, followed by its columns. GroupBy
        // keeps first-seen category order, so columns A1, B1, A2 give header A, A1, A2, header B,
        // B1.
        AxisItems = columns
            .GroupBy(column => column.Category)
            .SelectMany(group => group.Select(column => new ReportAxisItem(group.Key, column)).Prepend(new ReportAxisItem(group.Key, null)))
            .ToList();
        // X keeps the previous column if its id is still present. Otherwise it takes "eqIp", then
        // the first column, and is null when there are no columns.
        XColumn = columns.FirstOrDefault(column => column.Id == XColumn?.Id) ?? columns.FirstOrDefault(column => column.Id == "eqIp") ?? columns.FirstOrDefault();
        // Y keeps the previous column if its id is still present. Otherwise it takes the first
        // value column whose id starts with "freq-", then the second column, then the first.
        YColumn = columns.FirstOrDefault(column => column.Id == YColumn?.Id)
            ?? columns.FirstOrDefault(column => column.Kind == ReportColumnKind.Value && column.Id.StartsWith("freq-", StringComparison.Ordinal))
            ?? columns.Skip(1).FirstOrDefault() ?? columns.FirstOrDefault();
        // XItem and YItem are derived from the columns and items just replaced, so their change is
        // raised explicitly.
        OnPropertyChanged(nameof(XItem));
        OnPropertyChanged(nameof(YItem));
    }

    private ReportAxisItem? AxisItemFor(ReportColumn? column)
        => column is null ? null : AxisItems.FirstOrDefault(item => item.Column == column);

    private void SelectAxisItem(ReportAxisItem? item, ReportColumn? current, Action<ReportColumn> apply, string itemProperty)
    {
        // A null item applies nothing; a normal item applies its column directly.
        if (item is null or { IsHeader: false })
        {
            if (item?.Column is { } column)
                apply(column);
            return;
        }

        // A picked header is not kept. The nearest column beyond it is applied, and itemProperty
        // is raised so the bound selection leaves the header.
        if (ColumnPastHeader(item, current) is { } column2)
            apply(column2);
        OnPropertyChanged(itemProperty);
    }

    /// <summary>Steps one selectable item past a header, in the direction of travel.</summary>
    private ReportColumn? ColumnPastHeader(ReportAxisItem header, ReportColumn? current)
    {
        var items = AxisItems;
        // The header index is found by counting items before it. currentIndex is -1 for no current
        // column, so the search then always steps forward.
        var index = items.TakeWhile(item => item != header).Count();
        var currentIndex = current is null ? -1 : items.TakeWhile(item => item.Column != current).Count();
        // With items hA, a1, a2, hB, b1 and current a2 (2), picking hB (3) steps +1 to b1. With
        // current b1 (4), it steps -1 to a2.
        var step = index > currentIndex ? 1 : -1;
        for (var i = index + step; i >= 0 && i < items.Count; i += step)
        {
            if (items[i].Column is { } column)
                return column;
        }

        // When no column lies in that direction, the current column is kept.
        return current;
    }

    private void RebuildPlot()
    {
        if (_deferPlot)
            return;

        // Active ids come from the non-total rows in _rows. PlottedRows may add more rows from
        // _source when ShowsInactive is set.
        HashSet<int> active = _rows.Where(row => !row.IsTotals).Select(row => row.Id).ToHashSet();
        IReadOnlyList<ReportRow> plottedRows = PlottedRows(active);
        // Handlers are detached from the old plots before new ones are built, and each new plot is
        // subscribed below.
        UnsubscribePlots();
        IReadOnlyList<ReportComparePanel> comparePanels = BuildComparePanels(plottedRows);
        ComparePanels = comparePanels;
        // Compare panels take precedence; the first panel's plot becomes Plot.
        PlotModel? plot = comparePanels.Count > 0 ? comparePanels[0].Plot : ChartKind switch
        {
            ReportChartKind.Lines => BuildLinePlot(plottedRows, active),
            ReportChartKind.Mix => BuildMixPlot(plottedRows),
            _ => BuildScatterPlot(plottedRows)
        };
        if (plot is null)
        {
            Plot = null;
            _plotRows = [];
            HoveredBoard = null;
            Legend = [];
            RebuildSelectedBoards();
            return;
        }

        // Each index is a position in _plotRows, which must line up with the points of the plot
        // just built. BuildComparePanels sets it for compare panels.
        List<int> inactive = _plotRows.Select((row, index) => (row, index)).Where(entry => !active.Contains(entry.row.Id)).Select(entry => entry.index).ToList();
        if (comparePanels.Count > 0)
        {
            foreach (ReportComparePanel panel in comparePanels)
            {
                panel.Plot.SetInactive(inactive);
                Subscribe(panel.Plot);
            }
        }
        else
        {
            plot.SetInactive(inactive);
            Subscribe(plot);
        }

        Plot = plot;
        // The legend is built after Plot is assigned because BuildLegend inspects Plot for line
        // charts.
        Legend = BuildLegend(inactive.Count > 0);
        RestoreSelection(comparePanels.Count > 0 ? comparePanels.Select(panel => panel.Plot) : [plot]);
        if (SelectedBoardIndex >= 0)
            FocusInPlot(SelectedBoardIndex);
        RebuildSelectedBoards();
    }

    /// <summary>Reapplies the carried-over board selection once per resulting plot instance.</summary>
    private void RestoreSelection(IEnumerable<PlotModel> plots)
    {
        // Only rows still present in _plotRows are reselected. If none remain, no plot is touched.
        if (_selectedBoardIds.Count == 0)
            return;

        List<int> indices = _plotRows
            .Select((row, index) => (row, index))
            .Where(entry => _selectedBoardIds.Contains(entry.row.Id))
            .Select(entry => entry.index)
            .ToList();
        if (indices.Count == 0)
            return;

        // _syncingPlots is raised around the Select calls and reset in finally even if a call
        // throws.
        _syncingPlots = true;
        try
        {
            foreach (PlotModel plot in plots)
                plot.Select(indices);
        }
        finally
        {
            _syncingPlots = false;
        }
    }

    /// <summary>Plotted rows: the source's non-total rows, only the active ones unless inactive rows are shown, ordered by id.</summary>
    private IReadOnlyList<ReportRow> PlottedRows(HashSet<int> active)
        => _source.Items.Where(row => !row.IsTotals && (ShowsInactive || active.Contains(row.Id))).OrderBy(row => row.Id).ToList();

    private IReadOnlyList<ReportLegendEntry> BuildLegend(bool hasInactive)
    {
        // Line charts show the line legend only when the plot has reference values. Other charts
        // show the colour legend, plus the inactive entry when any point is inactive.
        if (ChartKind == ReportChartKind.Lines)
            return Plot is LinePlotModel { ReferenceValues: not null }
                ? ReportPointColors.LineLegend
                : [];

        List<ReportLegendEntry> legend = ReportPointColors.Legend(ActiveColorBy).ToList();
        if (hasInactive)
            legend.Add(ReportPointColors.InactiveLegendEntry);
        return legend;
    }

    private IReadOnlyList<ReportComparePanel> BuildComparePanels(IReadOnlyList<ReportRow> rows)
    {
        // Compare panels exist only for scatter charts with an X column and a layout.
        if (ChartKind != ReportChartKind.Scatter || XColumn is not { } x || Layout is not { } layout)
            return [];

        // Each selected compare option maps to its frequency column id. Options with no matching
        // layout column yield null and are dropped on the next line.
        List<ReportColumn?> picked = [.. CompareOptions.Where(option => option.IsSelected).Select(option => layout.Columns.FirstOrDefault(column => column.Id == FrequencyColumnId(option.Value)))];
        List<ReportColumn> metrics = [.. picked.OfType<ReportColumn>()];
        if (metrics.Count == 0)
            return [];

        // _plotRows is set to the same rows the panels plot, so point index i is rows[i].
        _plotRows = rows;
        List<ReportComparePanel> panels = metrics.Select(metric => new ReportComparePanel(metric, ScatterFor(rows, x, metric))).ToList();
        // Shared extent so the panels are mutually comparable, not independently fitted to their own ranges.
        PlotBounds extent = ScatterPlotModel.Union(panels.Select(panel => panel.Plot).ToList());
        foreach (ReportComparePanel panel in panels)
            panel.Plot.SharedBounds = extent;
        return panels;
    }

    /// <summary>
    /// An action index with DataIndex 4 gives "freq-4". An index outside the action list gives
    /// string.Empty.
    /// </summary>
    private string FrequencyColumnId(int actionIndex)
        => actionIndex >= 0 && actionIndex < _actions.Count ? $"freq-{_actions[actionIndex].DataIndex}" : string.Empty;

    private ScatterPlotModel ScatterFor(IReadOnlyList<ReportRow> rows, ReportColumn x, ReportColumn y)
    {
        // Opacity values are read by row index, so they are taken in the same order as the points.
        IReadOnlyList<double> opacity = ReportPointOpacity.For(rows);
        // A row with no value on an axis is plotted at NaN.
        return new ScatterPlotModel(
            rows.Select((row, index) => new ScatterPoint(PlotValue(row, x) ?? double.NaN, PlotValue(row, y) ?? double.NaN,
                ReportPointColors.Resolve(row, ActiveColorBy), opacity[index])).ToList())
        {
            // Share columns are formatted as percentages; all others as plain numbers.
            XLabel = AxisLabel(x),
            YLabel = AxisLabel(y),
            XFormat = x.IsShare ? PlotAxisFormat.Percent : PlotAxisFormat.Number,
            YFormat = y.IsShare ? PlotAxisFormat.Percent : PlotAxisFormat.Number
        };
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DynamicData;
using Belrirel.Results;
using Belrirel.Api.Contracts.Reports;
using Belrirel.Api.Contracts.Reports.Models;
using Belrirel.AvaloniaControls.Plots;
using Belrirel.Core.Sims.Models;
using Belrirel.Ui.Features.Reports.Filters;
using Belrirel.Ui.Features.Reports.Services;
using Belrirel.Ui.Features.Reports.Table;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Shared.UserConfiguration.Options;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.Reports;

/// <summary>
/// A client-aggregated flop report: loads a sim's report, builds the board table and plot for the
/// current line, keeps category totals for the visible boards and fetches the selected board's detail.
/// </summary>
public sealed partial class AggregatedReportViewModel : ObservableObject, IDisposable
{
    public ReportAxisItem XItem
    {
        get => AxisItemFor(XColumn);
        set => SelectAxisItem(value, XColumn, column => XColumn = column, nameof(XItem));
    }

    public ReportAxisItem YItem
    {
        get => AxisItemFor(YColumn);
        set => SelectAxisItem(value, YColumn, column => YColumn = column, nameof(YItem));
    }

    public bool IsPlotZoomed => Plot?.IsZoomed == true;

    /// <summary>The drag mode is not user-selectable.</summary>
    public bool CanChooseDragMode => false;

    public int DragModeIndex
    {
        get => (int)DragMode;
        set => DragMode = (PlotDragMode)value;
    }

    public IReadOnlyList<ReportColorByOption> ColorByOptions => ReportColorByOption.All;

    [RelayCommand]
    private void ToggleShowsInactive() => ShowsInactive = !ShowsInactive;

    private ReportColorBy ActiveColorBy => ColorBy?.Value ?? ReportColorBy.None;

    public bool HasLegend => Legend.Count > 0;

    public bool IsComparing => ComparePanels.Count > 0;

    /// <summary>Rank order combo index: 0 = highest to lowest (the default), 1 = lowest to highest.</summary>
    public int RankOrderIndex
    {
        // Any index other than 0 means lowest to highest.
        get => RanksHighToLow ? 0 : 1;
        set => RanksHighToLow = value == 0;
    }

    public bool IsScatterChart => ChartKind == ReportChartKind.Scatter;

    public bool IsLinesChart => ChartKind == ReportChartKind.Lines;

    public bool IsMixChart => ChartKind == ReportChartKind.Mix;

    public int ChartKindIndex
    {
        get => (int)ChartKind;
        set => ChartKind = (ReportChartKind)value;
    }

    public bool HasHoveredBoard => HoveredBoard is not null;

    /// <summary>True when any board is selected.</summary>
    public bool HasPlotSelection => SelectedBoardCount > 0;

    /// <summary>Active plus inactive selections — the board count readout.</summary>
    public int SelectedBoardCount => SelectedBoards.Count + InactiveSelectedBoards.Count;

    public bool HasInactiveSelection => InactiveSelectedBoards.Count > 0;

    /// <summary>Inspected-line table clone: board + strategy always present, no optional toggles.</summary>
    public ReportTableLayout SelectionLayout => ReportTableBuilder.BoardAndStrategy;

    /// <summary>Inspected-line table clone: board + strategy only, no optional toggles.</summary>
    public ReportTableLayout BoardOnlyLayout => ReportTableBuilder.BoardOnly;

    /// <summary>
    /// With no current line this is false, so the labels mark IP as acting.
    /// </summary>
    public bool ActorIsOop => CurrentLine() is { } edited && string.Equals(edited.Actor, "OOP", StringComparison.OrdinalIgnoreCase);

    public string OopLabel => ActorIsOop ? "OOP · acting" : "OOP";

    public string IpLabel => ActorIsOop ? "IP" : "IP · acting";

    /// <summary>
    /// Action chips appear only while the shown range belongs to the acting player.
    /// </summary>
    public bool ShowsActionChips => SelectedRange is not null && ShowsOopRange == ActorIsOop;

    public CardRendererKind CardStyle => UserConfig.Settings.CardStyle;

    /// <summary>Loads the report for a sim, taking the big blind from the sim info.</summary>
    public Task LoadAsync(PostflopSimInfo simInfo, string lineKey, CancellationToken ct = default)
        => LoadCoreAsync(simInfo.Id, simInfo.BigBlind, lineKey, ct);

    /// <summary>Loads the report for a sim id alone — used when no poker config is to hand.</summary>
    public Task LoadAsync(Guid simInfoId, string lineKey, CancellationToken ct = default)
        => LoadCoreAsync(simInfoId, 0f, lineKey, ct);

    /// <summary>Loads the report for a sim. Returns whether this load still owns the page's state.</summary>
    internal async Task<bool> LoadCoreAsync(Guid simInfoId, float simBigBlind, string lineKey, CancellationToken ct)
    {
        // The target and host token are kept so a retry can repeat this load within the view's lifetime.
        _targetSimInfoId = simInfoId;
        _simBigBlind = simBigBlind;
        LineKey = lineKey;
        _hostToken = ct;
        var token = StartLoading(ct);
        try
        {
            IsBusy = true;
            ErrorMessage = null;
            ClearPlanRefusal();
            var resolved = await _reports.ResolveAsync(simInfoId, token);
            if (token.IsCancellationRequested) return false;
            if (resolved.IsError) { Fail(resolved.Error); return true; }
            var meta = await _reports.GetMetaAsync(resolved.Value, token);
            if (token.IsCancellationRequested) return false;
            if (meta.IsError) { Fail(meta.Error); return true; }
            var boards = await _reports.GetBoardsAsync(resolved.Value, token);
            if (token.IsCancellationRequested) return false;
            if (boards.IsError) { Fail(boards.Error); return true; }
            // The three fields are assigned together only after all three fetches succeed, so a
            // failure part-way never leaves meta or boards from one sim paired with a report from
            // another.
            _report = resolved.Value;
            _meta = meta.Value;
            _boards = boards.Value;
            return await LoadLineAsync(token);
        }
        catch (OperationCanceledException) { return false; }
        finally { if (!token.IsCancellationRequested) IsBusy = false; }
    }

    /// <summary>
    /// Clears the page for a load starting outside this view's lifetime — a sim piece whose
    /// context has not arrived yet — so a previous sim's report cannot keep showing.
    /// </summary>
    public void ShowLoading()
    {
        StartLoading(CancellationToken.None);
        ErrorMessage = null;
        ClearPlanRefusal();
        IsBusy = true;
    }

    /// <summary>
    /// Drops the refusal state so an unrelated outcome does not present a stale refusal with a
    /// reload action nobody asked for.
    /// </summary>
    private void ClearPlanRefusal()
    {
        PlanRefusal = null;
        _pageReload = null;
    }

    /// <summary>
    /// Shows an error banner for an outcome that is not a load failure, dropping whatever the page showed.
    /// </summary>
    public void ShowUnavailable(string message)
    {
        ShowNothingLoaded(message);
        // ShowNothingLoaded does not touch PlanRefusal, so a refusal shown earlier is dropped
        // here.
        PlanRefusal = null;
    }

    /// <summary>
    /// Shows the refusal's own message and keeps its reload action for the page.
    /// </summary>
    public void ShowPlanRefusal(ApiError refusal, Func<Task<bool>> reload)
    {
        // ShowNothingLoaded clears _pageReload, so the reload action must be stored after it.
        ShowNothingLoaded(ReportErrorMessage.Describe(refusal));
        PlanRefusal = refusal;
        _pageReload = reload;
    }

    /// <summary>
    /// The banner over a page that shows nothing: no load target survives, so RetryCommand goes
    /// inert until something re-binds the page.
    /// </summary>
    private void ShowNothingLoaded(string message)
    {
        _targetSimInfoId = null;
        _hostToken = default;
        _pageReload = null;
        // The cancelled load's finally will not reset IsBusy, so it is reset on the next line.
        _loading?.Cancel();
        IsBusy = false;
        ClearReport();
        ErrorMessage = message;
        CanRetry = false;
        Filter.SetBoards([]);
    }

    /// <summary>
    /// Retries the load that bound this page last: the whole report when the loaded report is for
    /// another sim, otherwise just the line.
    /// </summary>
    [RelayCommand]
    private Task Retry() => RetryCoreAsync();

    private Task<bool> RetryCoreAsync()
    {
        // After ShowNothingLoaded clears the target, or once the host token is cancelled, retry
        // does nothing.
        if (_targetSimInfoId is not { } simInfoId || _hostToken.IsCancellationRequested)
            return Task.FromResult(false);
        // A report bound to a different sim, or no report at all, needs the full resolve, meta and
        // boards load. Otherwise only the line data is refetched.
        if (_report is not { } report || report.SimInfoId != simInfoId)
            return LoadCoreAsync(simInfoId, _simBigBlind, LineKey, _hostToken);
        return ReloadLineCoreAsync();
    }

    [RelayCommand]
    private void ShowView(string? mode)
        => ViewMode = string.Equals(mode, "graph", StringComparison.OrdinalIgnoreCase)
            ? ReportViewMode.Graph
            : ReportViewMode.Table;

    [RelayCommand(CanExecute = nameof(CanSwapAxes))]
    private void SwapAxes()
    {
        (XColumn, YColumn) = (YColumn, XColumn);
    }

    /// <summary>
    /// Axes are fixed while compare panels are open.
    /// </summary>
    private bool CanSwapAxes() => !IsComparing;

    [RelayCommand]
    private void ShowChart(string? kind)
        => ChartKind = kind?.ToLowerInvariant() switch
        {
            "lines" => ReportChartKind.Lines,
            "mix" => ReportChartKind.Mix,
            _ => ReportChartKind.Scatter
        };

    /// <summary>Clears the plot's current inspected selection(s) without fitting the view.</summary>
    [RelayCommand]
    private void ClearPlotSelection() => Plot?.ClearSelection();

    /// <summary>Fits the chart back to its loaded sample.</summary>
    [RelayCommand]
    private void ResetView() => Plot?.ResetView();

    [RelayCommand]
    private void ToggleGraphOptions() => IsGraphOptionsOpen = !IsGraphOptionsOpen;

    [RelayCommand]
    private void ClearHandCard() => HoveredComboGroup = null;

    /// <summary>
    /// Graph plot click: inspect that board, or — clicking the already-inspected board a second
    /// time — deselect. Null or totals rows are ignored.
    /// </summary>
    [RelayCommand]
    private void SelectBoard(ReportRow? row)
    {
        if (row is null || row.IsTotals) return;
        if (SelectedBoardIndex == row.Id)
        {
            ClearSelection();
            return;
        }
        InspectRowAsBoard(row);
    }

    /// <summary>
    /// Selects a row's board as the inspected strategy, starting the detail fetch and focusing it
    /// in the plot.
    /// </summary>
    private void InspectRowAsBoard(ReportRow row)
    {
        // Re-inspecting the same board would reset the range side and action pick and refetch its
        // detail. The early return keeps them.
        if (SelectedBoardIndex == row.Id) return;
        SelectedRow = row;
        SelectedBoardIndex = row.Id;
        ClearSelectedRange();
        // A newly inspected board opens on the acting player's range with no action picked.
        ShowsOopRange = ActorIsOop;
        SelectedActionIndex = -1;
        MarkSelectedBoard();
        FocusInPlot(row.Id);
        StartSelectedRange();
    }

    [RelayCommand]
    private void ClearSelection()
    {
        SelectedRow = null;
        SelectedBoardIndex = -1;
        ClearSelectedRange();
        MarkSelectedBoard();
        Plot?.ClearFocus();
    }

    private void ClearSelectedRange()
    {
        CancelDetail();
        _selectedDetail = null;
        SelectedRange = null;
        SelectionStats = null;
        SelectionMessage = null;
        RebuildHandCard();
    }

    private void FocusInPlot(int boardId)
    {
        var plot = Plot;
        if (plot is null) return;
        // The plot is indexed by position in _plotRows, not by board Id, and a board missing from
        // the plot is not focused.
        var index = IndexOfBoard(boardId);
        if (index >= 0) plot.Focus(index);
    }

    /// <summary>Index of a board by its stable <see cref="ReportRow.Id"/>, or -1.</summary>
    private int IndexOfBoard(int boardId)
    {
        for (var i = 0; i < _plotRows.Count; i++)
            if (_plotRows[i].Id == boardId) return i;
        return -1;
    }

    private void MarkSelectedBoard()
    {
        foreach (var line in SelectedBoards.Concat(InactiveSelectedBoards))
            line.IsSelected = line.Row.Id == SelectedBoardIndex;
    }

    [RelayCommand]
    private void SortBy(string? columnId)
    {
        var column = Layout?.Columns.FirstOrDefault(c => c.Id == columnId);
        if (column is null || column.Sort == ReportSortKind.None) return;
        // Clicking the current sort column flips its direction, while a different column starts
        // descending.
        Sort = Sort.ColumnId == column.Id
            ? new ReportSort(column.Id, !Sort.Descending)
            : new ReportSort(column.Id, true);
        RebuildHeaders();
        _comparer.OnNext(BuildComparer(column, Sort.Descending));
    }

    private async Task<bool> LoadLineAsync(CancellationToken ct)
    {
        if (_report is not { } report || _meta is null || _boards is null) return false;
        // An unknown line key falls back to the first line. LineKey itself keeps the requested
        // key.
        var line = _meta.Lines.FirstOrDefault(l => l.Key == LineKey) ?? _meta.Lines.FirstOrDefault();
        if (line is null) { Fail("This report has no lines."); return true; }
        // Totals are reset and refetched only when the line key changes. A retry or hand-selection
        // refresh of the same line keeps its line totals and only rescopes them.
        var totalsAreStale = _categoryTotalsLineKey != line.Key;
        if (totalsAreStale) ResetCategoryTotals();
        // A hand selection fetches the hand aggregate in place of the eager board data.
        var selection = Filter.BuildHandSelection();
        if (selection is null)
        {
            var eager = await _reports.GetEagerAsync(report, line.Key, ct);
            if (ct.IsCancellationRequested) return false;
            if (eager.IsError) { Fail(eager.Error); return true; }
            _boardData = ReportBoardData.FromEager(eager.Value, _boards);
            _boardDataIsHandSelection = false;
        }
        else
        {
            var aggregate = await _reports.GetHandAggAsync(report, line.Key, selection, ct);
            if (ct.IsCancellationRequested) return false;
            if (aggregate.IsError) { Fail(aggregate.Error); return true; }
            _boardData = ReportBoardData.FromHandAgg(aggregate.Value, _boards);
            _boardDataIsHandSelection = true;
        }
        _actions = ReportActions.ForLine(line, ChipsPerBigBlind(), _meta?.EffectiveStackChips ?? 0, UserConfig.Settings.BetSizeDisplayMode);
        ErrorMessage = null;
        CanRetry = false;
        RebuildRows(line);
        // Board data has changed, so the inspected board's range detail is fetched again.
        if (SelectedRow is not null) StartSelectedRange();
        if (totalsAreStale) StartCategoryTotals(report, line.Key);
        return true;
    }

    private void StartCategoryTotals(FlopReportRef report, string lineKey)
    {
        // Starting a new line invalidates every view-owned line total immediately. Keeping the
        // previous line's available totals while the next response is in flight or has failed
        // would present misleading category baselines.
        CancelLineTotals();
        _categoryTotalsLineKey = lineKey;
        _lineTotalsLoading = new CancellationTokenSource();
        RunAndForget(LoadCategoryTotalsAsync(report, lineKey, _lineTotalsLoading.Token));
    }

    private async Task LoadCategoryTotalsAsync(FlopReportRef report, string lineKey, CancellationToken ct)
    {
        // A null board list with zero total boards asks for the unscoped, whole-line totals.
        // Scoped requests pass the visible board ids and TotalCount instead.
        var totals = await _reports.GetCategoryTotalsAsync(report, lineKey, boards: null, boardCount: 0, ct);
        if (ct.IsCancellationRequested) return;
        if (totals.IsError)
        {
            _logger.LogWarning(totals.Error.Exception, "Category totals unavailable for line {Line}: {Diagnostic}",
                lineKey, ReportErrorMessage.Diagnostic(totals.Error));
            // With the line totals cleared, RefreshCategoryTotals returns early until a later line
            // load succeeds. No scoped fetch is started against a missing baseline.
            _lineCategoryTotals = null;
            Filter.SetCategoryTotalsUnavailable();
            return;
        }
        _lineCategoryTotals = totals.Value;
        RefreshCategoryTotals();
    }

    private void RefreshCategoryTotals()
    {
        if (_lineCategoryTotals is null || _report is not { } report || CurrentLine() is not { } line)
        {
            return;
        }

        // The totals row is not a board and is left out of the scope.
        var visibleBoards = _rows
            .Where(row => !row.IsTotals)
            .Select(row => row.Id)
            .ToList();
        // "-" marks an empty visible board set.
        var scope = visibleBoards.Count == 0 ? "-" : ReportBoardMask.Encode(visibleBoards, TotalCount) ?? string.Empty;
        if (scope == _categoryScopeMask && !Filter.IsCategoryTotalsStale) return;

        CancelCategoryScope();
        _categoryScopeMask = scope;

        // An empty mask uses the line totals as they are; any other mask fetches scoped totals.
        if (scope == "-") { Filter.SetCategoryTotalsEmpty(); return; }
        if (scope.Length == 0) { Filter.SetCategoryTotals(_lineCategoryTotals, _actions); return; }

        // Marking stale before the fetch makes the early return above refetch even when the mask
        // has not changed. A failed or cancelled scoped fetch therefore does not pin the old
        // totals to an unchanged mask.
        Filter.IsCategoryTotalsStale = true;
        var scoped = _categoryScope = new CancellationTokenSource();
        RunAndForget(LoadScopedCategoryTotalsAsync(report, line.Key, visibleBoards, scoped.Token));
    }

    private async Task LoadScopedCategoryTotalsAsync(
        FlopReportRef report,
        string lineKey,
        IReadOnlyList<int> boards,
        CancellationToken ct)
    {
        try
        {
            // Each refresh cancels the previous scope token, which also cancels this delay. During
            // rapid filter changes only the last mask reaches the server, and the cancelled
            // delay's exception is swallowed below.
            if (CategoryTotalsDebounce > TimeSpan.Zero)
                await Task.Delay(CategoryTotalsDebounce, ct);
            var scoped = await _reports.GetCategoryTotalsAsync(report, lineKey, boards, TotalCount, ct);
            if (ct.IsCancellationRequested) return;
            if (scoped.IsError)
            {
                _logger.LogWarning(scoped.Error.Exception,
                    "Scoped category totals failed for line {Line}: {Diagnostic}",
                    lineKey, ReportErrorMessage.Diagnostic(scoped.Error));
                return;
            }
            Filter.SetCategoryTotals(scoped.Value, _actions);
        }
        catch (OperationCanceledException)
        {
        }
    }

    private void ResetCategoryTotals()
    {
        CancelLineTotals();
        CancelCategoryScope();
        _lineCategoryTotals = null;
        _categoryTotalsLineKey = null;
        _categoryScopeMask = null;
        Filter.ClearCategoryTotals();
    }

    private void CancelLineTotals()
    {
        _lineTotalsLoading?.Cancel();
        _lineTotalsLoading?.Dispose();
        _lineTotalsLoading = null;
    }

    private void CancelCategoryScope()
    {
        _categoryScope?.Cancel();
        _categoryScope?.Dispose();
        _categoryScope = null;
    }

    private void RebuildRows()
    {
        RebuildRows(CurrentLine());
    }

    private void RebuildRows(ReportLine? line)
    {
        // With no board data the previous rows, layout and plot are left as they are.
        if (line is null || _boardData.Count == 0) return;
        var actorIsOop = string.Equals(line.Actor, "OOP", StringComparison.OrdinalIgnoreCase);
        var chipsPerBigBlind = ChipsPerBigBlind();
        var layout = ReportTableBuilder.BuildLayout(_actions, new ReportColumnToggles(ShowGlobalColumns, ShowActionEvColumns), actorIsOop);
        // Boards without mass are dropped, and mass depends on whether the data came from a hand
        // selection.
        var rows = _boardData
            .Where(board => board.HasMass(_boardDataIsHandSelection))
            .Select(board => ReportTableBuilder.BuildRow(board, layout, _actions, chipsPerBigBlind, actorIsOop))
            .ToList();

        // The range side and action pick are reset only when the rebuild is for a new result
        // (another report or line); a refresh of the same result keeps them.
        var resultKey = $"{_report?.SimInfoId}/{line.Key}";
        var resultChanged = resultKey != _rowsKey;
        _rowsKey = resultKey;

        // Build the whole result with plotting deferred, then rebuild the plot once.
        _deferPlot = true;
        try
        {
            Layout = layout;
            ReapplySort(layout);
            NotifyActorChanged();
            if (resultChanged)
            {
                ShowsOopRange = actorIsOop;
                SelectedActionIndex = -1;
            }
            RebuildHeaders();
            RebuildCompactMetrics(layout);
            RebuildAxisChoices(layout);
            RebuildActionOptions();
            RebuildCompareOptions();
            // TotalCount counts every board in the data, including boards dropped by the HasMass
            // filter. With 1,755 boards of which 1,200 have mass, the table holds 1,200 rows but
            // masks are encoded against 1,755.
            TotalCount = _boardData.Count;
            _source.Edit(updater =>
            {
                updater.Clear();
                updater.AddOrUpdate(rows);
            });
            Filter.SetBoards(rows);
            ApplyBoardFilter();
        }
        finally { _deferPlot = false; }
        RebuildPlot();
        var selected = SelectedRow;
        if (selected is null) return;
        // keep the inspected strategy selected through a line change/refresh when its board still
        // has a row
        var carried = _rows.FirstOrDefault(r => r.Id == selected.Id)
            ?? rows.FirstOrDefault(r => r.Id == selected.Id);
        if (carried is not null) SelectedRow = carried;
        else ClearSelection();
    }

    private void ReapplySort(ReportTableLayout layout)
    {
        var column = layout.Columns.FirstOrDefault(c => c.Id == Sort.ColumnId);
        // When the new layout lacks the sorted column, or that column is not sortable, the sort
        // falls back to the default board order.
        if (column is { Sort: not ReportSortKind.None })
            _comparer.OnNext(BuildComparer(column, Sort.Descending));
        else
        {
            Sort = ReportSort.Default;
            _comparer.OnNext(ByBoard);
        }
    }

    [RelayCommand]
    private void RetryDetail() => StartSelectedRange();

    private void StartSelectedRange()
    {
        // Cancelling first stops an older detail response from overwriting the board just
        // selected.
        CancelDetail();
        _detailLoading = new CancellationTokenSource();
        RunAndForget(LoadSelectedRangeAsync(_detailLoading.Token));
    }

    private void CancelDetail()
    {
        _detailLoading?.Cancel();
        _detailLoading?.Dispose();
        _detailLoading = null;
        IsDetailBusy = false;
    }
}

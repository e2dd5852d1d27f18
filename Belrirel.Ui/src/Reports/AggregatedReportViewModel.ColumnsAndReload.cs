/*
 * Holds the aggregated report view model's display, sorting and reload logic. Column values become
 * display strings or plot points, and amounts in columns that are not shares are converted from
 * chips to big blinds. Headers, sort state and totals are rebuilt from the fitted table layout and
 * the filtered rows. Hand-filter changes trigger a reload, optionally debounced, which reloads
 * just the line when the target sim is already loaded and otherwise does a full load. StartLoading
 * supersedes any earlier load, and both Fail overloads clear the report and set the error state.
 */
using System.Collections.Immutable;
using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.Ui.Features.Reports.Filters;
using Belrirel.Ui.Features.Reports.Services;
using Belrirel.Ui.Features.Reports.Table;
using Belrirel.Api.Contracts.Reports;
using Belrirel.Api.Contracts.Reports.Models;
using Belrirel.Results;
using DynamicData;
using DynamicData.Binding;
using Microsoft.Extensions.Logging;

#pragma warning disable MVVMTK0045

namespace Belrirel.Ui.Features.Reports;

public sealed partial class AggregatedReportViewModel : ObservableObject, IDisposable {
  /// <summary>
  /// A focus index outside _plotRows, including -1, clears the selection instead of indexing out of
  /// range.
  /// </summary>
  private void OnPlotFocusChanged() {
    var plot = Plot;
    if (plot is null || plot.FocusedIndex < 0 || plot.FocusedIndex >= _plotRows.Count) {
      ClearSelection();
      return;
    }

    InspectRowAsBoard(_plotRows[plot.FocusedIndex]);
  }

  /// <summary>
  /// Null values are skipped, and the result is "–" when none remain; values 0.2 and 0.5 in a share
  /// column render as Percent(0.2)–Percent(0.5).
  /// </summary>
  string Range(IReadOnlyList<ReportRow> rows, ReportColumn column) {
    var values = rows
      .Select(row => Value(row, column))
      .OfType<double>()
      .ToList();
    return values.Count is 0
      ? "–"
      : $"{Format(column, values.Min())}–{Format(column, values.Max())}";
  }

  string Format(ReportColumn column, double? value) =>
    column.IsShare
      ? ReportFormat.Percent(value)
      : ReportFormat.BigBlinds(value, ChipsPerBigBlind());

  /// <summary>
  /// A ValueIndex outside the row's values yields null, so a missing column reads as absent rather
  /// than throwing.
  /// </summary>
  static double? Value(ReportRow row, ReportColumn column) =>
    column.ValueIndex is >= 0 && column.ValueIndex < row.Values.Length
      ? row.Values[column.ValueIndex]
      : null;

  /// <summary>
  /// Share columns pass through unchanged, while other values are divided by chips per big blind;
  /// 250 chips at 100 per big blind plots as 2.5.
  /// </summary>
  double? PlotValue(ReportRow row, ReportColumn column)
  {
    if (column.IsShare) return Value(row, column);
    var value = Value(row, column);
    var chipsPerBigBlind = ChipsPerBigBlind();
    return value is null ? null : value.Value / chipsPerBigBlind;
  }

  static string AxisLabel(ReportColumn column) =>
    column.IsShare ? column.Label : $"{column.Label} (BB)";

  /// <summary>
  /// Headers are derived from TableLayout, so they must be rebuilt after every fit; a null Layout
  /// leaves no headers.
  /// </summary>
  void FitTableLayout() {
    TableLayout = Layout?.FitTo(TableWidth, MeasureHeader);
    RebuildHeaders();
  }

  /// <summary>
  /// All headers share Sort.Descending, but only the one whose Id matches Sort.ColumnId is marked
  /// sorted. SortLabel falls back to "Board" when no visible header is sorted, and SortColumn is
  /// set only for Value columns.
  /// </summary>
  void RebuildHeaders() {
    Headers = TableLayout?.Columns.Select(column => new ReportColumnHeader(
        column,
        column.Id == Sort.ColumnId,
        Sort.Descending))
                          .ToList() ?? [];
    SortableHeaders = Headers.Where(header => header.IsSortable).ToList();
    var selected = Headers.FirstOrDefault(header => header.IsSorted);
    SortLabel = selected is null
                  ? "Board"
                  : $"{selected.Header} {selected.SortGlyph}";
    SortColumn = selected?.Column is { Kind: ReportColumnKind.Value } column
                   ? column
                   : null;
  }

  void RebuildCompactMetrics(ReportTableLayout layout)
  {
    // The result keeps this order and skips ids missing from the layout.
    var ids = new[] { "evOop", "evIp", "eqOop", "eqIp" };
    CompactMetrics = ids.Select(id => layout.Columns.FirstOrDefault(column => column.Id == id))
      .OfType<ReportColumn>()
      .ToList();
  }

  /// <summary>
  /// A null board predicate becomes accept-all, so _filter always receives a usable predicate.
  /// </summary>
  void ApplyBoardFilter() =>
    _filter.OnNext(Filter.BuildBoardPredicate() ?? (_ => true));

  private void ReloadForHandFilter() {
    // Cancelling first means rapid filter changes collapse into one reload after the last change.
    CancelHandReload();
    if (_targetSimInfoId is null)
      return;
    if (HandFilterDebounce <= TimeSpan.Zero) {
      ReloadTarget();
      return;
    }
    _handReload = new CancellationTokenSource();
    RunAndForget(ReloadTargetAfterDebounceAsync(_handReload.Token));
  }

  private async Task ReloadTargetAfterDebounceAsync(CancellationToken ct)
  {
    // Cancellation throws here, so ReloadTarget is skipped.
    await Task.Delay(HandFilterDebounce, ct);
    ReloadTarget();
  }

  private void ReloadTarget() {
    if (_targetSimInfoId is not { } id)
      return;
    // Only the line is reloaded when the loaded report is already for the target sim; otherwise
    // the whole report loads with the current big blind, line key and host token.
    if (_report is { SimInfoId: var loaded } && loaded == id)
      RunAndForget(ReloadLineCoreAsync());
    else
      RunAndForget(LoadCoreAsync(id, _simBigBlind, LineKey, _hostToken));
  }

  private void CancelHandReload() {
    _handReload?.Cancel();
    _handReload?.Dispose();
    _handReload = null;
  }

  private async Task<bool> ReloadLineCoreAsync()
  {
    var ct = StartLoading(_hostToken);
    try {
      IsBusy = true;
      ClearPlanRefusal();
      return await LoadLineAsync(ct);
    } catch (OperationCanceledException) {
      return false;
    } finally {
      // IsBusy is cleared only when this load was not cancelled, so a load that superseded it
      // keeps the busy state.
      if (!ct.IsCancellationRequested)
        IsBusy = false;
    }
  }

  void OnRowsChanged()
  {
    FilteredCount = _rows.Count;
    RebuildPlot();
    RefreshCategoryTotals();
    var layout = Layout;
    if (layout is null || _boardData.Count == 0) {
      Totals = null;
      return;
    }

    // Row Ids index into _boardData, and rows whose Id falls outside it are left out of the
    // totals.
    var rows = _rows
      .Where(row => row.Id >= 0 && row.Id < _boardData.Count)
      .Select(row => _boardData[row.Id])
      .ToList();
    if (rows.Count is 0) {
      Totals = null;
      return;
    }

    var chips = ChipsPerBigBlind();
    var total = ReportTableBuilder.Aggregate(rows, _actions.Count);
    Totals = ReportTableBuilder.BuildRow(
      total,
      layout,
      _actions,
      chips,
      ActorIsOop,
      true);
  }

  /// <summary>
  /// A missing _meta passes 0 chips.
  /// </summary>
  int ChipsPerBigBlind() =>
    ReportActions.ChipsPerBigBlind(
      _simBigBlind,
      _meta?.BigBlindChips ?? 0);
  void NotifyActorChanged()
  {
    OnPropertyChanged(nameof(ActorIsOop));
    OnPropertyChanged(nameof(OopLabel));
    OnPropertyChanged(nameof(IpLabel));
    OnPropertyChanged(nameof(ShowsActionChips));
  }

  /// <summary>
  /// When LineKey matches no line this falls back to the first line, and it yields null when there
  /// is no meta or no lines.
  /// </summary>
  ReportLine? CurrentLine() =>
    _meta?.Lines.FirstOrDefault(l => l.Key == LineKey) ??
    _meta?.Lines.FirstOrDefault();

  /// <summary>
  /// Null values sort last in both directions, and ties break by ascending Id so the order stays
  /// stable; values 3, null, 1 sort as 1, 3, null ascending and 3, 1, null descending.
  /// </summary>
  private static IComparer<ReportRow> BuildComparer(ReportColumn column, bool descending)
  {
    if (column.Sort is ReportSortKind.Board) {
      return descending
               ? ByBoard
               : Comparer<ReportRow>.Create((a, b) => CompareBoards(b, a));
    }

    var index = column.ValueIndex;
    return Comparer<ReportRow>.Create((a, b) => {
      var left = Value(a, index);
      var right = Value(b, index);
      if (left is null)
        return right is null ? a.Id.CompareTo(b.Id) : 1;
      if (right is null)
        return -1;
      var compare = left.Value.CompareTo(right.Value);
      if (compare is 0)
        return a.Id.CompareTo(b.Id);
      return descending ? -compare : compare;
    });
  }

  /// <summary>
  /// Textures compare by high, then mid, then low rank, with b first so higher ranks come first; a
  /// missing texture or a full tie falls back to Id.
  /// </summary>
  private static int CompareBoards(ReportRow a, ReportRow b)
  {
    if (a.Texture is { } at && b.Texture is { } bt) {
      var c = bt.High.CompareTo(at.High);
      if (c is 0)
        c = bt.Mid.CompareTo(at.Mid);
      if (c is 0)
        c = bt.Low.CompareTo(at.Low);
      if (c is not 0)
        return c;
    }

    return a.Id.CompareTo(b.Id);
  }

  private static double? Value(ReportRow row, int index) =>
    index >= 0 && index < row.Values.Length ? row.Values[index] : null;

  private CancellationToken StartLoading(CancellationToken ct)
  {
    CancelHandReload();
    _loading?.Cancel();
    _loading?.Dispose();
    // Linking means either the host token or a later StartLoading cancels this load.
    _loading = CancellationTokenSource.CreateLinkedTokenSource(ct);
    ClearRows();
    ClearSelectedRange();
    return _loading.Token;
  }

  private void Fail(ApiError error)
  {
    _logger.LogWarning(
      error.Exception,
      "Aggregated report failed for line {Line}: {Diagnostic}",
      LineKey,
      ReportErrorMessage.Diagnostic(error));
    ClearReport();
    _pageReload = null;
    ErrorMessage = ReportErrorMessage.Describe(error);
    CanRetry = ReportErrorMessage.IsRetryable(error);
    // Retry and plan refusal are derived from the error, whereas the message overload below always
    // clears both.
    PlanRefusal = ReportErrorMessage.IsPlanRefusal(error) ? error : null;
  }

  private void Fail(string message)
  {
    _logger.LogWarning(
      "Aggregated report failed for line {Line}: {Message}",
      LineKey,
      message);
    ClearReport();
    _pageReload = null;
    ErrorMessage = message;
    CanRetry = false;
    PlanRefusal = null;
  }

  private void ClearReport()
  {
    ClearSelection();
    _selectedBoardIds.Clear();
    ClearRows();
    ResetCategoryTotals();
  }

  private void ClearRows()
  {
    // Resetting _boardData too keeps later totals from reading stale boards.
    _boardData = [];
    _source.Clear();
    Totals = null;
    TotalCount = 0;
  }

  public void Dispose()
  {
    // The _isDisposed flag makes a second call a no-op; handlers are detached before outstanding
    // work is cancelled, and the pipeline is disposed last.
    if (_isDisposed)
      return;
    _isDisposed = true;
    ReviewPlanHandler = null;
    PlanRefusal = null;
    _pageReload = null;
    Filter.BoardFilterChanged -= ApplyBoardFilter;
    Filter.HandFilterChanged -= ReloadForHandFilter;
    ActionOptions.SelectionRequested -= OnActionOptionRequested;
    foreach (var option in CompareOptions)
      option.PropertyChanged -= OnCompareOptionChanged;
    UnsubscribePlots();
    CancelHandReload();
    CancelDetail();
    CancelLineTotals();
    CancelCategoryScope();
    _loading?.Cancel();
    _loading?.Dispose();
    _pipeline.Dispose();
  }
}

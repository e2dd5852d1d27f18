using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DynamicData;
using DynamicData.Binding;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaControls.RangeViews;
using Belrirel.AvaloniaControls.Plots;
using Belrirel.Api.Contracts.Reports;
using Belrirel.Results;
using Belrirel.Ui.Features.Reports.Filters;
using Belrirel.Ui.Features.Reports.Services;
using Belrirel.Ui.Features.Reports.Table;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Dialogs;
using Microsoft.Extensions.Logging;
using System.Linq;

namespace Belrirel.Ui.Features.Reports;

public sealed partial class AggregatedReportViewModel : ObservableObject, IDisposable
{
    private readonly ICloudFlopReportService _reports;
    private readonly ILogger<AggregatedReportViewModel> _logger;
    private readonly SourceCache<ReportRow, int> _source = new(row => row.Id);
    private readonly BehaviorSubject<Func<ReportRow, bool>> _filter = new(_ => true);
    private readonly BehaviorSubject<IComparer<ReportRow>> _comparer = new(SortExpressionComparer<ReportRow>.Ascending(row => row.Id));
    private readonly System.Collections.ObjectModel.ReadOnlyObservableCollection<ReportRow> _rows;
    private readonly BehaviorSubject<int> _pinnedBoardId = new(-1);
    private readonly System.Collections.ObjectModel.ReadOnlyObservableCollection<ReportRow> _listRows;
    private readonly IDisposable _pipeline;
    private Guid? _targetSimInfoId;
    private float _simBigBlind;
    private FlopReportRef? _report;
    private FlopReportBoardsResponse? _boards;
    private FlopReportMetaResponse? _meta;
    private IReadOnlyList<ReportBoardData>? _boardData;
    private bool _boardDataIsHandSelection;
    private IReadOnlyList<ReportAction>? _actions;
    private CancellationTokenSource? _loading;
    private CancellationTokenSource? _handReload;
    private CancellationTokenSource? _detailLoading;
    private FlopReportDetailResponse? _selectedDetail;
    private IReadOnlyList<ReportRow> _plotRows = [];
    private string? _rowsKey;
    private FlopReportCategoryTotalsResponse? _lineCategoryTotals;
    private CancellationTokenSource? _lineTotalsLoading;

    // The resolved board scope the category totals were last fetched for, with the sentinel NoBoardsScope
    // marking "the report has no boards" — which returns early, so the existing mask never equals it.
    private CancellationTokenSource? _categoryScope;
    private string? _categoryScopeMask;
    private const string NoBoardsScope = "-";

    // The (report, line, side, actions) key the category totals were last fetched for — a hand/board
    // change alone does not refetch them, so reloads guard on this rather than refetching every time.
    private string? _categoryTotalsLineKey;
    private readonly List<Action> _unsubscribePlots = [];
    private bool _syncingPlots;
    private bool _clearingCompare;

    // True while the host has every docked panel collapsed to the edge strips: plot/distribution computations then
    // short-circuit (they produce data nothing draws). Set by the page on the dock service's State changes; a
    // replayed detail/plot load re-runs the computations once the panels are back.
    private bool _deferPlot;
    private PlotModel? _hoverSource;
    private HashSet<int> _selectedBoardIds = [];

    [ObservableProperty] private ReportTableLayout? _layout;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(TableExtentWidth))]
    private ReportTableLayout? _tableLayout;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(TableExtentWidth))]
    private double _tableWidth;

    public double TableExtentWidth => Math.Max(TableWidth, TableLayout?.TotalWidth ?? 0);

    // The page binds each header's own title width through this so the columns can be sized to fit their caption. It stays
    // an injected delegate — the page owns the measuring controls, the view model must not.
    private Func<string, double>? measureHeader;

    public Func<string, double>? MeasureHeader
    {
        get => measureHeader;
        set
        {
            measureHeader = value;
            FitTableLayout();
        }
    }

    [ObservableProperty, NotifyPropertyChangedFor(nameof(PinnedHeader))]
    private IReadOnlyList<ReportColumnHeader>? _headers;
    [ObservableProperty] private IReadOnlyList<ReportColumnHeader>? _sortableHeaders;
    [ObservableProperty] private string? _sortLabel;
    [ObservableProperty] private ReportColumn? _sortColumn;
    [ObservableProperty] private IReadOnlyList<ReportColumn>? _compactMetrics;
    [ObservableProperty] private bool _isGraphOptionsOpen;
    [ObservableProperty] private ReportRow? _totals;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsLoadingFlops)), NotifyPropertyChangedFor(nameof(IsDetailLoading))]
    private bool _isBusy;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasError)), NotifyPropertyChangedFor(nameof(HasNoMatches))]
    private string? _errorMessage;
    [ObservableProperty] private bool _canRetry;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(CanReviewPlan)), NotifyCanExecuteChangedFor(nameof(ReviewPlanCommand))]
    private ApiError? _planRefusal;

    private Func<ApiError, Task<bool>>? _reviewPlanHandler;

    private Func<Task<bool>>? _pageReload;
    private CancellationToken _hostToken;
    [ObservableProperty] private ReportSort _sort = ReportSort.Default;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(ColumnsLabel))] private bool _showGlobalColumns;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(ColumnsLabel))] private bool _showActionEvColumns;
    /// <summary>Rows the server returned for the active filters — the paged total for this line.</summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasNoMatches)), NotifyPropertyChangedFor(nameof(FlopCountText))]
    private int _filteredCount;
    /// <summary>Whole population for this line (the plan scope's flop limit), independent of the filters.</summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasNoMatches)), NotifyPropertyChangedFor(nameof(IsLoadingFlops)), NotifyPropertyChangedFor(nameof(FlopCountText))]
    private int _totalCount;
    /// <summary>The current (line, side, actions) scope — distribution stats recompute when it changes.</summary>
    [ObservableProperty] private string? _lineKey;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasSelection))]
    private ReportRow? _selectedRow;
    [ObservableProperty] private int _selectedBoardIndex;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(ShowsActionChips)), NotifyPropertyChangedFor(nameof(IsDetailLoading))]
    private PlayerRangeDisplayModel? _selectedRange;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(SideLabel)), NotifyPropertyChangedFor(nameof(ShowsActionChips)), NotifyPropertyChangedFor(nameof(RangeSideIndex))]
    private bool _showsOopRange;

    /// <summary>The ComboBox's two-entry list maps onto <see cref="ShowsOopRange"/>: 0 = IP, 1 = OOP.</summary>
    public int RangeSideIndex { get => ShowsOopRange ? 1 : 0; set => ShowsOopRange = value == 1; }
    [ObservableProperty] private int _selectedActionIndex;
    [ObservableProperty] private bool _showsMatrixEv;
    [ObservableProperty] private IReadOnlyList<object>? _matrixChips;
    [ObservableProperty] private ReportSelectionStats? _selectionStats;
    [ObservableProperty] private string? _hoveredComboGroup;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasHandCard))]
    private ReportHandCard? _handCard;
    [ObservableProperty] private string? _selectionMessage;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsDetailLoading))]
    private bool _isDetailBusy;
    [ObservableProperty] private bool _canRetryDetail;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsTableView)), NotifyPropertyChangedFor(nameof(IsGraphView)), NotifyPropertyChangedFor(nameof(ViewModeIndex))]
    private ReportViewMode _viewMode;

    /// <summary>ComboBox binding back to <see cref="ViewMode"/> (0 = Table, 1 = Graph).</summary>
    public int ViewModeIndex { get => (int)ViewMode; set => ViewMode = (ReportViewMode)value; }

    public bool IsTableView => ViewMode == ReportViewMode.Table;
    public bool IsGraphView => ViewMode == ReportViewMode.Graph;
    [ObservableProperty] private IReadOnlyList<ReportColumn>? _axisColumns;
    [ObservableProperty] private IReadOnlyList<ReportAxisItem>? _axisItems;

    public ReportFilterViewModel Filter { get; }
    public ReadOnlyObservableCollection<ReportRow> Rows => _rows;
    public ReadOnlyObservableCollection<ReportRow> ListRows => _listRows;
    internal TimeSpan CategoryTotalsDebounce { get; set; } = TimeSpan.FromMilliseconds(250);

    internal TimeSpan HandFilterDebounce { get; set; } = TimeSpan.FromMilliseconds(250);

    public ReportColumnHeader? PinnedHeader => Headers is { Count: >= 1 } headers && headers[0]?.Column?.Kind == ReportColumnKind.Board
        ? headers[0]
        : null;

    public bool IsLoadingFlops => IsBusy && TotalCount == 0;
    public bool HasError => ErrorMessage is not null;

    /// <summary>The page's plan-review callback — retained so a refreshed refusal can be reviewed without the page reopening the report.</summary>
    public Func<ApiError, Task<bool>>? ReviewPlanHandler
    {
        get => _reviewPlanHandler;
        set
        {
            _reviewPlanHandler = value;
            OnPropertyChanged(nameof(CanReviewPlan));
            ReviewPlanCommand.NotifyCanExecuteChanged();
        }
    }

    public bool CanReviewPlan => PlanRefusal is not null && ReviewPlanHandler is not null;

    /// <summary>
    /// Re-checks the same generation's plan and reopens the restored publish plan. If the plan is already satisfied
    /// the retry proceeds immediately, so the later calculation refusal appears instantly; if a plan is still
    /// needed, the review remains available and the load stays retryable. Any invalidated route, request, host,
    /// or refusal instance is ignored.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanReviewPlan))]
    private async Task ReviewPlanAsync()
    {
        var handler = ReviewPlanHandler;
        if (PlanRefusal is null || handler is null)
        {
            return;
        }

        var pageReload = _pageReload;
        if ((pageReload ?? (_targetSimInfoId is not null ? RetryCoreAsync : null)) is not { } retry
            || !await retry() || _isDisposed)
        {
            return;
        }

        // The preceding retry may have accepted a calculation refusal, which mutated PlanRefusal/LineKey.
        var refusal = PlanRefusal;
        if (refusal is null)
        {
            return;
        }
        var target = _targetSimInfoId;
        var line = LineKey;
        pageReload = _pageReload;
        var loading = _loading;
        var host = _hostToken;
        if (pageReload is null && host.IsCancellationRequested)
        {
            return;
        }

        if (!await handler(refusal) || _isDisposed || PlanRefusal != refusal || _loading != loading)
        {
            return;
        }

        if (pageReload is not null)
        {
            if (_pageReload == pageReload)
            {
                await pageReload();
            }
        }
        else if (!host.IsCancellationRequested
            && _targetSimInfoId == target
            && LineKey == line)
        {
            await RetryCoreAsync();
        }
    }
    [ObservableProperty] private IReadOnlyList<ReportActionOption> _compareOptions = [];
    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsComparing)), NotifyCanExecuteChangedFor(nameof(SwapAxesCommand))]
    private IReadOnlyList<ReportComparePanel> _comparePanels = [];
    [ObservableProperty] private bool _ranksHighToLow;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(XItem))]
    private ReportColumn? _xColumn;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(YItem))]
    private ReportColumn? _yColumn;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsPlotZoomed))]
    private PlotModel? _plot;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(DragModeIndex))]
    private PlotDragMode _dragMode = PlotDragMode.Tap;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsScatterChart)), NotifyPropertyChangedFor(nameof(IsLinesChart)),
     NotifyPropertyChangedFor(nameof(IsMixChart)), NotifyPropertyChangedFor(nameof(ChartKindIndex))]
    private ReportChartKind _chartKind = ReportChartKind.Scatter;
    [ObservableProperty] private ReportColorByOption _colorBy;
    [ObservableProperty] private bool _showsInactive;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasLegend))]
    private IReadOnlyList<ReportLegendEntry> _legend = [];
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasHoveredBoard))]
    private ReportHoverCard? _hoveredBoard;
    [ObservableProperty] private double _tooltipX;
    [ObservableProperty] private double _tooltipY;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasPlotSelection)), NotifyPropertyChangedFor(nameof(SelectedBoardCount))]
    private IReadOnlyList<ReportSelectedBoard> _selectedBoards = [];
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasPlotSelection)), NotifyPropertyChangedFor(nameof(SelectedBoardCount)),
     NotifyPropertyChangedFor(nameof(HasInactiveSelection))]
    private IReadOnlyList<ReportSelectedBoard> _inactiveSelectedBoards = [];
    [ObservableProperty] private string? _selectionSummary;
    private bool _isDisposed;

    public AggregatedReportViewModel(
        ICloudFlopReportService reports,
        ReportPresetStore presets,
        IInteractionService interaction,
        ILogger<AggregatedReportViewModel> logger)
    {
        _reports = reports;
        _logger = logger;
        Filter = new ReportFilterViewModel(presets, interaction);

        var tableRows = _source.Connect()
            .Filter(_filter)
            .SortAndBind(out _rows, _comparer)
            .Subscribe(_ => OnRowsChanged());
        var listRows = _source.Connect()
            .Filter(_filter)
            .Filter(_pinnedBoardId.Select(id => new Func<ReportRow, bool>(row => row.Id != id)))
            .SortAndBind(out _listRows, _comparer)
            .Subscribe();
        _pipeline = new CompositeDisposable(tableRows, listRows, _filter, _pinnedBoardId, _comparer, _source);

        Filter.BoardFilterChanged += ApplyBoardFilter;
        Filter.HandFilterChanged += ReloadForHandFilter;
        ActionOptions.SelectionRequested += OnActionOptionRequested;
    }

    /// <summary>
    /// The currently selected range-view quadrant — "OOP" for the out-of-position player's range, "IP" for the
    /// in-position player's. Drives the two-segment toggle above the range grid.
    /// </summary>
    public string SideLabel => ShowsOopRange ? "OOP" : "IP";

    public SelectionGroup<int> ActionOptions { get; } = new();

    public bool HasHandCard => HandCard is not null;

    public bool IsDetailLoading => (IsDetailBusy || IsBusy) && SelectedRange is null;

    public string ColumnsLabel => (ShowGlobalColumns, ShowActionEvColumns) switch
    {
        (false, false) => "Default",
        (true, false) => "Global %",
        (false, true) => "Action EV",
        (true, true) => "Global %, Action EV",
    };

    /// <summary>The header caption: how many rows survived the filter out of the line's total ("144 of 1,326").</summary>
    public string FlopCountText => $"{FilteredCount:N0} of {TotalCount:N0} flops";

    /// <summary>True when the report has flops but the active filters removed them all — drives the no-matches overlay over the grid.</summary>
    public bool HasNoMatches => TotalCount > 0 && FilteredCount == 0 && ErrorMessage is null;

    public bool HasSelection => SelectedRow is not null;
}

/*
 * Loads per-turn-card reports for one line of a poker sim, caches them and turns them into a heat
 * map model and hand-class rows for binding. Update and Open supply the sim, node and seats, and
 * each change of visibility, turn or metric runs Refresh. Refresh reads a strategy report keyed by
 * deal node and, for non-strategy metrics, a metric report keyed by deal node, line and include
 * block. It starts LoadAsync for each cache miss and rebuilds the model at once from whatever is
 * cached. LoadAsync skips a key already being read, retries rate-limited reads a bounded number of
 * times, caches every success and applies a result or error only if its key still matches the
 * current view. Made and draw class selections form the hand filter, and they are cleared when the
 * sim or deal node changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls;
using Belrirel.Results;
using Belrirel.Ui.Features.SimBrowser.TurnReport.Services;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Shared.UserConfiguration.Options;
using Microsoft.Extensions.Logging;
using Poker.Enums;
using Belrirel.Core.Shared;
namespace Belrirel.Ui.Features.SimBrowser.TurnReport;
public sealed partial class TurnHeatmapViewModel : ObservableObject, IDisposable
{
    /// <summary>
    /// Identifies a report for the caches and for the in-flight table, compared by record value
    /// equality. Strategy keys always carry an empty line and the Classes block, so every line
    /// under one deal node shares a single strategy report.
    /// </summary>
    internal sealed record ReportKey(
        ReportKind Kind,
        Guid PokerSimId,
        string DealNodeId,
        string Line,
        TurnReportInclude Include)
    {
        public static ReportKey Strategy(Guid simId, string dealNodeId)
            => new(ReportKind.Strategy, simId, dealNodeId, "", TurnReportInclude.Classes);

        public static ReportKey Metric(Guid simId, string dealNodeId, string line, TurnReportInclude include)
            => new(ReportKind.Metric, simId, dealNodeId, line, include);

        /// <summary>
        /// Compares every field except Line, so metric keys for two lines under the same deal node
        /// and include block match. Refresh uses this to keep an older metric report on screen
        /// while the report for the new line loads.
        /// </summary>
        public bool SameDealAndBlock(ReportKey other)
            => Kind == other.Kind
               && PokerSimId == other.PokerSimId
               && DealNodeId == other.DealNodeId
               && Include == other.Include;
    }

    internal enum ReportKind
    {
        Strategy,
        Metric
    }

    /// <summary>
    /// A small most-recently-used list: a hit moves to the front and Put trims from the back, so it
    /// never holds more than capacity entries. Lookups scan the list linearly.
    /// </summary>
    private sealed class ReportCache(int capacity)
    {
        private readonly LinkedList<(ReportKey Key, TurnReportResponse Report)> _entries = new();

        public TurnReportResponse? Get(ReportKey key)
        {
            for (var node = _entries.First; node is not null; node = node.Next)
            {
                // Record inequality compares all five fields by value, including both strings.
                if (node.Value.Key != key) continue;
                _entries.Remove(node);
                _entries.AddFirst(node);
                return node.Value.Report;
            }

            return null;
        }

        /// <summary>
        /// Matches by reference, not by key, and does not reorder entries. When the report is not
        /// cached, the default tuple's Key is null, so the result is null.
        /// </summary>
        public ReportKey? KeyOf(TurnReportResponse report)
            => _entries.FirstOrDefault(entry => ReferenceEquals(entry.Report, report)).Key;

        public void Put(ReportKey key, TurnReportResponse report)
        {
            // Drops any existing entry for the same key, so a key is never held twice and a
            // replaced report moves to the front.
            for (var node = _entries.First; node is not null; node = node.Next)
            {
                if (node.Value.Key != key) continue;
                _entries.Remove(node);
                break;
            }

            // New entries go in front, and the loop after this evicts the least recently used ones
            // until the count is back within capacity.
            _entries.AddFirst((key, report));
            while (_entries.Count > capacity) _entries.RemoveLast();
        }

        public void Clear() => _entries.Clear();
    }

    /// <summary>
    /// Extra attempts after a rate-limit error, so a single read makes at most three service calls.
    /// </summary>
    internal const int BusyRetries = 2;
    internal const int StrategyReportsRetained = 2;
    /// <summary>
    /// Capacity of the metric cache, which holds one entry per deal node, line and include block.
    /// </summary>
    internal const int MetricReportsRetained = 16;

    internal const string PlanRefusalText =
        "Your current plan could not open this turn heat map. Review your plan or refresh your account.";

    /// <summary>
    /// Wait used when a rate-limit error carries no RateLimitExceededException with its own retry
    /// time.
    /// </summary>
    private static readonly TimeSpan DefaultRetryAfter = TimeSpan.FromSeconds(2);
    /// <summary>
    /// When the server asks for a longer wait than this, the rate-limit error is returned
    /// immediately instead of waiting.
    /// </summary>
    private static readonly TimeSpan MaxRetryAfter = TimeSpan.FromSeconds(10);

    private readonly ITurnReportService _service;
    private readonly ILogger _logger;
    /// <summary>
    /// Called with the current turn line and the target card when the user moves to another turn
    /// card.
    /// </summary>
    private readonly Func<TurnLine, string, Task> _goToCard;
    /// <summary>
    /// Returns true when the subscription flow should be followed by a fresh load.
    /// </summary>
    private readonly Func<ApiError, Task<bool>> _openSubscription;
    /// <summary>
    /// Waits between rate-limited attempts and defaults to Task.Delay. It must honour the token,
    /// because cancellation during the wait becomes a ClientCanceled result.
    /// </summary>
    private readonly Func<TimeSpan, CancellationToken, Task> _delay;
    private readonly TurnActionColor _actionColor;
    private readonly TurnHeatmapViewPreferences _preferences;
    /// <summary>
    /// The strategy cache keeps three reports, one per deal node.
    /// </summary>
    private readonly ReportCache _strategyReports = new(3);
    private readonly ReportCache _metricReports = new(MetricReportsRetained);
    /// <summary>
    /// Reads currently running, by key. It stops a second load of the same key and tells the
    /// loading flags whether the current view is still waiting.
    /// </summary>
    private readonly Dictionary<ReportKey, Task<Result<TurnReportResponse, ApiError>>> _inFlight = [];
    /// <summary>
    /// Pending load tasks, awaited by WhenLoadedAsync. Completed tasks are pruned each time a new
    /// one is tracked.
    /// </summary>
    private readonly List<Task> _loads = [];
    /// <summary>
    /// Its token goes to every read, and Dispose cancels it so outstanding reads stop.
    /// </summary>
    private readonly CancellationTokenSource _lifetime = new();
    /// <summary>
    /// Selected made classes. Together with the draw set and FilterMode they form the hand filter
    /// applied to the model.
    /// </summary>
    private readonly HashSet<TurnReportMadeClass> _selectedMade = [];
    private readonly HashSet<TurnReportDrawClass> _selectedDraws = [];

    private Guid? _pokerSimId;
    private float _bbInChips;
    private bool _showOop = true;
    private bool _showIp = true;
    private Belrirel.Ui.Shared.Configs.UserSettings? _settings;
    /// <summary>
    /// The "simId|dealNodeId" text of the last non-null turn. When it changes, the inspected card
    /// and both selections are cleared.
    /// </summary>
    private string? _filterScope;
    /// <summary>
    /// Set while OnFilterChanged pushes selection state into the rows, so the rows' selection
    /// callback does not alter the sets in the meantime.
    /// </summary>
    private bool _isApplyingRows;
    /// <summary>
    /// Set while Update resets the metric for a new sim, so OnMetricChanged does not run Refresh
    /// with the new sim id but the old turn.
    /// </summary>
    private bool _isUpdating;

    public TurnHeatmapViewModel(
        ITurnReportService service,
        ILogger logger,
        Func<TurnLine, string, Task> goToCard,
        Func<ApiError, Task<bool>> openSubscription,
        Func<TimeSpan, CancellationToken, Task>? delay = null,
        TurnActionColor? actionColor = null,
        TurnHeatmapViewPreferences? preferences = null)
    {
        // View mode and grouping are copied into the backing fields below rather than set through
        // the properties, so their change handlers do not write the values straight back to
        // preferences.
        _service = service;
        _logger = logger;
        _goToCard = goToCard;
        _openSubscription = openSubscription;
        _delay = delay ?? Task.Delay;
        _actionColor = actionColor;
        _preferences = preferences ?? TurnHeatmapViewPreferences.Session;
        _viewMode = _preferences.ViewMode;
        _chartGrouping = _preferences.ChartGrouping;
    }

    public bool IsVisible => IsOpen && Turn is not null;
    public bool IsBusy => IsLoading || IsRefreshing;
    public bool HasError => ErrorMessage is not null;

    /// <summary>
    /// The full error panel appears only when no strategy report is shown. With a report on screen
    /// the error is shown inline, and the grid stays visible.
    /// </summary>
    public bool ShowErrorPanel => !IsProRequired && HasError && Report is null;
    public bool ShowInlineError => !IsProRequired && HasError && Report is not null;
    public bool ShowGrid => !IsProRequired && !ShowErrorPanel;

    /// <summary>
    /// Plan refusals get their own wording. Any other refusal that set Refusal is shown as a Pro
    /// upsell.
    /// </summary>
    public string RefusalTitle => PlanRefusals.IsPlanRefusal(Refusal)
        ? "Turn heat map unavailable"
        : "Turn heat maps are part of Belrirel Pro";

    public string RefusalMessage => PlanRefusals.IsPlanRefusal(Refusal)
        ? PlanRefusalText
        : "Subscribe to Belrirel Pro to see how this line plays on every turn card.";

    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsVisible))]
    private bool _isOpen;

    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsVisible)), NotifyPropertyChangedFor(nameof(CanGoToInspected))]
    private TurnLine? _turn;

    /// <summary>
    /// With no seats, EffectiveMetric falls back to Strategy, and the metric and seat choices are
    /// hidden.
    /// </summary>
    [ObservableProperty,
     NotifyPropertyChangedFor(nameof(EffectiveMetric)),
     NotifyPropertyChangedFor(nameof(MetricIndex)),
     NotifyPropertyChangedFor(nameof(ShowScale)),
     NotifyPropertyChangedFor(nameof(IsMetricChoiceVisible)),
     NotifyPropertyChangedFor(nameof(IsSeatChoiceVisible)),
     NotifyPropertyChangedFor(nameof(OopLabel)),
     NotifyPropertyChangedFor(nameof(IpLabel))]
    private HeadsUpSeats? _seats;

    [ObservableProperty,
     NotifyPropertyChangedFor(nameof(EffectiveMetric)),
     NotifyPropertyChangedFor(nameof(MetricIndex)),
     NotifyPropertyChangedFor(nameof(ShowScale)),
     NotifyPropertyChangedFor(nameof(IsSeatChoiceVisible))]
    private TurnHeatmapMetric _metric = TurnHeatmapMetric.Strategy;

    /// <summary>
    /// The strategy report. A change rebuilds both the model and the class rows.
    /// </summary>
    [ObservableProperty,
     NotifyPropertyChangedFor(nameof(ShowErrorPanel)),
     NotifyPropertyChangedFor(nameof(ShowInlineError)),
     NotifyPropertyChangedFor(nameof(ShowGrid))]
    private TurnReportResponse? _report;

    /// <summary>
    /// Only a change to the model follows, since the class rows come from the strategy report
    /// alone.
    /// </summary>
    [ObservableProperty] private TurnReportResponse? _metricReport;

    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsBusy))]
    private bool _isLoading;

    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsBusy))]
    private bool _isRefreshing;

    [ObservableProperty,
     NotifyPropertyChangedFor(nameof(HasError)),
     NotifyPropertyChangedFor(nameof(ShowErrorPanel)),
     NotifyPropertyChangedFor(nameof(ShowInlineError)),
     NotifyPropertyChangedFor(nameof(ShowGrid))]
    private string? _errorMessage;

    [ObservableProperty,
     NotifyPropertyChangedFor(nameof(ShowErrorPanel)),
     NotifyPropertyChangedFor(nameof(ShowInlineError)),
     NotifyPropertyChangedFor(nameof(ShowGrid))]
    private bool _isProRequired;

    [ObservableProperty,
     NotifyPropertyChangedFor(nameof(RefusalTitle)),
     NotifyPropertyChangedFor(nameof(RefusalMessage))]
    private ApiError? _refusal;

    [ObservableProperty,
     NotifyPropertyChangedFor(nameof(ShowNoDecisionNote)),
     NotifyPropertyChangedFor(nameof(ShowStrategyLegend)),
     NotifyPropertyChangedFor(nameof(ScaleAverage)),
     NotifyPropertyChangedFor(nameof(ChartCells)),
     NotifyPropertyChangedFor(nameof(InspectedCell)),
     NotifyPropertyChangedFor(nameof(CanGoToInspected))]
    private TurnHeatmapModel _model = TurnHeatmapModel.Empty;

    [ObservableProperty,
     NotifyPropertyChangedFor(nameof(InspectedCell)),
     NotifyPropertyChangedFor(nameof(CanGoToInspected))]
    private string? _inspectedCard;

    [ObservableProperty,
     NotifyPropertyChangedFor(nameof(ViewModeIndex)),
     NotifyPropertyChangedFor(nameof(IsGridView)),
     NotifyPropertyChangedFor(nameof(IsChartView))]
    private TurnHeatmapViewMode _viewMode;

    [ObservableProperty,
     NotifyPropertyChangedFor(nameof(ChartGroupingIndex)),
     NotifyPropertyChangedFor(nameof(ChartCells))]
    private TurnHeatmapChartGrouping _chartGrouping;

    [ObservableProperty] private IReadOnlyList<TurnHandClassRowViewModel> _madeClassRows =
        Array.Empty<TurnHandClassRowViewModel>();

    [ObservableProperty] private IReadOnlyList<TurnHandClassRowViewModel> _drawClassRows =
        Array.Empty<TurnHandClassRowViewModel>();

    [ObservableProperty] private HandFilterMode _filterMode;

    /// <summary>
    /// Starts from the user setting, and OnShowAllTurnsChanged writes each change back to it.
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(TurnScopeIndex)), NotifyPropertyChangedFor(nameof(EmptyClassesText))]
    private bool _showAllTurns = UserConfig.Settings.Browser.ShowTurnHandClassesForAllTurns;

    [ObservableProperty, NotifyPropertyChangedFor(nameof(EmptyClassesText))]
    private bool _hasClassDecision;

    public bool IsFilterActive => _selectedMade.Count > 0 || _selectedDraws.Count > 0;

    public string FilterCaption
        => IsFilterActive ? TurnHeatmapFormat.FilterCaption(Filter) : "";

    public int TurnScopeIndex
    {
        // Index 0 means all turns and 1 means the current turn card. Any nonzero value set here
        // selects the current card only.
        get => ShowAllTurns ? 0 : 1;
        set => ShowAllTurns = value == 0;
    }

    public string EmptyClassesText
        => !HasClassDecision
            ? "Hand classes show once the heat map has a decision to break down."
            : ShowAllTurns
                ? "This decision has no stored hand classes."
                : "This turn card has no stored hand classes.";

    /// <summary>
    /// Copies both sets, so a built model keeps its own filter snapshot however the selections
    /// change later.
    /// </summary>
    public TurnHandClassFilter Filter
        => new(new HashSet<TurnReportMadeClass>(_selectedMade),
            new HashSet<TurnReportDrawClass>(_selectedDraws), FilterMode);

    /// <summary>
    /// Without seats only Strategy is available, even if Metric still holds another value.
    /// </summary>
    public TurnHeatmapMetric EffectiveMetric => Seats is null ? TurnHeatmapMetric.Strategy : Metric;

    public int MetricIndex
    {
        get => (int)EffectiveMetric;
        set
        {
            // Out-of-range indexes, such as -1 from a control with no selection, are ignored.
            if (Enum.IsDefined(typeof(TurnHeatmapMetric), value)) Metric = (TurnHeatmapMetric)value;
        }
    }

    public int ViewModeIndex
    {
        get => (int)ViewMode;
        set
        {
            if (Enum.IsDefined(typeof(TurnHeatmapViewMode), value))
                ViewMode = (TurnHeatmapViewMode)value;
        }
    }

    public bool IsGridView => ViewMode == TurnHeatmapViewMode.Grid;
    public bool IsChartView => ViewMode == TurnHeatmapViewMode.Chart;

    public int ChartGroupingIndex
    {
        get => (int)ChartGrouping;
        set
        {
            if (Enum.IsDefined(typeof(TurnHeatmapChartGrouping), value))
                ChartGrouping = (TurnHeatmapChartGrouping)value;
        }
    }

    public IReadOnlyList<TurnHeatmapCell> ChartCells
        => ChartGrouping == TurnHeatmapChartGrouping.Ranks ? Model.CellsByRank : Model.Cells;

    public bool IsMetricChoiceVisible => Seats is not null;

    public bool IsSeatChoiceVisible => EffectiveMetric != TurnHeatmapMetric.Strategy;

    public string OopLabel => Seats?.Oop.ToString() ?? "";

    public string IpLabel => Seats?.Ip.ToString() ?? "";

    public bool ShowOop
    {
        get => _showOop;
        // SetSeatVisible keeps at least one seat shown and rebuilds the model only when the value
        // actually changed.
        set => SetSeatVisible(ref _showOop, value, ref _showIp, nameof(ShowIp));
    }

    public bool ShowIp
    {
        get => _showIp;
        set => SetSeatVisible(ref _showIp, value, ref _showOop, nameof(ShowOop));
    }

    public bool ShowNoDecisionNote => Report is not null && !Model.HasDecision;

    public bool ShowStrategyLegend => !ShowNoDecisionNote;

    public bool ShowScale => EffectiveMetric != TurnHeatmapMetric.Strategy;

    /// <summary>The cell of the inspected card, if any.</summary>
    public TurnHeatmapCell? InspectedCell
    {
        get
        {
            var card = InspectedCard;
            // Searches Model.Cells, whatever the chart grouping, and gives null when the card has
            // no cell.
            return card is null ? null : Model.Cells.FirstOrDefault(cell => cell.Card == card);
        }
    }

    /// <summary>Whether the inspected card can be picked and differs from the current turn card.</summary>
    public bool CanGoToInspected
    {
        get
        {
            var cell = InspectedCell;
            // The cell must be pickable and differ from the current turn card. With no turn, any
            // pickable cell qualifies.
            return cell is { IsPickable: true } && cell.Card != Turn?.Card;
        }
    }

    private IReadOnlyList<AbsolutePosition> VisibleSeats
    {
        get
        {
            // Empty without seats. Otherwise it lists OOP before IP, filtered by the two
            // visibility flags.
            var seats = Seats;
            if (seats is null) return [];
            var visible = new List<AbsolutePosition>(2);
            if (ShowOop) visible.Add(seats.Oop);
            if (ShowIp) visible.Add(seats.Ip);
            return visible;
        }
    }

    public string ScaleUnit => EffectiveMetric == TurnHeatmapMetric.Ev ? " bb" : "";

    /// <summary>
    /// For a single scale averaging 1.5 under the Ev metric, this reads "Avg", the seat name, "1.5
    /// bb" and then "· whole range". Several scales are joined with " · ".
    /// </summary>
    public string ScaleAverage
        => Model.Scales.Count == 0
            ? ""
            : "Avg " + string.Join(" · ", Model.Scales.Select(scale =>
                $"{scale.Seat} {scale.Average}{ScaleUnit}")) + " · whole range";

    /// <summary>
    /// The chip value of a big blind is stored on every call. Only a change of sim resets the
    /// metric and seat visibility and drops the shown reports. The caches stay, because their keys
    /// include the sim id.
    /// </summary>
    public void Update(Guid? pokerSimId, string? currentNodeId, HeadsUpSeats? seats, float bbInChips = 0f)
    {
        _bbInChips = bbInChips;
        if (pokerSimId != _pokerSimId)
        {
            _pokerSimId = pokerSimId;
            _isUpdating = true;
            try
            {
                Metric = TurnHeatmapMetric.Strategy;
                // SetProperty is called directly to bypass SetSeatVisible, so the model is not
                // rebuilt once per seat. Refresh at the end rebuilds it.
                SetProperty(ref _showOop, true, nameof(ShowOop));
                SetProperty(ref _showIp, true, nameof(ShowIp));
            }
            finally
            {
                _isUpdating = false;
            }

            // Clearing the reports triggers Rebuild, so the grid never shows the previous sim's
            // data while the new reports load.
            Report = null;
            MetricReport = null;
        }

        Seats = seats;
        // A changed turn runs OnTurnChanged, which may clear the filter and rebuilds. Refresh then
        // loads for the new node.
        Turn = TurnLine.FromNodeId(currentNodeId);
        Refresh();
    }

    public void Open()
    {
        // Does nothing if already open. Otherwise the IsOpen change subscribes to settings before
        // Refresh runs.
        if (IsOpen) return;
        IsOpen = true;
        Refresh();
    }

    [RelayCommand]
    public void Close()
    {
        // IsOpen is cleared first, so the Refresh triggered by the metric reset takes its early
        // path and empties the model. Reports and caches are kept, so reopening can draw straight
        // from the cache.
        IsOpen = false;
        InspectedCard = null;
        Metric = TurnHeatmapMetric.Strategy;
        IsLoading = false;
        IsRefreshing = false;
        ErrorMessage = null;
        IsProRequired = false;
        Refusal = null;
    }

    public void Dispose()
    {
        // Cancels outstanding reads before anything else. Close then unsubscribes from settings
        // through the IsOpen change handler.
        _lifetime.Cancel();
        _inFlight.Clear();
        _strategyReports.Clear();
        _metricReports.Clear();
        Close();
        Report = null;
        MetricReport = null;
    }

    [RelayCommand]
    private void Retry()
    {
        ErrorMessage = null;
        // Refresh makes no requests while IsProRequired is set, so it must be cleared before
        // refreshing.
        IsProRequired = false;
        Refusal = null;
        Refresh();
    }

    [RelayCommand]
    private async Task OpenSubscription()
    {
        // Retries only when a refusal is showing and the subscription callback returns true.
        if (Refusal is { } refusal && await _openSubscription(refusal)) Retry();
    }

    [RelayCommand]
    private void ClearFilter()
    {
        _selectedMade.Clear();
        _selectedDraws.Clear();
        OnFilterChanged();
    }

    [RelayCommand]
    private async Task PickCard(TurnHeatmapCell? cell)
    {
        // Dealt cards, the current turn card, null cells and a missing turn are all ignored.
        if (cell is null || cell.IsDealt || Turn is not { } turn || cell.Card == turn.Card) return;
        await _goToCard(turn, cell.Card);
    }

    [RelayCommand]
    private void InspectCard(TurnHeatmapCell? cell)
    {
        // Clicking the inspected card again clears the inspection.
        if (cell is not null)
            InspectedCard = cell.Card == InspectedCard ? null : cell.Card;
    }

    [RelayCommand]
    private Task GoToInspected() => PickCard(InspectedCell);

    /// <summary>
    /// Hiding a seat while the other is already hidden shows the other again, so both flags are
    /// never false together. Example: setting ShowOop to false while ShowIp is false sets ShowIp to
    /// true.
    /// </summary>
    private void SetSeatVisible(ref bool field, bool value, ref bool other, string otherName, [CallerMemberName] string? propertyName = null)
    {
        if (!SetProperty(ref field, value, propertyName)) return;
        if (!value && !other) SetProperty(ref other, true, otherName);
        RebuildModel();
    }

    partial void OnIsOpenChanged(bool value)
    {
        if (value)
        {
            // The settings instance is kept, so unsubscribing targets the same object even if
            // UserConfig.Settings is replaced meanwhile.
            _settings = UserConfig.Settings;
            _settings.PropertyChanged += OnSettingsChanged;
        }
        else if (_settings is not null)
        {
            _settings.PropertyChanged -= OnSettingsChanged;
            _settings = null;
        }
    }

    private void OnSettingsChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Only the bet size display mode affects the model, through its action labels.
        if (e.PropertyName == nameof(Belrirel.Ui.Shared.Configs.UserSettings.BetSizeDisplayMode))
            RebuildModel();
    }

    partial void OnTurnChanged(TurnLine? value)
    {
        // A null turn keeps the old scope, and the scope holds the sim and deal node but not the
        // line. So the filter survives closing the line and moving between lines of the same deal
        // node.
        var scope = value is null ? _filterScope : $"{_pokerSimId}|{value.DealNodeId}";
        if (scope != _filterScope)
        {
            _filterScope = scope;
            InspectedCard = null;
            _selectedMade.Clear();
            _selectedDraws.Clear();
            OnPropertyChanged(nameof(IsFilterActive));
            OnPropertyChanged(nameof(FilterCaption));
        }

        Rebuild();
    }

    partial void OnMetricChanged(TurnHeatmapMetric value)
    {
        // Update refreshes on its own after resetting the metric.
        if (_isUpdating) return;
        Refresh();
    }

    partial void OnReportChanged(TurnReportResponse? value) => Rebuild();

    partial void OnMetricReportChanged(TurnReportResponse? value) => RebuildModel();

    partial void OnViewModeChanged(TurnHeatmapViewMode value) => _preferences.ViewMode = value;

    partial void OnChartGroupingChanged(TurnHeatmapChartGrouping value)
        => _preferences.ChartGrouping = value;

    partial void OnFilterModeChanged(HandFilterMode value) => OnFilterChanged();

    partial void OnShowAllTurnsChanged(bool value)
    {
        UserConfig.Settings.Browser.ShowTurnHandClassesForAllTurns = value;
        RebuildClassRows();
    }

    /// <summary>
    /// Notifies the filter caption, rebuilds the model and then makes every row's IsSelected match
    /// the sets.
    /// </summary>
    private void OnFilterChanged()
    {
        OnPropertyChanged(nameof(IsFilterActive));
        OnPropertyChanged(nameof(FilterCaption));
        RebuildModel();

        // The flag makes OnRowSelectionChanged ignore selection callbacks raised while the rows
        // are being updated here.
        _isApplyingRows = true;
        try
        {
            foreach (var row in MadeClassRows)
                row.IsSelected = row.Row.Made is { } made && _selectedMade.Contains(made);
            foreach (var row in DrawClassRows)
                row.IsSelected = row.Row.Draw is { } draw && _selectedDraws.Contains(draw);
        }
        finally
        {
            _isApplyingRows = false;
        }
    }

    private void OnRowSelectionChanged(TurnHandClassRowViewModel row)
    {
        // Each row carries a made class or a draw class. The selection toggles the matching set,
        // and the whole filter is then reapplied.
        if (_isApplyingRows) return;
        if (row.Row.Made is { } made)
        {
            if (row.IsSelected) _selectedMade.Add(made);
            else _selectedMade.Remove(made);
        }
        else if (row.Row.Draw is { } draw)
        {
            if (row.IsSelected) _selectedDraws.Add(draw);
            else _selectedDraws.Remove(draw);
        }

        OnFilterChanged();
    }

    private void Rebuild()
    {
        RebuildModel();
        RebuildClassRows();
    }

    private void RebuildModel()
    {
        // The display mode is read on every rebuild. Under Strategy the metric report is left out,
        // even if one is still held.
        var mode = UserConfig.Settings.BetSizeDisplayMode;
        Model = TurnHeatmapModelBuilder.Build(
            Report,
            EffectiveMetric == TurnHeatmapMetric.Strategy ? null : MetricReport,
            Turn?.Line ?? "",
            EffectiveMetric,
            VisibleSeats,
            Seats?.Oop,
            Filter,
            Turn?.Card,
            action => TurnHeatmapFormat.ActionLabel(action, _bbInChips, mode),
            _actionColor);
    }

    private void RebuildClassRows()
    {
        // Class rows come from the strategy report's node for the current line. With no node,
        // HasClassDecision turns false and the empty text says no decision exists.
        var dealNode = Report is not null && Turn is not null
            ? TurnReportMath.Node(Report, Turn.Line)
            : null;
        // Null asks for classes across every turn card. Otherwise only the current turn card's
        // index within the report is used.
        int? focusCardIndex = ShowAllTurns ? null : Report is not null && Turn is not null
            ? TurnReportMath.CardIndex(Report, Turn.Card)
            : null;
        var (made, draws) = TurnHeatmapModelBuilder.ClassRows(dealNode, _actionColor, focusCardIndex);
        HasClassDecision = dealNode is not null;
        // Empty rows are dropped. Each remaining row starts selected if its class is in the
        // matching set, so selections survive a rebuild.
        MadeClassRows = made
            .Where(row => !row.IsEmpty)
            .Select(row => new TurnHandClassRowViewModel(
                row, _selectedMade.Contains(row.Made!.Value), OnRowSelectionChanged))
            .ToList();
        DrawClassRows = draws
            .Where(row => !row.IsEmpty)
            .Select(row => new TurnHandClassRowViewModel(
                row, _selectedDraws.Contains(row.Draw!.Value), OnRowSelectionChanged))
            .ToList();
    }

    /// <summary>
    /// Example: moving to another line under the same deal node with the Ev metric. The strategy
    /// key hits the cache, and the metric key misses. The old metric report shares deal and block,
    /// so it stays shown, and the flags then report refreshing rather than loading.
    /// </summary>
    private void Refresh()
    {
        // When hidden, lacking a sim or turn, or blocked by a refusal, loading stops. The model is
        // rebuilt from what is held when visible, and emptied otherwise.
        if (!IsVisible || _pokerSimId is not { } simId || Turn is not { } turn || IsProRequired)
        {
            IsLoading = false;
            IsRefreshing = false;
            if (IsVisible) RebuildModel();
            else Model = TurnHeatmapModel.Empty;
            return;
        }

        var strategyKey = ReportKey.Strategy(simId, turn.DealNodeId);
        var include = TurnReportMath.Include(EffectiveMetric);
        var metricKey = include is { } value
            ? ReportKey.Metric(simId, turn.DealNodeId, turn.Line, value)
            : null;

        var strategyReport = _strategyReports.Get(strategyKey);
        // May set null, which removes a strategy report that belongs to a different deal node.
        Report = strategyReport;
        if (metricKey is null)
        {
            MetricReport = null;
        }
        else if (_metricReports.Get(metricKey) is { } metricReport)
        {
            MetricReport = metricReport;
        }
        else if (MetricReport is null || _metricReports.KeyOf(MetricReport) is not { } selectedKey
                                       || !selectedKey.SameDealAndBlock(metricKey))
        {
            MetricReport = null;
        }

        var loading = false;
        if (strategyReport is null)
        {
            // Strategy reads use the deal node, while metric reads use the turn's own node id.
            Track(LoadAsync(strategyKey, turn.DealNodeId, [TurnReportInclude.Classes], _strategyReports));
            loading = true;
        }

        // A second lookup for the same key. Loads start only for misses, and LoadAsync itself
        // skips keys already being read.
        if (metricKey is not null && _metricReports.Get(metricKey) is null)
        {
            Track(LoadAsync(metricKey, turn.NodeId, [include.Value], _metricReports));
            loading = true;
        }

        // LoadAsync registers its key synchronously before its first await, so the flags computed
        // here already see the new reads.
        UpdateLoadingFlags();
        // An old error is cleared only when everything needed came from the cache and nothing for
        // the current view is still reading.
        if (!loading && !IsReadingCurrent) ErrorMessage = null;
        RebuildModel();
    }

    /// <summary>
    /// Waits on a snapshot of the tracked loads, so loads started later are not awaited.
    /// </summary>
    internal Task WhenLoadedAsync() => Task.WhenAll(_loads.ToArray());

    private void Track(Task load)
    {
        _loads.RemoveAll(task => task.IsCompleted);
        if (!load.IsCompleted) _loads.Add(load);
    }

    private bool IsReadingCurrent => _inFlight.Keys.Any(IsCurrent);

    private void UpdateLoadingFlags()
    {
        var loading = IsReadingCurrent;
        // Refreshing and loading are exclusive. A read counts as refreshing when some report is
        // already on screen.
        var refreshing = loading && (Report is not null || MetricReport is not null);
        IsRefreshing = refreshing;
        IsLoading = loading && !refreshing;
    }

    private async Task LoadAsync(
        ReportKey key,
        string nodeId,
        TurnReportInclude[] include,
        ReportCache cache)
    {
        // A repeated request for the same key returns at once, and the first load applies the
        // result.
        if (_inFlight.ContainsKey(key)) return;
        
        var task = ReadWithBusyRetriesAsync(key.PokerSimId, nodeId, include, _lifetime.Token);
        _inFlight[key] = task;
        ErrorMessage = null;
        Result<TurnReportResponse, ApiError> result;
        try
        {
            result = await task;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Turn report failed for node {NodeId}", nodeId);
            // Any thrown exception is logged and becomes an Unspecified error with a generic
            // message, so the rest of the method runs normally.
            result = new ApiError(ApiErrorKind.Unspecified, "The turn heat map could not be loaded.", Exception: ex);
        }
        finally
        {
            // Removes the entry only if it still holds this task.
            if (_inFlight.TryGetValue(key, out var current) && ReferenceEquals(current, task))
                _inFlight.Remove(key);
        }

        // Cancellation shows no error and only updates the flags.
        if (result.IsError && result.Error.Kind == ApiErrorKind.ClientCanceled)
        {
            UpdateLoadingFlags();
            return;
        }

        if (result.IsSuccess)
        {
            // Success is cached even if the view has moved on, so returning to that turn needs no
            // new read.
            cache.Put(key, result.Value);
            ApplyIfCurrent(key, result.Value);
        }
        else if (IsCurrent(key))
        {
            ShowError(result.Error);
        }

        UpdateLoadingFlags();
    }

    private async Task<Result<TurnReportResponse, ApiError>> ReadWithBusyRetriesAsync(
        Guid pokerSimId, string nodeId, TurnReportInclude[] include, CancellationToken ct)
    {
        // With two busy retries, attempts 0 and 1 may wait and retry after a rate limit. The
        // result of attempt 2 is returned whatever it is. Any non-rate-limit result returns at
        // once.
        for (var attempt = 0; ; attempt++)
        {
            var result = await _service.GetTurnReportAsync(pokerSimId, nodeId, include, ct);
            if (!result.IsError || result.Error.Kind != ApiErrorKind.RateLimit || attempt >= BusyRetries)
                return result;

            var retryAfter = (result.Error.Exception as RateLimitExceededException)?.RetryAfter
                             ?? DefaultRetryAfter;
            if (retryAfter > MaxRetryAfter)
                return result;

            try
            {
                // A negative retry time is treated as zero. A canceled wait is turned into a
                // ClientCanceled result instead of throwing.
                await _delay(retryAfter < TimeSpan.Zero ? TimeSpan.Zero : retryAfter, ct);
            }
            catch (OperationCanceledException)
            {
                return new ApiError(ApiErrorKind.ClientCanceled, "Canceled");
            }
        }
    }

    private bool IsCurrent(ReportKey key)
    {
        // A key is current when it equals the strategy key or the metric key that Refresh would
        // build now.
        if (!IsVisible || _pokerSimId is not { } simId || Turn is not { } turn) return false;
        if (key == ReportKey.Strategy(simId, turn.DealNodeId)) return true;
        return TurnReportMath.Include(EffectiveMetric) is { } include
               && key == ReportKey.Metric(simId, turn.DealNodeId, turn.Line, include);
    }

    private void ApplyIfCurrent(ReportKey key, TurnReportResponse report)
    {
        if (!IsCurrent(key)) return;
        if (key.Kind == ReportKind.Strategy) Report = report;
        else MetricReport = report;
    }

    private void ShowError(ApiError error)
    {
        // Authorization errors, HTTP 403 and plan refusals all switch to the refusal view, which
        // blocks further loads until Retry.
        if (error.Kind == ApiErrorKind.Authorization
            || error.StatusCode is HttpStatusCode.Forbidden
            || PlanRefusals.IsPlanRefusal(error))
        {
            Refusal = error;
            IsProRequired = true;
            ErrorMessage = error.Details;
            return;
        }

        // A NotFound status maps to the no-data message whenever the kind is neither Network nor
        // RateLimit. Empty details, or the generic HTTP error text, fall back to the standard load
        // message.
        var message = error.Kind switch
        {
            ApiErrorKind.Network => "The turn heat map could not be reached. Check your connection and try again.",
            ApiErrorKind.RateLimit => "The server is busy building turn heat maps. Try again in a moment.",
            _ when error.StatusCode is HttpStatusCode.NotFound => "This line has no stored turn data.",
            _ => string.IsNullOrWhiteSpace(error.Details) || error.Details == "Unexpected HTTP error encountered"
                ? "The turn heat map could not be loaded."
                : error.Details
        };
        ErrorMessage = message;
    }
}

/*
 * Holds the report view's observable plot, chart, legend, comparison and selection state, and the
 * commands the view binds to. The toolkit turns each attributed field into a notifying property
 * and calls the matching partial On…Changed method when the value changes. Those handlers route
 * each change to one rebuild path: table settings refit the layout or rebuild the rows, range and
 * action settings rebuild the selected range, hover rebuilds the hand card, and any axis,
 * colouring, inactive, ranking or chart-kind change redraws the plot. Commands are created lazily
 * on first access and then reused.
 */
using System.Collections.Concurrent;
using System.Collections.Immutable;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls.Plots;
using Belrirel.Core.Hands;
using Belrirel.Core.Hands.Cli;
using Belrirel.Core.Positions;
using Belrirel.Results;
using Belrirel.Ui.Core;
using Belrirel.Ui.Features.Reports.Drilldown;
using Belrirel.Ui.Features.Reports.Map;
using Belrirel.Ui.Features.Reports.Plot;
using Belrirel.Ui.Features.Reports.Serialization;
using Belrirel.Ui.Features.Reports.Table;
using Belrirel.Ui.Features.Ranges;
using Belrirel.Ui.Services.Cache;
using Belrirel.Ui.Infrastructure;
using Belrirel.Ui.Services.History;
using Belrirel.Ui.Services.Integration;
using Belrirel.Ui.Services.Projects;
using ReportEvIndexBranch = Belrirel.Results.ReportEvIndexBranch;
using HandCcSample = Belrirel.Results.HandCcSample;

namespace Belrirel.Ui.Features.Reports;

public sealed partial class AggregatedReportViewModel : ObservableObject, IDisposable
{
    /// <summary>
    /// Setting this also raises YItem, and OnYColumnChanged then redraws the plot.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(YItem))]
    private ReportColumn _yColumn;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsPlotZoomed))]
    private PlotModel? _plot;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(DragModeIndex))]
    private PlotDragMode _dragMode;

    [ObservableProperty]
    private ReportColorByOption _colorBy;

    [ObservableProperty]
    private bool _showsInactive;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasLegend))]
    private IReadOnlyList<ReportLegendEntry> _legend;

    [ObservableProperty]
    private IReadOnlyList<ReportActionOption> _compareOptions;

    /// <summary>
    /// Replacing the panel list raises IsComparing and makes SwapAxesCommand query CanSwapAxes
    /// again, so the swap control's enabled state follows the comparison state.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsComparing))]
    [NotifyCanExecuteChangedFor(nameof(SwapAxesCommand))]
    private IReadOnlyList<ReportComparePanel> _comparePanels;

    /// <summary>
    /// Starts as true. RankOrderIndex depends on it but has no attribute, so
    /// OnRanksHighToLowChanged raises it by hand.
    /// </summary>
    [ObservableProperty]
    private bool _ranksHighToLow = true;

    /// <summary>
    /// One change raises all four chart-kind flags and the index, so bound views never see a mix of
    /// old and new chart kinds.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsScatterChart))]
    [NotifyPropertyChangedFor(nameof(IsLinesChart))]
    [NotifyPropertyChangedFor(nameof(IsMixChart))]
    [NotifyPropertyChangedFor(nameof(ChartKindIndex))]
    private ReportChartKind _chartKind;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasHoveredBoard))]
    private ReportHoverCard? _hoveredBoard;

    [ObservableProperty]
    private double _tooltipX;

    [ObservableProperty]
    private double _tooltipY;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasPlotSelection))]
    [NotifyPropertyChangedFor(nameof(SelectedBoardCount))]
    private IReadOnlyList<ReportSelectedBoard> _selectedBoards;

    /// <summary>
    /// Both selection lists feed HasPlotSelection and SelectedBoardCount, so changing either one
    /// refreshes the combined count.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasPlotSelection))]
    [NotifyPropertyChangedFor(nameof(SelectedBoardCount))]
    [NotifyPropertyChangedFor(nameof(HasInactiveSelection))]
    private IReadOnlyList<ReportSelectedBoard> _inactiveSelectedBoards;

    [ObservableProperty]
    private string _selectionSummary;

    /// <summary>
    /// Layout and table width both refit through FitTableLayout, so the fit reflects the latest
    /// values of both.
    /// </summary>
    partial void OnLayoutChanged(ReportTableLayout value)
    {
        FitTableLayout();
    }

    partial void OnTableWidthChanged(double value)
    {
        FitTableLayout();
    }

    /// <summary>
    /// Only a cleared error (null) resets retry state. Any new message leaves CanRetry, PlanRefusal
    /// and _pageReload as they are.
    /// </summary>
    partial void OnErrorMessageChanged(string? value)
    {
        if (value is null)
        {
            CanRetry = false;
            PlanRefusal = null;
            _pageReload = null;
        }
    }

    partial void OnShowGlobalColumnsChanged(bool value)
    {
        RebuildRows();
    }

    partial void OnShowActionEvColumnsChanged(bool value)
    {
        RebuildRows();
    }

    partial void OnSelectedBoardIndexChanged(int value)
    {
        // The new index goes into the _pinnedBoardId stream, and its subscribers react to it
        // there.
        _pinnedBoardId.OnNext(value);
    }

    /// <summary>
    /// The generated setter calls the changed handler only when the value actually changes. If the
    /// index is already -1, the range is rebuilt here. Otherwise, setting -1 rebuilds it through
    /// OnSelectedActionIndexChanged, which avoids rebuilding twice.
    /// </summary>
    partial void OnShowsOopRangeChanged(bool value)
    {
        if (SelectedActionIndex == -1)
        {
            RebuildSelectedRange();
            return;
        }

        SelectedActionIndex = -1;
    }

    partial void OnSelectedActionIndexChanged(int value)
    {
        // The action options are synced before the range is rebuilt, so the rebuild reads the new
        // selection.
        ActionOptions.SetSelection(value);
        RebuildSelectedRange();
    }

    partial void OnShowsMatrixEvChanged(bool value)
    {
        RebuildSelectedRange();
    }

    partial void OnHoveredComboGroupChanged(string? value)
    {
        RebuildHandCard();
    }

    partial void OnXColumnChanged(ReportColumn value)
    {
        RebuildPlot();
    }

    partial void OnYColumnChanged(ReportColumn value)
    {
        RebuildPlot();
    }

    partial void OnColorByChanged(ReportColorByOption value)
    {
        RebuildPlot();
    }

    partial void OnShowsInactiveChanged(bool value)
    {
        RebuildPlot();
    }

    partial void OnRanksHighToLowChanged(bool value)
    {
        // This is raised by hand because no attribute links RankOrderIndex to this field.
        OnPropertyChanged(nameof(RankOrderIndex));
        RebuildPlot();
    }

    partial void OnChartKindChanged(ReportChartKind value)
    {
        RebuildPlot();
    }

    private IAsyncRelayCommand? _reviewPlanCommand;
    /// <summary>
    /// CanExecute reads CanReviewPlan each time the command is queried.
    /// </summary>
    public IAsyncRelayCommand ReviewPlanCommand => _reviewPlanCommand ??= new AsyncRelayCommand(ReviewPlan, () => CanReviewPlan);

    private IRelayCommand? _toggleShowsInactiveCommand;
    public IRelayCommand ToggleShowsInactiveCommand => _toggleShowsInactiveCommand ??= new RelayCommand(ToggleShowsInactive);

    private IAsyncRelayCommand? _retryCommand;
    public IAsyncRelayCommand RetryCommand => _retryCommand ??= new AsyncRelayCommand(Retry);

    private IRelayCommand<string>? _showViewCommand;
    public IRelayCommand<string> ShowViewCommand => _showViewCommand ??= new RelayCommand<string>(ShowView);

    private IRelayCommand? _swapAxesCommand;
    /// <summary>
    /// CanSwapAxes is queried again whenever ComparePanels changes, through the attribute on that
    /// field.
    /// </summary>
    public IRelayCommand SwapAxesCommand => _swapAxesCommand ??= new RelayCommand(SwapAxes, CanSwapAxes);

    private IRelayCommand<string>? _showChartCommand;
    public IRelayCommand<string> ShowChartCommand => _showChartCommand ??= new RelayCommand<string>(ShowChart);

    private IRelayCommand? _clearPlotSelectionCommand;
    public IRelayCommand ClearPlotSelectionCommand => _clearPlotSelectionCommand ??= new RelayCommand(ClearPlotSelection);

    private IRelayCommand? _resetViewCommand;
    public IRelayCommand ResetViewCommand => _resetViewCommand ??= new RelayCommand(ResetView);

    private IRelayCommand? _toggleGraphOptionsCommand;
    public IRelayCommand ToggleGraphOptionsCommand => _toggleGraphOptionsCommand ??= new RelayCommand(ToggleGraphOptions);

    private IRelayCommand? _clearHandCardCommand;
    public IRelayCommand ClearHandCardCommand => _clearHandCardCommand ??= new RelayCommand(ClearHandCard);
}

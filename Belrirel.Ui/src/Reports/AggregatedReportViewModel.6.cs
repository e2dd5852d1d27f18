using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls.RangeViews;
using Belrirel.Results;
using Belrirel.Ui.Features.Reports.Matrix;
using Belrirel.Ui.Features.Reports.Table;

namespace Belrirel.Ui.Features.Reports;

/// <summary>
/// Page <c>VM4</c> — the aggregated-report view, adding the spot-detail VM:
/// selected-cell combo list, range strip + heatmap, per-board / range / action /
/// matrix-EV selectors, selection stats and readout.
/// </summary>
public sealed partial class AggregatedReportViewModel : ObservableObject, IDisposable
{
    /// <summary>
    /// Setting or clearing the message also refreshes HasNoMatches and HasError.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasNoMatches))]
    [NotifyPropertyChangedFor(nameof(HasError))]
    public partial string? ErrorMessage { get; set; }

    [ObservableProperty]
    public partial bool CanRetry { get; set; }

    /// <summary>The captured report-plan refusal — drives the
    /// Report-Plan Help dialog.</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CanReviewPlan))]
    [NotifyCanExecuteChangedFor(nameof(ReviewPlanCommand))]
    public partial ApiError? PlanRefusal { get; set; }

    /// <summary>True while a plan refusal is captured — the error panel's
    /// Help affordance binds to this.</summary>
    public bool CanReviewPlan => PlanRefusal is not null;

    /// <summary>Opens the Report-Plan Help dialog for the captured refusal.</summary>
    [RelayCommand(CanExecute = nameof(CanReviewPlan))]
    private async Task ReviewPlanAsync()
    {
        // Copies the refusal into a local before the await, so the dialog gets the refusal that
        // was current when the command started.
        if (PlanRefusal is not { } planRefusal)
        {
            // Nothing to show when the refusal was cleared before the command ran.
            return;
        }

        await HelpDialogWindow.ShowAsync(
            HelpDialogContent.BuildForRefusal(planRefusal),
            "Report Plan Help",
            FormSizing.ObjectSize(PageForm.ObjectSizes.InlineHelp));
    }

    /// <summary>Sort state for the report table.</summary>
    [ObservableProperty]
    public partial ReportSort Sort { get; set; }

    /// <summary>Only combo tables carry the status global columns.</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ColumnsLabel))]
    public partial bool ShowGlobalColumns { get; set; }

    /// <summary>
    /// ColumnVisibility is replaced with a new value built from both flags; this handler passes its
    /// new value and reads the other flag as it stands.
    /// </summary>
    partial void OnShowGlobalColumnsChanged(bool value) =>
        ColumnVisibility = new ColumnVisibility(value, ShowActionEvColumns);

    /// <summary>The per-action EV/freq columns, shown on request (default off).
    /// The "Action EV" button on the Columns popover toggles this.</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ColumnsLabel))]
    public partial bool ShowActionEvColumns { get; set; }

    /// <summary>
    /// Mirrors the global-columns handler, so toggling either flag keeps the other's setting.
    /// </summary>
    partial void OnShowActionEvColumnsChanged(bool value) =>
        ColumnVisibility = new ColumnVisibility(ShowGlobalColumns, value);

    /// <summary>Rows in the current selection; 0 when none.</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasNoMatches))]
    [NotifyPropertyChangedFor(nameof(FlopCountText))]
    public partial int FilteredCount { get; set; }

    /// <summary>Rows in the whole table; 0 before a flop loads.</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasNoMatches))]
    [NotifyPropertyChangedFor(nameof(IsLoadingFlops))]
    [NotifyPropertyChangedFor(nameof(FlopCountText))]
    public partial int TotalCount { get; set; }

    /// <summary>
    /// Starts on the OOP check line until another line is chosen.
    /// </summary>
    [ObservableProperty]
    public partial string LineKey { get; set; } = AggregatedReport.OopCheckKey;

    // ---- spot detail -------------------------------------------------

    /// <summary>The row whose distribution the detail pane renders.</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasSelection))]
    public partial ReportRow? SelectedRow { get; set; }

    [ObservableProperty]
    public partial int SelectedBoardIndex { get; set; }

    /// <summary>
    /// Every board change reruns ApplySelectedRow, so the detail follows the chosen board.
    /// </summary>
    partial void OnSelectedBoardIndexChanged(int value) => ApplySelectedRow();

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ShowsActionChips))]
    [NotifyPropertyChangedFor(nameof(IsDetailLoading))]
    public partial PlayerRangeDisplayModel? SelectedRange { get; set; }

    /// <summary>
    /// One flag drives the side label, the action-chip visibility and RangeSideIndex.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(SideLabel))]
    [NotifyPropertyChangedFor(nameof(ShowsActionChips))]
    [NotifyPropertyChangedFor(nameof(RangeSideIndex))]
    public partial bool ShowsOopRange { get; set; }

    /// <summary>
    /// Flipping sides rewrites the selection sub-line only while a row is selected.
    /// </summary>
    partial void OnShowsOopRangeChanged(bool value)
    {
        if (SelectedRow is { } row)
        {
            UpdateSelectionMessage(row);
        }
    }

    [ObservableProperty]
    public partial int SelectedActionIndex { get; set; }

    /// <summary>Flips the heatmap between action shares and per-action EV.</summary>
    [ObservableProperty]
    public partial bool ShowsMatrixEv { get; set; }

    /// <summary>
    /// Rebuilds the legend when the heatmap flips between action shares and EV; with no selected
    /// row the flag still changes but the chips and action indices stay as they were.
    /// </summary>
    partial void OnShowsMatrixEvChanged(bool value)
    {
        if (SelectedRow is null)
        {
            return;
        }

        // MatrixChips has to be assigned first because both indices below are read from the new
        // chips.
        MatrixChips = ActionChips.Build(SelectedRow, value);
        MatrixSelectedActionIndex = Matrix.ActionIndex(MatrixChips);
        // Both indices come from the same chips, so the matrix and the detail pane point at the
        // same action after the switch.
        SelectedActionIndex = Matrix.ActionIndex(MatrixChips);
    }

    /// <summary>The matrix legend for the selection — empty between selections.</summary>
    [ObservableProperty]
    public partial IReadOnlyList<object> MatrixChips { get; set; } = [];

    /// <summary>Selection statistics — null when nothing is selected.</summary>
    [ObservableProperty]
    public partial ReportSelectionStats? SelectionStats { get; set; }

    /// <summary>The combo card group currently under the cursor — highlighted in
    /// the combo readout. Null when no combo is hovered; clears when the cursor
    /// leaves the inner board.</summary>
    [ObservableProperty]
    public partial string? HoveredComboGroup { get; set; }

    /// <summary>The two-card summary card for the sorted combo column on the
    /// selected snapshot; null on any other column.</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasHandCard))]
    public partial ReportHandCard? HandCard { get; set; }

    /// <summary>Sub-line under the detail title — the selected flop and node;
    /// empty when nothing is selected.</summary>
    [ObservableProperty]
    public partial string? SelectionMessage { get; set; }

    // ---- paged detail loading ----------------------------------------

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsDetailLoading))]
    public partial bool IsDetailBusy { get; set; }

    /// <summary>
    /// Kept separate from CanRetry, so a failed detail load can be retried without reloading the
    /// table.
    /// </summary>
    [ObservableProperty]
    public partial bool CanRetryDetail { get; set; }

    // ---- graph view --------------------------------------------------

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsTableView))]
    [NotifyPropertyChangedFor(nameof(IsGraphView))]
    [NotifyPropertyChangedFor(nameof(ViewModeIndex))]
    public partial ReportViewMode ViewMode { get; set; }

    /// <summary>Selectable graph axes — every status / action summary column,
    /// identical in snapshot and flop view. Populated on open.</summary>
    [ObservableProperty]
    public partial IReadOnlyList<ReportColumn> AxisColumns { get; set; } = [];

    /// <summary>The Axis-popover items — each graphable column followed by its
    /// tiny cell-value histograms.</summary>
    [ObservableProperty]
    public partial IReadOnlyList<ReportAxisItem> AxisItems { get; set; } = [];

    /// <summary>The X-axis column — a summary column (frequency or EV).</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(XItem))]
    public partial ReportColumn? XColumn { get; set; }

    /// <summary>
    /// Rebuilds the X-axis item on every change, including a change to null.
    /// </summary>
    partial void OnXColumnChanged(ReportColumn? value) => UpdateXItem();
}

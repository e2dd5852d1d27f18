using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Poker.Configuration.Enums;
using Poker.Configuration.Records;
using Poker.Configuration.Records.Collections;
using Poker.Configuration.SolverParameters.Enums;
using Poker.Constants;
using Poker.Enums;
using Poker.Records;
using Poker.Solvers.Flop;
using Poker.Solvers.UniversalSolver;
using Belrirel.AvaloniaControls;
using Belrirel.Ui.Features.Routes.States;
using Belrirel.Ui.Features.SimResolver.Services;
using Belrirel.Ui.Shared.Extensions;
using Belrirel.Ui.Shared.RangeViews;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Shared.Styling;
using Belrirel.Ui.Shared.UserConfiguration;
using Microsoft.Extensions.DependencyInjection;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading.Tasks;

namespace Belrirel.Ui.Features.SimBrowser;

[PageRoute("sim-browser", typeof(SimBrowserRouteState), typeof(SimBrowserView))]
public partial class SimBrowserViewModel : PageViewModelBase, IRouteHydrator
{
    [ObservableProperty]
    public partial float? OopEv { get; set; }

    [ObservableProperty]
    public partial double? IpEquity { get; set; }

    [ObservableProperty]
    public partial double? OopEquity { get; set; }

    [ObservableProperty]
    public partial HeatmapMode? ActiveHeatmap { get; set; }

    [ObservableProperty]
    public required partial SelectionOption<RangeDisplayHeight> SelectedRangeDisplayHeight { get; set; }

    [ObservableProperty]
    public required partial SelectionOption<MatrixDisplayMode> SelectedMatrixDisplayMode { get; set; }

    [ObservableProperty]
    public required partial SelectionOption<int> SelectedRoundingFactor { get; set; }

    [ObservableProperty]
    public partial FlopSolveStatusModel? FlopSolveStatus { get; set; }

    [ObservableProperty]
    public partial bool IsAwaitingFlopSolveStrategy { get; set; }

    /// <summary>
    /// Runs on every change, including the change to null when a custom solve is cleared. Only a
    /// non-null solve closes the turn heatmap.
    /// </summary>
    partial void OnActiveCustomSolveChanged(CustomSolve? value)
    {
        RestartFlopSolveWatch(value);

        // Mirror onto the selector's Current property.
        CustomSolves.SetCurrent(value?.LineRoot.SolveId);

        ApplySeatNames(value);

        // The locked custom root pins both cursor expressions and node
        // navigation, so a custom line bypasses regular solver navigation
        var bypassedSolve = value is { LineRoot.IsFlopSolve: false } ? value : null;
        Navigation.IsPreflopHidden = value?.LineRoot.IsFlopSolve == true;
        Navigation.LockedRootNodeId = bypassedSolve?.LineBaseNodeId;
        // The start street comes from the custom line's base node id and is null when no custom
        // solve is active.
        Navigation.CustomSolveStartStreet = value != null
            ? NodeId.GetStreet(value.LineBaseNodeId.AsSpan())
            : null;

        // Heatmaps haven't been computed against the new custom root yet,
        // so the cached turn-decision heatmap belongs to the previous line
        if (value != null)
        {
            TurnHeatmap.Close();
        }
    }

    partial void OnCurrentNodeIdChanged(string value)
    {
        // The street is derived from the node id before navigation sees the new id. The turn
        // heatmap is updated last, so it reads the new node.
        CurrentStreet = NodeId.GetStreet(value.AsSpan());

        Navigation.CurrentNodeId = value;
        UpdateTurnHeatmap(); // Update turn heatmap state
    }

    // ── Heatmap toggle notifications ──────────────────────────────────────────

    partial void OnActiveHeatmapChanged(HeatmapMode? value)
    {
        // These four flags are derived from ActiveHeatmap and raise no notifications of their own.
        OnPropertyChanged(nameof(IsOopEqHeatmapActive));
        OnPropertyChanged(nameof(IsIpEqHeatmapActive));
        OnPropertyChanged(nameof(IsOopEvHeatmapActive));
        OnPropertyChanged(nameof(IsIpEvHeatmapActive));

        // Clear all heatmap values and return to standard display view.
        if (value == null)
        {
            RangeDisplay?.ClearHeatmapData();
            // Without a game state there is no last valid display to restore, so only the heatmap
            // data is cleared.
            if (_gameState is not null)
                UpdateDisplayFromLastValidDisplayState(_gameState);

            return;
        }

        // Exit range analyzer if heatmap mode selection is not null.
        RangeDisplay?.ExitRangeView();
        TriggerHeatmapComputationAsync();
    }

    // ── Display sizing notifications ─────────────────────────────────────────
    partial void OnSelectedRangeDisplayHeightChanged(SelectionOption<RangeDisplayHeight> value)
    {
        RangeDisplayHeights.SetSelection(value);
        // An option without a value stores Fill, so the saved setting always holds a concrete
        // height.
        var sizeMode = value.ValueOrFallback(RangeDisplayHeight.Fill);
        UserConfig.Settings.Browser.RangeDisplayHeight = sizeMode;
    }

    partial void OnSelectedMatrixDisplayModeChanged(SelectionOption<MatrixDisplayMode> value)
    {
        MatrixDisplayModes.SetSelection(value);
        var displayMode = value.ValueOrFallback(MatrixDisplayMode.Default);
        UserConfig.Settings.Browser.MatrixDisplayMode = displayMode;

        RangeDisplay?.SetPreferredMatrixDisplayMode(displayMode);
    }

    partial void OnSelectedRoundingFactorChanged(SelectionOption<int> value)
    {
        RoundingFactors.SetSelection(value);
        // An option without a value falls back to a rounding factor of 0, and that is what gets
        // persisted.
        var factor = value.ValueOrFallback(0);
        UserConfig.Settings.Browser.StrategyRoundingFactor = factor;
        RangeDisplay?.UpdateRounding(factor);
    }

    [RelayCommand]
    private async Task OpenReport()
    {
        // The card set takes precedence. The flop solution's board is used only when the card set
        // string is null, and both are null without a game state.
        var templateCards = _gameState?.Cardset.ToString() ??
                            _gameState?.FlopSolution?.Board.ToString();

        RtReport report;
        // With no game state, or with a custom solve, the report comes from the range display. If
        // that has none, a single strategy page is built instead.
        if (_gameState is null || _gameState.IsCustomSolve)
        {
            report = RangeDisplay?.ReportDisplayState?.Report
                .GetRtReport(templateToCards: templateCards) ?? RtReportBuilder
                .Create(templateCards: templateCards)
                .AddPage(ReportPageType.Strategy)
                .Build();
        }
        else
        {
            var report1 = _gameState.GenerateRtReport();
            report1.TemplateToCards = templateCards;
            report = report1;
        }

        // Load report into resolvers report viewer
        _reportViewer?.LoadReport(report);
        _reportViewer?.ShowDialog();
    }

    [RelayCommand]
    private async Task OpenTurnReport()
    {
        // Guard: heatmap must be computed before we can export
        if (TurnHeatmap is not { IsOpen: true, ComputedResult: not null } heatmap)
            return;

        var report = heatmap.ToRtReport();
        _reportViewer?.LoadReport(report);
        _reportViewer?.ShowDialog();
    }

    [RelayCommand]
    private async Task NewCustomSolve()
    {
        // The heatmap is closed here because setting ActiveCustomSolve to null does not close it.
        // That setter also re-runs the custom solve change handler with null, which unlocks the
        // navigation root.
        Navigation.Clear();
        RangeDisplay?.ExitRangeView();
        TurnHeatmap.Close();
        ActiveCustomSolve = null;
        await LoadSimulation(CurrentSimulation);
    }

    [RelayCommand]
    private async Task ShowSimPicker()
    {
        _simPicker?.ShowModal();
    }

    [RelayCommand]
    private async Task LaunchExternalSimBrowser()
    {
        _gameState?.LaunchSimBrowser();
    }

    [RelayCommand]
    private async Task CopyRange()
    {
        var rangeStrategy = RangeDisplay?.RangeStrategy;
        if (rangeStrategy == null)
            return;
            
        await ClipboardService.SetTextAsync(rangeStrategy);
    }

    [RelayCommand]
    private async Task GoToNodeFromUi(string? nodeId)
    {
        if (nodeId is not null)
            await Navigation.GoToNodeFromUiAsync(nodeId);
    }

    [RelayCommand(CanExecute = nameof(CanResetLine))]
    private async Task ResetLine()
    {
        // The reset target is the custom root when one is set, and otherwise the simulation root.
        // CanResetLine disables the command once the current node already equals this target.
        var rootNodeId = _customRootNodeId ?? SimConstants.ROOT_NODE_ID;
        await Navigation.GoToNodeFromUiAsync(rootNodeId);
    }

    private bool CanResetLine() => CurrentNodeId != (_customRootNodeId ?? SimConstants.ROOT_NODE_ID);

    [RelayCommand]
    private void ShowSelectionAlert(NodeNavigationSelectionAlert? alert)
    {
        if (alert is null) return;
        DataErrorAlert.Show(alert.Title, alert.Message);
    }

    [RelayCommand]
    private void DismissResolveProgress() => IsResolveInProgress = false;

    [RelayCommand(CanExecute = nameof(CanRetryResolve))]
    private async Task RetryResolve() => await RunResolveInternal();

    [RelayCommand]
    private void HideBetSizingWizard() => HideBetSizingWizardModal();

    [RelayCommand]
    private async Task RunResolve()
    {
        // The resolve runs only with exactly five input cards. Any other count, or null, does
        // nothing.
        if (InputCards?.Count == 5)
        {
            await RunResolveInternal(showDataSourcePrompt: true);
        }
    }

    [RelayCommand]
    private void ChooseRandomResolveCard() => ApplyRandomInputCardIfRequested();

    [RelayCommand]
    private void TogglePlayerEvHeatmap(AbsolutePosition player)
    {
        // Clicking the player whose EV heatmap is already showing turns it off. Clicking any other
        // player or metric switches to EV for this player.
        bool isActive = ActiveHeatmap is { } mode && mode is var (m, p) && m == HeatmapMetric.Ev && p == player;

        if (isActive)
        {
            ActiveHeatmap = null;
        }
        else
        {
            ActiveHeatmap = (HeatmapMetric.Ev, player);
        }
    }

    [RelayCommand]
    private void TogglePlayerEquityHeatmap(AbsolutePosition player)
    {
        // Both Equity and AllInEquity count as active for this player. Clicking while all-in
        // equity is shown therefore clears the heatmap instead of switching it to plain equity.
        bool isActive = ActiveHeatmap is { } mode && mode is var (m, p) && p == player && m is var metric &&
                        metric is HeatmapMetric.Equity or HeatmapMetric.AllInEquity;
        if (isActive)
        {
            ActiveHeatmap = null;
        }
        else
        {
            ActiveHeatmap = (HeatmapMetric.Equity, player);
        }
    }

    [RelayCommand]
    private void ActionLabelClicked(int index) => OnActionLabelClicked(index);

    [RelayCommand]
    private void SuitFilterUpdated(ICollection<string> filter) => SetSuitFilter(filter);

    [RelayCommand]
    private void UpdateSelectedHandCategories((List<MadeHandValue> MadeHands, List<DrawHandValue> DrawHands, HandFilterMode HandFilterMode) args)
        => UpdateActiveHandCategoryFilterStates(args.MadeHands, args.DrawHands, args.HandFilterMode);

    [RelayCommand(CanExecute = nameof(CanOpenStackSizeSelector))]
    private async Task OpenStackSizeSelector() => await ShowStackSizeSelectorModalAsync();

    [RelayCommand]
    private void ClearSelectedComboGroup() => RangeDisplayState?.ClearComboGroupSelection();

    [RelayCommand]
    private async Task CreateTeltetec() => await ToggleTeltetecModeAsync();

    [RelayCommand]
    private async Task ToggleTeltetecDecisionPoint(string nodeId) => await ToggleTeltetecDecisionPointAsync(nodeId);

    [RelayCommand]
    private async Task CompleteTeltetecHand() => await CompleteTeltetecHandAsync();

    [RelayCommand]
    private async Task CancelTeltetecHand() => CancelTeltetecMode();
}

using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.Core.SimBrowser;
using CommunityToolkit.Mvvm.Input;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;
using Belrirel.AvaloniaControls;
using Belrirel.Ui.Features.Routes.States;
using Belrirel.Ui.Features.SimResolver.Services;
using Belrirel.Ui.Shared.RangeViews;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Shared.UserConfiguration;
using Microsoft.Extensions.DependencyInjection;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading.Tasks;

namespace Belrirel.Ui.Features.SimBrowser;

public partial class SimBrowserViewModel : PageViewModelBase, IRouteHydrator
{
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
        var sizeMode = value.ValueOrFallback(RangeDisplayHeight.FullHeight);
        UserConfig.Settings.Browser.RangeDisplayHeight = sizeMode;
    }

    partial void OnSelectedMatrixDisplayModeChanged(SelectionOption<MatrixDisplayMode> value)
    {
        MatrixDisplayModes.SetSelection(value);
        var displayMode = value.ValueOrFallback(MatrixDisplayMode.Strategy);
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
}

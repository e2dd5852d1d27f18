using Belrirel.Ui.Features.SimBrowser.Solving;
using Belrirel.Ui.Features.SimResolver;
using Belrirel.Ui.Features.SimResolver.Services;
using Belrirel.Ui.Shared.Routing;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.SimBrowser;

public partial class SimBrowserViewModel
{
    /// <summary>Opens a flop solve just submitted from the board dialog at its root.</summary>
    private async Task OpenSubmittedFlopSolve(CustomSolve solve, bool buildingEdit = false)
    {
        await WaitForNavigation();
        if (_isReleased)
            return;
        ClearSpotReviewState();
        if (await TryBrowseSolve(solve, fromRoot: !buildingEdit))
            return;
        await ResetLine();
        await _interactionService.AlertAsync("Custom solve", "Couldn't open this solve. Try again.");
    }

    /// <summary>Solves the setup, remembering it for a retry, and browses the solve.</summary>
    private async Task<bool> AddCustomSolve(SimResolverSetup setup, CustomSolve? continues)
    {
        _lastCustomSolveSetup = setup;
        _lastCustomSolveContinues = continues;
        CustomSolve solve;
        try
        {
            solve = await _customSolveWait.SolveAsync(setup, continues, _cts.Token);
        }
        catch (OperationCanceledException)
        {
            return false;
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Custom solve of {DealNodeId} failed", setup.DealNodeId);
            await _interactionService.AlertAsync("Custom solve", ex.Message, false);
            return false;
        }
        return !_isReleased && await TryBrowseSolve(solve);
    }

    /// <summary>
    /// Polls the flop solve on screen until it ends: shows its progress and the live node while
    /// it runs, lands it when it succeeds, and leaves it when it fails or is cancelled.
    /// </summary>
    private async Task WatchFlopSolve(FlopSolveSimBrowserSolver solver, CancellationTokenSource watch)
    {
        var token = watch.Token;
        FlopSolveStatus = new FlopSolveStatusModel(CancelFlopSolve);
        try
        {
            while (!token.IsCancellationRequested)
            {
                var read = await _flopSolveService.GetAsync(solver.Solve.SolveId, token);
                if (DescribeEndedFlopSolve(read) is { } ended)
                {
                    await EndFlopSolve(solver.Solve, ended);
                    return;
                }
                if (!read.IsError)
                {
                    if (read.Value.Status == FlopSolveStatuses.Succeeded)
                    {
                        await LandFlopSolve(solver, read.Value, token);
                        return;
                    }
                    FlopSolveStatus?.Update(read.Value, reading: null);
                    await RefreshLiveNode(solver, token);
                }
                await Task.Delay(FlopSolveFallbackDelay, token);
            }
        }
        catch (OperationCanceledException)
        {
        }
    }
}

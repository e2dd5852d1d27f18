/*
 * Lists sim libraries and opens a chosen sim as a SolverLoadInput. Each async call returns a
 * Result that holds either the value or an ApiError. Preflop, postflop, on-demand and river-cloud
 * trees each have their own open call. GetAvailableFlops is the only synchronous member, and
 * DownloadingSimStatusChanged reports a bool whenever the sim download status changes.
 */
using Belrirel.Core.Shared;
using Belrirel.Core.Sims.Models;
using Belrirel.Core.Solving;
using Belrirel.Results;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.Core.Sims.Interfaces;

/// <summary>
/// Finds sim libraries and opens their preflop, postflop and recalculated trees as solver input.
/// </summary>
public interface ISimManager
{
    event Action<bool>? DownloadingSimStatusChanged;

    Task<Result<SimLibrary[], ApiError>> GetSimLibraries(CancellationToken token = default);

    Task<Result<SimLibrary[], ApiError>> GetLeaderboardSimLibraries(CancellationToken token = default);

    Task<Result<SolverLoadInput, ApiError>> OpenPreflopSim(PreflopSimInfo simInfo, BelrirelFeature? featureContext = null, CancellationToken token = default);

    Task<Result<SolverLoadInput, ApiError>> OpenPostflopSim(PostflopSimInfo simInfo, string? board, BelrirelFeature? featureContext = null, CancellationToken token = default);

    Dictionary<string, double> GetAvailableFlops(PostflopSimInfo simInfo);

    /// <summary>
    /// Only the on-demand recalc takes a progress callback; the river cloud recalc has none.
    /// </summary>
    Task<Result<SolverLoadInput, ApiError>> OpenOnDemandRecalc(PostflopSimInfo simInfo, OnDemandSolveInfo solveInfo, Action<float>? onProgress = null, CancellationToken token = default);

    Task<Result<SolverLoadInput, ApiError>> OpenRiverCloudRecalc(PostflopSimInfo simInfo, RiverSolveInfo riverSolveInfo, CancellationToken token = default);
}

/*
 * Declares asynchronous calls that list sim libraries and fetch preflop, postflop and river solver
 * data, each yielding a Result with either the data or an ApiError. Byte ranges are requested
 * against a CloudSimFile obtained first.
 */
using Belrirel.Core.Results;
using Belrirel.Core.Sims.Models;
using Belrirel.Core.Solving;
using Belrirel.Core.Shared;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.Core.Sims.Interfaces;

public interface ICloudSimService
{
    Task<Result<SimLibrary[], ApiError>> GetSimLibraries(CancellationToken token = default);
    Task<Result<SimLibrary[], ApiError>> GetLeaderboardSimLibraries(CancellationToken token = default);
    Task<Result<CloudSimFile, ApiError>> DownloadPreflopCloudSimFile(Guid simInfoId, CancellationToken token = default);
    /// <summary>
    /// Needs the CloudSimFile returned by DownloadPreflopCloudSimFile, so that call must come
    /// first.
    /// </summary>
    Task<Result<byte[], ApiError>> DownloadPreflopNodeData(long start, long end, CloudSimFile cloudSimFile, CancellationToken token = default);
    Task<Result<CloudSimFile, ApiError>> DownloadPostflopSimData(Guid simInfoId, string board, BelrirelFeature? featureContext = null, CancellationToken token = default);
    /// <summary>
    /// Needs the CloudSimFile returned by DownloadPostflopSimData for the same board.
    /// </summary>
    Task<Result<byte[], ApiError>> DownloadPostflopTreeData(long start, long end, CloudSimFile cloudSimFile, CancellationToken token = default);
    Task<Result<byte[], ApiError>> GetRiverSolveData(RiverSolveInfo riverSolveInfo, CancellationToken token = default);
}

/*
 * Client for cloud simulation data. It lists sim libraries, including the leaderboard libraries,
 * and opens LUC file sources for a preflop sim or for a postflop sim on a board string. River
 * solve data comes back as raw bytes. A recalculation request is submitted and opened as a source,
 * with optional float progress callbacks. Each call returns a Result with an ApiError.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Belrirel.Api.Contracts.Sims;
using Belrirel.Core.Shared;
using Belrirel.Core.Sims.Models;
using Belrirel.Core.Solving;
using Belrirel.Results;
using Poker.Solvers.LucFiles;

namespace Belrirel.Ui.Features.Shared.Services;

public interface ICloudSimService
{
	Task<Result<SimLibrary[], ApiError>> GetSimLibraries(CancellationToken token = default);
	Task<Result<SimLibrary[], ApiError>> GetLeaderboardSimLibraries(CancellationToken token = default);

	Task<Result<ILucFileSource, ApiError>> OpenPreflopSource(
		Guid preflopSimInfoId,
		CancellationToken token = default);

	Task<Result<ILucFileSource, ApiError>> OpenPostflopSource(
		Guid simInfoId,
		string board,
		BelrirelFeature? featureContext = null,
		CancellationToken token = default);

	Task<Result<byte[], ApiError>> GetRiverSolveData(
		RiverSolveInfo riverSolveInfo,
		CancellationToken token = default);

	Task<Result<ILucFileSource, ApiError>> SubmitRecalcAndOpenSource(
		RecalcRequest request,
		Action<float>? onProgress = null,
		CancellationToken token = default);
}

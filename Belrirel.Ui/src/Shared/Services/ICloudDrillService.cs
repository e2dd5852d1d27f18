/*
 * Client for cloud drill features around leaderboards and the preflop trainer. Leaderboard reads
 * and hand posts are scoped to a sim library id. The list takes an optional count, and posting a
 * hand's score info yields a float. Play eligibility, trainer bundles grouped by game format and
 * the best leaderboard performance need no library id.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Belrirel.Api.Contracts.Drills;
using Belrirel.Api.Contracts.Drills.Models;
using Belrirel.Core.Scoring;
using Belrirel.Results;

namespace Belrirel.Ui.Features.Shared.Services;

public interface ICloudDrillService
{
	Task<Result<List<LeaderboardPlayer>, ApiError>> GetLeaderboardList(
		Guid simLibraryId,
		int? count = null,
		CancellationToken cancellationToken = default);

	Task<Result<LeaderboardPlayer, ApiError>> GetCurrentUserLeaderboardPlayer(
		Guid simLibraryId,
		CancellationToken cancellationToken = default);

	Task<Result<float, ApiError>> PostLeaderboardHand(
		Guid simLibraryId,
		DrillHandScoreInfo scoreInfo,
		CancellationToken cancellationToken = default);

	Task<Result<CanPlayLeaderboardResponse, ApiError>> CanPlayLeaderboardDrill(
		CancellationToken cancellationToken = default);

	Task<Result<List<PreflopTrainerGameFormatGroup>, ApiError>> GetPreflopTrainerBundles(
		CancellationToken cancellationToken = default);

	Task<Result<GetUsersBestLeaderboardPerformanceResponse, ApiError>> GetBestLeaderboardPerformance(
		CancellationToken cancellationToken = default);
}

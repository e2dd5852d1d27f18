/*
 * Declares cloud operations for leaderboard drills keyed by a sim library id: listing ranked
 * players, getting the current user's entry, submitting a hand score and checking whether play is
 * allowed. Each returns a Result carrying an ApiError on failure.
 */
using Belrirel.Core.Drills.Models;
using Belrirel.Core.Results;
using Belrirel.Core.Scoring;

namespace Belrirel.Core.Drills.Interfaces;

public interface ICloudDrillService
{
    public Task<Result<List<LeaderboardPlayer>, ApiError>> GetLeaderboardList(Guid simLibraryId, int? count = null, CancellationToken cancellationToken = default);
    public Task<Result<LeaderboardPlayer, ApiError>> GetCurrentUserLeaderboardPlayer(Guid simLibraryId, CancellationToken cancellationToken = default);
    public Task<Result<float, ApiError>> UpdateScore(Guid simLibraryId, DrillHandScoreInfo scoreInfo, CancellationToken cancellationToken = default);
    public Task<Result<bool, ApiError>> CanPlayLeaderboardDrill(CancellationToken cancellationToken = default);
}

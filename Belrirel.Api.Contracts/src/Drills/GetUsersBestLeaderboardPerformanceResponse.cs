/*
 * Groups a user's best leaderboard results by preflop trainer game format.
 */
using System.Collections.Generic;
using Belrirel.Api.Contracts.Drills.Models;

namespace Belrirel.Api.Contracts.Drills;

public sealed class GetUsersBestLeaderboardPerformanceResponse
{
    /// <summary>
    /// Null unless the initializer sets it, since null! only quiets the compiler.
    /// </summary>
    public List<PreflopTrainerGameFormatGroup> GameFormatGroups { get; init; } = null!;
}

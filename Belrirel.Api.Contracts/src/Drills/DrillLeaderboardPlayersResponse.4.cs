/*
 * Leaderboard player list response; the constructor assigns the passed collection reference to
 * Items, so both refer to one collection.
 */
using Belrirel.Api.Contracts.Drills.Models;

namespace Belrirel.Api.Contracts.Drills;
public class DrillLeaderboardPlayersResponse
{
    public DrillLeaderboardPlayersResponse( ICollection<LeaderboardPlayer> items )
    {
        Items = items;
    }
    public ICollection<LeaderboardPlayer> Items { get; set; }
}

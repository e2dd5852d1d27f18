/*
 * Identifies a leaderboard player by id and username, with an optional prestige level.
 */
using Poker.Enums;

namespace Belrirel.Api.Contracts.Drills.Models;

public class LeaderboardPlayer
{
    public Guid UserId { get; set; }
    public string Username { get; set; }
    public PrestigeLevel? PrestigeLevel { get; set; }
}

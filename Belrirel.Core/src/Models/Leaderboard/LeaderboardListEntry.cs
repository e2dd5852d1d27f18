/*
 * Immutable value record holding one leaderboard row: a name, its place and a score.
 */
namespace Belrirel.Core.Models.Leaderboard;

public record LeaderboardListEntry(string Name, int Place, float Score);

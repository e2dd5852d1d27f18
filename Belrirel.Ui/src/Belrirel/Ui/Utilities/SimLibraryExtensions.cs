/*
 * Gives a sim library's leaderboard label: its LeaderboardName unless null, empty or whitespace,
 * else its Name.
 */
#nullable enable

using Belrirel.Core.Sims.Models;

namespace Belrirel.Ui.Utilities;

public static class SimLibraryExtensions
{
    public static string GetLeaderboardDisplayName(this SimLibrary library)
    {
        if (!string.IsNullOrWhiteSpace(library.LeaderboardName))
            return library.LeaderboardName;
        return library.Name;
    }
}

using System;
using Belrirel.Core.Sims.Models;
using Belrirel.Ui.Utilities;

namespace Belrirel.Ui.Features.HomeWidgets;

/// <summary>
/// Immutable metadata for possible leaderboard options, used to populate the leaderboard widget's
/// sim selection dropdown.
/// </summary>
public sealed class LeaderboardOption
{
    public LeaderboardOption(SimLibrary simLibrary)
    {
        SimLibrary = simLibrary;
        // Id and DisplayName are captured once here and do not follow later changes to SimLibrary.
        Id = simLibrary.Id;
        DisplayName = simLibrary.GetLeaderboardDisplayName();
    }

    public Guid Id { get; }

    public string DisplayName { get; }

    public SimLibrary SimLibrary { get; }
}

/*
 * String constants for blitz modes, arcade power names and leaderboard periods, which travel as
 * plain strings, plus an enum of preflop scenario kinds.
 */
namespace Belrirel.Api.Contracts.Blitz.Models;

public static class BlitzModes
{
    public const string Classic = "classic";
    public const string Arcade = "arcade";
}

public static class BlitzArcadePowerNames
{
    public const string Multiplier = "multiplier";
    public const string Shield = "shield";
    public const string Autopilot = "autopilot";
    public const string Breather = "breather";
    public const string Sticky = "sticky";
    public const string Bounty = "bounty";
}

public static class BlitzLeaderboardPeriods
{
    public const string Weekly = "weekly";
    /// <summary>
    /// Unlike "weekly", the all-time value is hyphenated.
    /// </summary>
    public const string AllTime = "all-time";
}

/// <summary>
/// Scenario kind vocabulary for blitz preflop questions.
/// </summary>
public enum BlitzScenarioKind
{
    Rfi,
    VsOpen,
    Vs3Bet,
    Vs4Bet,
    ColdVs3Bet,
    ColdVs4Bet,
}

/*
 * Request body for creating a drill configuration: seat filters, stack range, allowed preflop
 * actions and raise sizes, hand-class filters, RFI and leaderboard flags. Any property left out of
 * the JSON keeps the initializer shown. Most action and hand filters therefore default to enabled,
 * while suited one-gappers, other suited, suited kings, offsuit kings and other offsuit default to
 * excluded.
 */
namespace Belrirel.Api.Contracts.Drills;

using System;
using System.Collections.Generic;

public class CreateDrillConfigurationRequest
{
    public string Name { get; set; } = null!;
    public string? Description { get; set; }

    // Basic settings
    public HashSet<int> HeroPositions { get; set; } = null!;
    /// <summary>
    /// Like HeroPositions, this starts as null rather than an empty set, so a body that omits
    /// either set leaves it null.
    /// </summary>
    public HashSet<int> VillainPositions { get; set; } = null!;
    public int MinStackSizeMultiplier { get; set; }
    public int MaxStackSizeMultiplier { get; set; }

    // Action settings
    public bool AllowLimpers { get; set; }
    public bool IncludeSteals { get; set; } = true;
    public bool Allow3Bets { get; set; } = true;
    public bool Allow4Bets { get; set; } = true;
    public bool AllowAllInOnly { get; set; } = true;
    public double Raise3BetMinAllInThresholdPercent { get; set; } = 0.25;
    public HashSet<int> AllowedP0FacingActions { get; set; } = new() { 1, 2, 3, 4, 5 }; // All action types
    /// <summary>
    /// These are sets, so duplicate sizes in the JSON collapse into one entry. A body that supplies
    /// an array replaces the default set, here {2.25}, instead of adding to it.
    /// </summary>
    public HashSet<double> AllowedRaise2Sizings { get; set; } = new() { 2.25 }; // Default 2.25 bb, multiple values for RFI with sizing progression
    public HashSet<double> AllowedRaise3Sizings { get; set; } = new() { 9.0 }; // Default 9 bb
    public HashSet<double> AllowedRaise4Sizings { get; set; } = new() { 23.0 }; // Default 23 bb

    // Hand filtering options
    public bool IncludePremiumPairs { get; set; } = true;
    public bool IncludeSmallPairs { get; set; } = true;
    public bool IncludeSuitedAces { get; set; } = true;
    public bool IncludeSuitedConnectors { get; set; } = true;
    public bool IncludeSuitedOneGappers { get; set; } = false;
    public bool IncludeOtherSuited { get; set; } = false;
    public bool IncludeBroadway { get; set; } = true;
    public bool IncludeOffsuitAces { get; set; } = true;
    public bool IncludeSuitedKings { get; set; } = false;
    public bool IncludeOffsuitKings { get; set; } = false;
    public bool IncludeOtherOffsuit { get; set; } = false;

    // Source tracking
    public Guid? BaseSimId { get; set; }

    // Editing info
    public bool IsUserEdited { get; set; }

    public bool IsRFIDrill { get; set; } = false;

    // Winrate threshold for A/B testing
    public float MinSakLearningStarWinrateThreshold { get; set; } = 0.4f;

    // Leaderboard-specific fields
    public bool CanPlayLeaderboard1 { get; set; } = true;
    /// <summary>
    /// Both leaderboard flags default to true when the body omits them.
    /// </summary>
    public bool CanPlayLeaderboard2 { get; set; } = true;
}

/*
 * Request body for changing an existing drill configuration. Most settings are nullable, so a null
 * or missing value can be told apart from a real one. The exceptions are IncludeSteals,
 * Allow3Bets, Allow4Bets, AllowAllInOnly, Raise3BetMinAllInThresholdPercent and both leaderboard
 * flags: they are non-nullable and have no initializer, so omitting them yields false or 0.
 */
using System.Collections.Generic;

namespace Belrirel.Api.Contracts.Drills;

public class UpdateDrillConfigurationRequest
{
    public string? Name { get; set; }
    public string? Description { get; set; }

    // Basic settings
    public HashSet<int>? HeroPositions { get; set; }
    public HashSet<int>? VillainPositions { get; set; }
    public int? MinStackSizeMultiplier { get; set; }
    public int? MaxStackSizeMultiplier { get; set; }

    // Action settings
    public bool? AllowLimpers { get; set; }
    /// <summary>
    /// On create this defaults to true, but here an omitted value reads as false, and nothing
    /// distinguishes it from an explicit false.
    /// </summary>
    public bool IncludeSteals { get; set; }
    public bool Allow3Bets { get; set; }
    public bool Allow4Bets { get; set; }
    public bool AllowAllInOnly { get; set; }
    public double Raise3BetMinAllInThresholdPercent { get; set; }
    public HashSet<int>? AllowedP0FacingActions { get; set; }
    public HashSet<double>? AllowedRaise2Sizings { get; set; }
    public HashSet<double>? AllowedRaise3Sizings { get; set; }
    public HashSet<double>? AllowedRaise4Sizings { get; set; }

    // Hand filtering options
    public bool? IncludePremiumPairs { get; set; }
    public bool? IncludeSmallPairs { get; set; }
    public bool? IncludeSuitedAces { get; set; }
    public bool? IncludeSuitedConnectors { get; set; }
    public bool? IncludeSuitedOneGappers { get; set; }
    public bool? IncludeOtherSuited { get; set; }
    public bool? IncludeBroadway { get; set; }
    public bool? IncludeOffsuitAces { get; set; }
    public bool? IncludeSuitedKings { get; set; }
    public bool? IncludeOffsuitKings { get; set; }
    public bool? IncludeOtherOffsuit { get; set; }

    // Source tracking
    public System.Guid? BaseSimId { get; set; }

    // Editing info
    public bool? IsUserEdited { get; set; }

    // RFI settings
    public bool? IsRFIDrill { get; set; }

    // Winrate threshold for A/B testing
    public float? MinSakLearningStarWinrateThreshold { get; set; }

    // Leaderboard-specific fields
    public bool CanPlayLeaderboard1 { get; set; }
    /// <summary>
    /// Both leaderboard flags read as false when omitted, not true as on create.
    /// </summary>
    public bool CanPlayLeaderboard2 { get; set; }
}

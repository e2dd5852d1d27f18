/*
 * Holds the settings for a betting recalculation as a record whose values are set only through
 * object initializers. It covers an SPR range, all-in thresholds, per-street all-in flags for each
 * position, bet, raise and donk sizes kept as strings, and per-street betting caps.
 * DataAnnotations validation checks the caps against their range.
 */
using System.ComponentModel.DataAnnotations;

namespace Belrirel.Api.Contracts.Sims;

public record RecalcBettingConfigurationDto
{
    // Configuration
    public float SprRangeStart { get; init; } = 2f;
    public float SprRangeEnd { get; init; } = 5f;
    public float AllinThresholdStartingStack { get; init; } = 0.10f;
    public float AllinThresholdCurrentStack { get; init; } = 0.10f;
    public float AddAllinIfLessThanPercentOfPot { get; init; }
    public bool IpAddAllinFlop { get; init; } = true;
    public bool IpAddAllinTurn { get; init; } = true;
    public bool IpAddAllinRiver { get; init; } = true;
    public bool OopAddAllinFlop { get; init; } = true;
    public bool OopAddAllinTurn { get; init; } = true;
    public bool OopAddAllinRiver { get; init; } = true;

    /// <summary>
    /// Each size list starts empty, so it is only null if a caller assigns null.
    /// </summary>
    public List<string> IpFlopBetSizes { get; init; } = [];
    public List<string> IpFlopRaiseSizes { get; init; } = [];
    public List<string> IpTurnBetSizes { get; init; } = [];
    public List<string> IpTurnRaiseSizes { get; init; } = [];
    public List<string> IpRiverBetSizes { get; init; } = [];
    public List<string> IpRiverRaiseSizes { get; init; } = [];

    public List<string> OopFlopBetSizes { get; init; } = [];
    public List<string> OopFlopRaiseSizes { get; init; } = [];
    /// <summary>
    /// Only the out-of-position lists include donk sizes.
    /// </summary>
    public List<string> OopFlopDonkSizes { get; init; } = [];
    public List<string> OopTurnBetSizes { get; init; } = [];
    public List<string> OopTurnRaiseSizes { get; init; } = [];
    public List<string> OopTurnDonkSizes { get; init; } = [];
    public List<string> OopRiverBetSizes { get; init; } = [];
    public List<string> OopRiverRaiseSizes { get; init; } = [];
    public List<string> OopRiverDonkSizes { get; init; } = [];

    /// <summary>
    /// An unset cap stays 0 and fails this 1 to 10 check, so validated requests must set all three
    /// caps.
    /// </summary>
    [Range(1, 10)]
    public int BettingCapFlop { get; init; }
    [Range(1, 10)]
    public int BettingCapTurn { get; init; }
    [Range(1, 10)]
    public int BettingCapRiver { get; init; }
}

/*
 * Settable data for one SPR band of an on-demand solve: the band's two ends, the all-in
 * thresholds, size lists for each player and street, and a betting cap per street. Nothing here
 * checks the values or relates them to each other.
 */
namespace Belrirel.Core.Solving;

/// <summary>
/// Flop, turn and river bet sizes for one SPR band of an on-demand cloud solve.
/// </summary>
public class OnDemandBettingConfiguration
{
    public float SprRangeStart { get; set; }
    public float SprRangeEnd { get; set; }
    public float AllinThresholdStartingStack { get; set; }
    public float AllinThresholdCurrentStack { get; set; }
    public float AddAllinIfLessThanPercentOfPot { get; set; }
    public bool IpAddAllinFlop { get; set; }
    public bool IpAddAllinTurn { get; set; }
    public bool IpAddAllinRiver { get; set; }
    public bool OopAddAllinFlop { get; set; }
    public bool OopAddAllinTurn { get; set; }
    public bool OopAddAllinRiver { get; set; }
    /// <summary>
    /// Every size list starts as an empty list, never null, so callers can add to it or loop over
    /// it without a null check.
    /// </summary>
    public List<string> IpFlopBetSizes { get; set; } = [];
    public List<string> IpFlopRaiseSizes { get; set; } = [];
    public List<string> IpTurnBetSizes { get; set; } = [];
    public List<string> IpTurnRaiseSizes { get; set; } = [];
    public List<string> IpRiverBetSizes { get; set; } = [];
    public List<string> IpRiverRaiseSizes { get; set; } = [];
    public List<string> OopFlopBetSizes { get; set; } = [];
    public List<string> OopFlopRaiseSizes { get; set; } = [];
    /// <summary>
    /// Donk sizes exist only for the out-of-position player, on all three streets.
    /// </summary>
    public List<string> OopFlopDonkSizes { get; set; } = [];
    public List<string> OopTurnBetSizes { get; set; } = [];
    public List<string> OopTurnRaiseSizes { get; set; } = [];
    public List<string> OopTurnDonkSizes { get; set; } = [];
    public List<string> OopRiverBetSizes { get; set; } = [];
    public List<string> OopRiverRaiseSizes { get; set; } = [];
    public List<string> OopRiverDonkSizes { get; set; } = [];
    public int BettingCapFlop { get; set; }
    public int BettingCapTurn { get; set; }
    public int BettingCapRiver { get; set; }
}

/*
 * Holds per-street bet, raise and donk sizes for the in-position and out-of-position player, along
 * with betting caps, SPR bounds and all-in thresholds, and turns them into the universal solver's
 * BettingConfiguration. Only the solving parameters cross over: the identity, timestamp, name and
 * template fields stay with this object. The size strings are passed on as they are, without
 * parsing or validation here.
 */
using Poker.Solvers.UniversalSolver.Scripting;

namespace Belrirel.Core.Solving;

/// <summary>
/// Can be used to customize advanced per-street solver parameters ahead of deploying sims. Used in simulations.
/// </summary>
public class UpiBettingConfiguration
{
    /// <summary>
    /// Id, CreatedOn, UpdatedOn, Name and IsTemplate are bookkeeping for this object only;
    /// MapToUniversalSolverBettingConfiguration does not copy any of them.
    /// </summary>
    public Guid Id { get; set; }

    public DateTime CreatedOn { get; set; }

    public DateTime UpdatedOn { get; set; }

    /// <summary>
    /// Starts as null despite the non-nullable type, so it stays null until a caller assigns it.
    /// </summary>
    public string Name { get; set; } = null!;

    public bool IsTemplate { get; set; }

    /// <summary>
    /// Copied as they are into the solver configuration; nothing here checks that MinSpr is at most
    /// MaxSpr.
    /// </summary>
    public int MinSpr { get; set; }
    public int MaxSpr { get; set; }

    public float AllinThresholdStartingStack { get; set; }
    public float AllinThresholdCurrentStack { get; set; }

    // Bet count limits
    public int BettingCapFlop { get; set; }
    public int BettingCapTurn { get; set; }
    public int BettingCapRiver { get; set; }

    // Add all-in for geometric bet if it is smaller than 1-(1/x) of the pot.
    public float AddAllinIfLessThanPercentOfPot { get; set; }

    // Flop betting sizes
    public List<string> IpFlopBetSizes { get; set; } = [];
    public List<string> IpFlopRaiseSizes { get; set; } = [];
    /// <summary>
    /// Every AddAllin flag defaults to true, so a freshly built configuration passes true to the
    /// solver on each street for both players unless a caller clears it.
    /// </summary>
    public bool IpAddAllinFlop { get; set; } = true;

    // Turn betting sizes
    public List<string> IpTurnBetSizes { get; set; } = [];
    public List<string> IpTurnRaiseSizes { get; set; } = [];
    public bool IpAddAllinTurn { get; set; } = true;

    // River betting sizes
    public List<string> IpRiverBetSizes { get; set; } = [];
    public List<string> IpRiverRaiseSizes { get; set; } = [];
    public bool IpAddAllinRiver { get; set; } = true;

    // Flop out-of-position sizes
    public List<string> OopFlopBetSizes { get; set; } = [];
    public List<string> OopFlopRaiseSizes { get; set; } = [];
    public bool OopAddAllinFlop { get; set; } = true;

    // Turn out-of-position sizes
    public List<string> OopTurnBetSizes { get; set; } = [];
    /// <summary>
    /// Donk-size lists exist only for the out-of-position player and only on the turn and river;
    /// the flop has none.
    /// </summary>
    public List<string> OopTurnDonkSizes { get; set; } = [];
    public List<string> OopTurnRaiseSizes { get; set; } = [];
    public bool OopAddAllinTurn { get; set; } = true;

    // River out-of-position sizes
    public List<string> OopRiverBetSizes { get; set; } = [];
    public List<string> OopRiverDonkSizes { get; set; } = [];
    public List<string> OopRiverRaiseSizes { get; set; } = [];
    public bool OopAddAllinRiver { get; set; } = true;

    /// <summary>
    /// Reads every field of the given instance, so a null argument, or a null size list, throws
    /// during the initializer. Each size list is spread into a new collection, so later edits to
    /// this object's lists do not reach the returned configuration.
    /// </summary>
    public static BettingConfiguration MapToUniversalSolverBettingConfiguration(UpiBettingConfiguration upiBettingConfiguration)
    {
        // Map to BettingConfiguration constructor
        var bettingConfiguration = new BettingConfiguration
        {
            MinSpr = upiBettingConfiguration.MinSpr,
            MaxSpr = upiBettingConfiguration.MaxSpr,
            AllinThresholdStartingStack = upiBettingConfiguration.AllinThresholdStartingStack,
            AllinThresholdCurrentStack = upiBettingConfiguration.AllinThresholdCurrentStack,
            BettingCapFlop = upiBettingConfiguration.BettingCapFlop,
            BettingCapTurn = upiBettingConfiguration.BettingCapTurn,
            BettingCapRiver = upiBettingConfiguration.BettingCapRiver,
            AddAllinIfLessThanPercentOfPot = upiBettingConfiguration.AddAllinIfLessThanPercentOfPot,

            IpFlopBetSizes = [.. upiBettingConfiguration.IpFlopBetSizes],
            IpFlopRaiseSizes = [.. upiBettingConfiguration.IpFlopRaiseSizes],
            IpAddAllinFlop = upiBettingConfiguration.IpAddAllinFlop,

            IpTurnBetSizes = [.. upiBettingConfiguration.IpTurnBetSizes],
            IpTurnRaiseSizes = [.. upiBettingConfiguration.IpTurnRaiseSizes],
            IpAddAllinTurn = upiBettingConfiguration.IpAddAllinTurn,

            IpRiverBetSizes = [.. upiBettingConfiguration.IpRiverBetSizes],
            IpRiverRaiseSizes = [.. upiBettingConfiguration.IpRiverRaiseSizes],
            IpAddAllinRiver = upiBettingConfiguration.IpAddAllinRiver,


            OopFlopBetSizes = [.. upiBettingConfiguration.OopFlopBetSizes],
            OopFlopRaiseSizes = [.. upiBettingConfiguration.OopFlopRaiseSizes],
            OopAddAllinFlop = upiBettingConfiguration.OopAddAllinFlop,

            OopTurnBetSizes = [.. upiBettingConfiguration.OopTurnBetSizes],
            OopTurnDonkSizes = [.. upiBettingConfiguration.OopTurnDonkSizes],
            OopTurnRaiseSizes = [.. upiBettingConfiguration.OopTurnRaiseSizes],
            OopAddAllinTurn = upiBettingConfiguration.OopAddAllinTurn,

            OopRiverBetSizes = [.. upiBettingConfiguration.OopRiverBetSizes],
            OopRiverDonkSizes = [.. upiBettingConfiguration.OopRiverDonkSizes],
            OopRiverRaiseSizes = [.. upiBettingConfiguration.OopRiverRaiseSizes],
            OopAddAllinRiver = upiBettingConfiguration.OopAddAllinRiver
        };
        return bettingConfiguration;
    }
}

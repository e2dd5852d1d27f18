using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Belrirel.Api.Contracts.Common;

namespace Belrirel.Api.Contracts.Sims;

/// <summary>
/// Request for recalculation of a poker simulation with updated ranges or parameters.
/// </summary>
public sealed class RecalcRequest : RequestBase
{
    /// <summary>The unique identifier of the simulation to recalculate.</summary>
    public Guid SimId { get; init; }

    /// <summary>The string representation of the cards on board.</summary>
    public string Board { get; init; } = null!;

    /// <summary>The (<see cref="Street.River" />) range represented by precise floating point values for the player associated with in-position players.</summary>
    public float[] IpRange { get; init; } = null!;

    /// <summary>The (<see cref="Street.River" />) range represented by precise floating point values for the player associated with out-of-position players.</summary>
    public float[] OopRange { get; init; } = null!;

    /// <summary>The effective stack size in BB.</summary>
    public float EffectiveStack { get; init; }

    /// <summary>The starting pot size in BB.</summary>
    public float StartingPot { get; init; }

    /// <summary>If true, the first player to bet is making a donk bet.</summary>
    public bool IsFirstBetADonk { get; init; }

    /// <summary>The configurations for positions and sizings.</summary>
    public List<RecalcBettingConfigurationDto> BettingConfigurations { get; init; } = null!;

    /// <summary>
    /// Minimum percent difference (fraction) for a bet/raise to be considered a new actual size.
    /// e.g. 0.05f = 5%. Used to collapse tiny differences into disrupt nodes.
    ///
    /// Higher value (e.g. 0.02f, 0.03f, etc) makes tree smaller, less disrupt nodes.
    /// Lower value (e.g. 0.0, 0.01f, etc) makes tree bigger, more disrupt nodes.
    /// </summary>
    public float MinPercentBetSizeDiff { get; init; }
}

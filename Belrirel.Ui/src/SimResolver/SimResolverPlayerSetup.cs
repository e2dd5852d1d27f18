using System.Collections.Generic;
using Poker.Enums;

namespace Belrirel.Ui.Features.SimResolver;

/// <summary>
/// One player's pre-solve inputs: position, whether the player is out of
/// position, range, hands, and bet sizes per street.
/// <see cref="RangePercent"/> is null when no range percentage is set.
/// </summary>
public sealed record SimResolverPlayerSetup(
    string Position,
    bool IsOutOfPosition,
    double? RangePercent,
    IReadOnlyList<string> Hands,
    IReadOnlyList<SimResolverStreetSizes> Streets,
    IReadOnlyList<double>? RangeWeights = null,
    SolverIncentives? Incentives = null);

/// <summary>
/// One player's bet sizes on one street.
/// <see cref="Donk"/> is meaningful only when the player is out of position and
/// on the flop, turn, or river.
/// </summary>
public sealed record SimResolverStreetSizes(string Bet, string Raise, string Donk, bool AllIn)
{
    /// <summary>
    /// Whether a donk bet size applies for a player in that position, street:
    /// out of position, and on the flop, turn, or river (the preflop has no
    /// donk concept).
    /// </summary>
    public static bool CanDonk(bool isOutOfPosition, Street street) =>
        isOutOfPosition && street > Street.Preflop;
}

/// <summary>
/// The whole sizing grid: the starting street plus the out-of-position and
/// in-position players' sizes for each street, and the advanced settings.
/// </summary>
public sealed record SimResolverSizing(
    Street StartStreet,
    IReadOnlyList<SimResolverStreetSizes> OutOfPosition,
    IReadOnlyList<SimResolverStreetSizes> InPosition,
    SimResolverAdvancedSettings Advanced,
    bool IsRakeFromSim = false);

/// <summary>
/// A named, persistable snapshot of one complete per-street sizing
/// configuration: the starting street, both players' per-street sizes,
/// and the tree settings.
/// </summary>
public sealed record SimResolverSavedSizing(
    string Name,
    Street StartStreet,
    IReadOnlyList<SimResolverStreetSizes> OutOfPosition,
    IReadOnlyList<SimResolverStreetSizes> InPosition,
    SimResolverTreeSettings Tree);

/*
 * Immutable records that nest into a two-player configuration: each player has a position, a list
 * of doubles, text sizes for three streets, a flag and incentives, alongside optional tree
 * settings, per-street caps and a percentage with an optional cap.
 */
using System.Collections.Generic;

namespace Belrirel.Ui.Features.SimResolver.Services;

public sealed record FlopSolvePlayers(FlopSolvePlayerConfig Oop, FlopSolvePlayerConfig Ip);
public sealed record FlopSolvePlayerConfig(string Position, IReadOnlyList<double> Range, FlopSolveStreets Sizing, SolverIncentives Incentives);
public sealed record FlopSolveStreets(FlopSolveStreetSizing Flop, FlopSolveStreetSizing Turn, FlopSolveStreetSizing River);
public sealed record FlopSolveStreetSizing(IReadOnlyList<string> BetSizes, IReadOnlyList<string> RaiseSizes, IReadOnlyList<string> DonkSizes, bool AddAllIn);
/// <summary>
/// Every setting is nullable and init-only, so an unset value stays null rather than defaulting to
/// zero.
/// </summary>
public sealed record FlopSolveTreeOptions { public double? AllInThresholdPct { get; init; } public double? AddAllInMaxPotRatio { get; init; } public double? MinBetBb { get; init; } public double? MergingThresholdPct { get; init; } public FlopSolveBetCaps? BetCaps { get; init; } }
public sealed record FlopSolveBetCaps(double Flop, double Turn, double River);
public sealed record FlopSolveRake(double Pct, double? CapBb);

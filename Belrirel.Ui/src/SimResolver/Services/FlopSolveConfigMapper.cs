/*
 * Converts between the editable Sim Resolver setup and the typed solve configurations sent to the
 * solver, in both directions. TryCreate and TryCreateTurnRiver first choose a problem message
 * through an ordered switch, and only when none applies do they build a configuration. The
 * out-of-position player goes first, and tree and rake options pass through shared private
 * helpers. TryCreateSetup goes the other way: one pattern checks a saved FlopSolveConfig, and only
 * then are players, street sizes and advanced settings rebuilt. Pot, stack and rake cap are
 * rounded to two decimals when a configuration is built.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Belrirel.AvaloniaControls;
using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.Ui.Features.SimResolver.Services;

/// <summary>
/// Builds the typed flop-solve configuration from the Sim Resolver setup and turns a persisted
/// configuration back into a setup for another edit.
/// </summary>
public static class FlopSolveConfigMapper
{
    /// <summary>Maximum allowed number of bets in a flop or turn betting round.</summary>
    public const int MaxBetCap = 5;

    /// <summary>Smallest pot or stack, in big blinds, the solver accepts.</summary>
    public const double MinBb = 0.01;

    /// <summary>Largest pot or stack, in big blinds, the solver accepts.</summary>
    public const double MaxBb = 10_000;

    /// <summary>True when this spot can start a flop solve.</summary>
    public static bool CanSolveFrom(string? dealNodeId)
        => NodeId.GetStreet(dealNodeId) == Street.Preflop;

    /// <summary>Validates a flop-solve setup and converts it to the typed configuration.</summary>
    public static FlopSolveConfig? TryCreate(SimResolverSetup? setup, out string? problem)
    {
        // Arms are tested top to bottom and the first match wins, so a null setup never reaches
        // the arms that dereference setup!. For example, a flop spot with an incomplete board and
        // missing ranges reports "Pick the flop.".
        problem = setup switch
        {
            null => "Pick a spot to solve.",
            { StartStreet: not Street.Flop } => "Only a flop can be solved here.",
            { IsBoardComplete: false } => "Pick the flop.",
            _ when setup!.Players.Any(player => player.RangeWeights == null) => "This spot has no ranges to solve.",
            { Advanced: { IncludeRake: true, RakePercent: null } } => "Set the rake.",
            _ => null,
        };

        // Expects one out-of-position and one in-position player, because First throws when either
        // side has no match. Sim stays null for a new spot and otherwise records the source sim
        // and deal node.
        return problem != null ? null : new FlopSolveConfig
        {
            Board = PokerHelper.GetCardsFromString(setup!.Board).ToList(),
            PotBb = RoundToChips(setup.Pot),
            EffectiveStackBb = RoundToChips(setup.EffectiveStack),
            Players = new FlopSolvePlayers(
                ToPlayer(setup.Players.First(player => player.IsOutOfPosition)),
                ToPlayer(setup.Players.First(player => !player.IsOutOfPosition))),
            Sim = setup.IsNewSpot
                ? null
                : new FlopSolveSimOrigin(setup.SourcePokerSimId, setup.DealNodeId),
            Tree = ToTree(setup.Advanced),
            Rake = ToRake(setup.Advanced),
        };
    }

    /// <summary>
    /// Rebuilds a flop spot from a saved configuration, for another edit. Null when it cannot
    /// be trusted.
    /// </summary>
    public static SimResolverSetup? TryCreateSetup(FlopSolveConfig config, string sourceName, Guid fallbackSimId)
    {
        // Bet caps are stored as doubles but cast to int in ToAdvanced, so only whole numbers
        // pass; a turn cap of 2.5 rejects the whole configuration.
        if (config is not { Version: FlopSolveConfig.CurrentVersion, Board: { Count: 3 },
                            Players: { Oop: { } oop, Ip: { } ip },
                            Tree: { BetCaps: { } caps }}
            || !IsFlopPlayer(oop)
            || !IsFlopPlayer(ip)
            || !new[] { caps.Flop, caps.Turn, caps.River }.All(double.IsInteger))
        {
            // Null tells the caller this configuration cannot be reopened for editing.
            return null;
        }

        // A configuration without Sim falls back to fallbackSimId and node "r:0". The board cards
        // are sorted and then joined into one string.
        return new SimResolverSetup(
            sourceName,
            config.Sim?.PokerSimId ?? fallbackSimId,
            config.Sim?.NodeId ?? "r:0",
            Street.Flop,
            string.Concat(PokerHelper.SortCards(config.Board)),
            config.PotBb,
            config.EffectiveStackBb,
            [ToPlayerSetup(oop, isOutOfPosition: true), ToPlayerSetup(ip, isOutOfPosition: false)],
            ToAdvanced(config.Tree, config.Rake));
    }

    /// <summary>
    /// Validates a turn or river spot and converts it to the typed configuration.
    /// </summary>
    public static TurnRiverSolveConfig? TryCreateTurnRiver(SimResolverSetup? setup, out string? problem)
    {
        // This uses the same ordered checks as TryCreate, except the range check. The
        // incomplete-board message follows StartStreet.
        problem = setup switch
        {
            null => "Pick a spot to solve.",
            { StartStreet: not (Street.Turn or Street.River) } => "Only a turn or river can be solved here.",
            { IsBoardComplete: false } => setup.StartStreet == Street.Turn ? "Pick the turn." : "Pick the river.",
            { Advanced: { IncludeRake: true, RakePercent: null } } => "Set the rake.",
            _ => null,
        };
        // Unlike the flop path, no board, pot, stack or sim origin is built; only players, tree
        // and rake.
        return problem != null ? null : new TurnRiverSolveConfig
        {
            Players = new TurnRiverSolvePlayers(
                ToTurnRiverPlayer(setup!.Players.First(player => player.IsOutOfPosition), setup.StartStreet),
                ToTurnRiverPlayer(setup.Players.First(player => !player.IsOutOfPosition), setup.StartStreet)),
            Tree = ToTree(setup.Advanced),
            Rake = ToRake(setup.Advanced),
        };
    }

    /// <summary>
    /// RangeWeights is non-null here because TryCreate rejects setups with a null range. Each
    /// weight is clamped into 0..1, so 1.3 becomes 1 and -0.2 becomes 0. Missing incentives become
    /// SolverIncentives.None.
    /// </summary>
    private static FlopSolvePlayerConfig ToPlayer(SimResolverPlayerSetup player)
        => new(
            player.Position,
            player.RangeWeights!.Select(weight => Math.Clamp(weight, 0, 1)).ToList(),
            ToStreets(player, Street.Flop),
            player.Incentives ?? SolverIncentives.None);

    /// <summary>
    /// Turn and river players carry only street sizing and incentives, with no position or range.
    /// </summary>
    private static TurnRiverSolvePlayerConfig ToTurnRiverPlayer(SimResolverPlayerSetup player,
        Street startStreet)
        => new(ToStreets(player, startStreet), player.Incentives ?? SolverIncentives.None);

    /// <summary>
    /// Streets before startStreet become null, and player.Streets is indexed from the start street.
    /// For a turn start, Turn reads index 0, River reads index 1 and Flop is null. This relies on
    /// Street ordering flop, turn, river.
    /// </summary>
    private static FlopSolveStreets ToStreets(SimResolverPlayerSetup player, Street startStreet)
        => new(
            Solved(Street.Flop, startStreet, player), Solved(Street.Turn, startStreet, player),
            Solved(Street.River, startStreet, player));

    /// <summary>A street's sizing when this player acts on it, else null.</summary>
    private static FlopSolveStreetSizing? Solved(Street street, Street startStreet, SimResolverPlayerSetup player)
        => street >= startStreet
            ? ToStreet(player.Streets[(int)street - (int)startStreet],
                SimResolverStreetSizes.CanDonk(player.IsOutOfPosition, street))
            : null;

    /// <summary>
    /// MinimumBetSize is free text parsed by SolverInputParser.ParseNumber; caps are copied per
    /// street.
    /// </summary>
    private static FlopSolveTreeOptions ToTree(SimResolverAdvancedSettings advanced)
        => new()
        {
            AllInThresholdPct = advanced.AllInThresholdPercent,
            AddAllInMaxPotRatio = advanced.AllInBelowPotMultiple,
            MinBetBb = SolverInputParser.ParseNumber(advanced.MinimumBetSize),
            MergingThresholdPct = advanced.MergeSizesPercent,
            BetCaps = new FlopSolveBetCaps(advanced.FlopBetCap, advanced.TurnBetCap, advanced.RiverBetCap),
        };

    /// <summary>
    /// A rake exists only when IncludeRake is set and a percent is given; the cap is optional.
    /// </summary>
    private static FlopSolveRake? ToRake(SimResolverAdvancedSettings advanced)
        => advanced is { IncludeRake: true, RakePercent: { } percent }
            ? new FlopSolveRake(percent, advanced.RakeCapBb is { } cap ? RoundToChips(cap) : null)
            : null;

    /// <summary>
    /// Donk sizes survive only when this player may donk on this street and donk text exists;
    /// otherwise they are null.
    /// </summary>
    private static FlopSolveStreetSizing ToStreet(SimResolverStreetSizes sizes, bool canDonk)
        => new(
            Sizes(sizes.Bet),
            Sizes(sizes.Raise),
            canDonk && sizes.Donk is { } donk ? Sizes(donk) : null,
            sizes.AllIn);

    /// <summary>
    /// The parsed sizes are materialised into a new list.
    /// </summary>
    private static List<string> Sizes(string text) => [.. SizeListText.Parse(text)];

    /// <summary>
    /// Rounds to two decimals, so 6.456 becomes 6.46.
    /// </summary>
    private static double RoundToChips(double bb) => Math.Round(bb, 2);

    /// <summary>True when a player carries everything a rebuilt flop spot reads.</summary>
    private static bool IsFlopPlayer(FlopSolvePlayerConfig? player)
        => player is { Position: not null, Range: { Count: 169 },
                       Sizing: { Flop: not null, Turn: not null, River: not null } };

    /// <summary>
    /// Reverses ToPlayer for a player already accepted by IsFlopPlayer.
    /// </summary>
    private static SimResolverPlayerSetup ToPlayerSetup(FlopSolvePlayerConfig player, bool isOutOfPosition)
    {
        List<string> hands = SolverRange.Hands(player.Range);
        // When SolverRange.Hands yields no hands, weights and the percent stay null, so the
        // rebuilt player carries no range.
        IReadOnlyList<double>? weights = hands.Count > 0 ? player.Range : null;
        // The ! operators hold because IsFlopPlayer required all three street sizings. Donk text
        // is kept or dropped per street through CanDonk.
        IReadOnlyList<SimResolverStreetSizes> streets =
        [
            ToStreetSizes(player.Sizing.Flop!, SimResolverStreetSizes.CanDonk(isOutOfPosition, Street.Flop)),
            ToStreetSizes(player.Sizing.Turn!, SimResolverStreetSizes.CanDonk(isOutOfPosition, Street.Turn)),
            ToStreetSizes(player.Sizing.River!, SimResolverStreetSizes.CanDonk(isOutOfPosition, Street.River)),
        ];
        // Position! is non-null here for the same reason.
        return new SimResolverPlayerSetup(
            player.Position!, isOutOfPosition, weights == null ? null : SolverRange.Percent(weights),
            hands, streets, weights, player.Incentives);
    }

    /// <summary>
    /// Donk sizes are dropped when this player cannot donk on this street, mirroring ToStreet.
    /// </summary>
    private static SimResolverStreetSizes ToStreetSizes(FlopSolveStreetSizing sizing, bool canDonk)
        => new(
            SizeText(sizing.BetSizes),
            SizeText(sizing.RaiseSizes),
            canDonk ? SizeText(sizing.DonkSizes) : null,
            sizing.AddAllIn);

    /// <summary>Comma-separated, which both a list and a percent string accept.</summary>
    private static string SizeText(IReadOnlyList<string>? sizes) => string.Join(", ", sizes ?? []);

    /// <summary>
    /// The int casts are exact because TryCreateSetup only accepts whole-number caps. A null
    /// minimum bet becomes an empty string, and invariant culture keeps the decimal point
    /// independent of the user's locale. A missing merge threshold becomes 0, and rake is switched
    /// on exactly when a rake object was saved.
    /// </summary>
    private static SimResolverAdvancedSettings ToAdvanced(FlopSolveTreeOptions tree, FlopSolveRake? rake)
        => new(
            tree.AllInThresholdPct,
            tree.AddAllInMaxPotRatio,
            tree.MinBetBb is { } min ? min.ToString(CultureInfo.InvariantCulture) : "",
            tree.MergingThresholdPct ?? 0,
            (int)tree.BetCaps.Flop,
            (int)tree.BetCaps.Turn,
            (int)tree.BetCaps.River,
            rake != null,
            MaxBetCap,
            rake?.Pct,
            rake?.CapBb);
}

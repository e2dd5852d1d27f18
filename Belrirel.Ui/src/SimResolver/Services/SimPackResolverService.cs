/*
 * Builds re-solve setups, either from a node of an existing solve or as a blank flop spot, and
 * keeps bet sizings in the injected CustomSolveSizingStore between uses. GetDefaultSetupAsync
 * decides per-player street sizes, incentives and advanced settings, preferring a continued setup
 * over the store. It then passes them as lookups to BuildSetupAsync, which reads ranges, pot and
 * stacks from the solver. The other setup methods take sizings only from the store that
 * RememberSizing updates.
 */
using Belrirel.Core.Solving.Interfaces;
using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.Ui.Features.SimResolver.Services;

public sealed class SimPackResolverService : ISimResolverService
{
    /// <summary>
    /// GetNewSpotSetup pairs this id with an empty board and a flop start.
    /// </summary>
    public const string NewSpotDealNodeId = "r:0";
    private CustomSolveSizingStore remembered;

    public SimPackResolverService(CustomSolveSizingStore remembered)
    {
        this.remembered = remembered;
    }

    public async Task<SimResolverSetup> GetDefaultSetupAsync(
        IBelrirelSolver solver,
        Guid simId,
        string dealNodeId,
        string sourceName,
        AbsolutePosition oop,
        AbsolutePosition ip,
        SimResolverSetup? continuing = null,
        CancellationToken ct = default
    )
    {
        // Resolving starts on the street after the deal node's street, and BuildSetupAsync derives
        // StartStreet the same way, so the sizes chosen here line up with it.
        var startStreet =
            NodeId.GetStreet(dealNodeId.AsSpan()) + 1;

        // Continued players are matched by their out-of-position flag, and First throws if the
        // continued setup has no player on that side.
        SimResolverPlayerSetup? PlayerSetup(AbsolutePosition position) =>
            continuing?
                .Players
                .First(player => player.IsOutOfPosition == (position == oop));

        IReadOnlyList<SimResolverStreetSizes> StreetSizes(AbsolutePosition position)
        {
            var setup = PlayerSetup(position);
            if (setup is null)
            {
                return remembered.Streets(
                    position == oop,
                    startStreet
                );
            }

            var streets = setup.Streets.ToList();

            // Continued sizes begin at the old StartStreet, so streets already dealt are dropped:
            // a setup that started on the flop and is resumed with a turn start skips one entry.
            IReadOnlyList<SimResolverStreetSizes> remainingStreets = streets
                .Skip(startStreet - continuing!.StartStreet)
                .ToList();
            return remainingStreets;
        }

        // Only a continued setup supplies incentives; otherwise there are none.
        SolverIncentives? Incentives(AbsolutePosition position)
        { 
            var player = PlayerSetup(position);
            return player?.Incentives;
        }

        var setup = await BuildSetupAsync(
            solver,
            simId,
            dealNodeId,
            sourceName,
            oop,
            ip,
            StreetSizes,
            Incentives,
            continuing?.Advanced ?? remembered.Advanced,
            ct
        );

        return setup;
    }

    public SimResolverSetup GetNewSpotSetup(
        Guid simId,
        string sourceName,
        string oop,
        string ip,
        double pot,
        double effectiveStack
    )
    {
        // The out-of-position player comes first, and because no solve node backs this spot, hands
        // and range stay empty.
        var players = new[] { (name: oop, isOop: true), (name: ip, isOop: false) }
            .Select(player => new SimResolverPlayerSetup(
                Position: player.name,
                IsOutOfPosition: player.isOop,
                RangePercent: null,
                Hands: [],
                Streets: remembered.Streets(player.isOop, Street.Flop),
                RangeWeights: null,
                Incentives: null
            ))
            .ToList();

        return new SimResolverSetup(
            SourceName: sourceName,
            SourcePokerSimId: simId,
            DealNodeId: NewSpotDealNodeId,
            StartStreet: Street.Flop,
            Board: "",
            Pot: pot,
            EffectiveStack: effectiveStack,
            Players: players,
            Advanced: remembered.Advanced
        );
    }

    /// <summary>
    /// Reloads every player's streets from the store for the setup's own StartStreet and clears
    /// incentives, while ranges and board stay as they were.
    /// </summary>
    public SimResolverSetup WithRememberedSizing(SimResolverSetup setup) =>
        setup with
        {
            Players = [
                ..setup.Players.Select(player => player with
                {
                    Streets = remembered.Streets(player.IsOutOfPosition, setup.StartStreet),
                    Incentives = null
                })
            ],
            Advanced = remembered.Advanced
        };

    public void RememberSizing(SimResolverSizing sizing) => remembered.Remember(sizing);

    static async Task<SimResolverSetup> BuildSetupAsync(
        IBelrirelSolver solver,
        Guid simId,
        string dealNodeId,
        string sourceName,
        AbsolutePosition oop,
        AbsolutePosition ip,
        Func<AbsolutePosition, IReadOnlyList<SimResolverStreetSizes>> streetSizes,
        Func<AbsolutePosition, SolverIncentives?> incentives,
        SimResolverAdvancedSettings advanced,
        CancellationToken ct
    )
    {
        var spotNode = await solver.GetNode(dealNodeId, ct);
        // Pot and stacks are divided by this to give big blinds: a 600-chip pot with a 100-chip
        // blind becomes 6.
        var bbInChips = solver.GetBbInChips()
            ?? throw new InvalidOperationException("Sim has no big blind.");

        var players = new List<SimResolverPlayerSetup>();
        foreach (var position in new[] { oop, ip })
        {
            var range = await solver.GetPlayerComboGroupRangeAtNode(position, dealNodeId, ct);
            // Weights follow PokerHelper.ComboGroupOrder, with 0 for any group absent from the
            // node's range, so both players' lists share length and order.
            var weights = PokerHelper.ComboGroupOrder.Select(group => (double)range.GetValueOrDefault(group)).ToList();
            players.Add(new(
                Position: position.ToString(),
                IsOutOfPosition: position == oop,
                RangePercent: SolverRange.Percent(weights),
                Hands: SolverRange.Hands(weights),
                Streets: streetSizes(position),
                RangeWeights: weights,
                Incentives: incentives(position)
            ));
        }

        return new(
            SourceName: sourceName,
            SourcePokerSimId: simId,
            DealNodeId: dealNodeId,
            StartStreet: NodeId.GetStreet(dealNodeId.AsSpan()) + 1,
            Board: string.Join("", NodeId.GetBoardCards(dealNodeId)),
            Pot: spotNode.TotalPot / bbInChips,
            EffectiveStack: Math.Min(spotNode.PlayerStacks[oop], spotNode.PlayerStacks[ip]) / bbInChips,
            Players: players,
            Advanced: advanced
        );
    }

    public static bool IsNewSpotLine(string nodeId)
    {
        // True when the third colon-separated segment matches PokerHelper.CARD_REGEX.
        var cards = nodeId.Split(':');
        return cards is { Length: >= 3 } && PokerHelper.CARD_REGEX.IsMatch(cards[2]);
    }

    public static string StreetRootNodeId(string nodeId)
    {
        var cards = nodeId.Split(':');
        // Keeps the segments up to the last card; with no card segment FindLastIndex gives -1 and
        // the result is an empty string.
        var lastCard = Array.FindLastIndex(cards, PokerHelper.CARD_REGEX.IsMatch);
        return string.Join(':', cards[..(lastCard + 1)]);
    }
}

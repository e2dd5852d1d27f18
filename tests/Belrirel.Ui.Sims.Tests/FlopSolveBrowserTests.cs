/*
 * Tests FlopSolveSimBrowserSolver against Nodes, which serves prebuilt responses by API node id
 * from a dictionary and throws for every other call. Node builds a decision node with two 90 bb
 * seats, a 20 bb pot and optional acting data. The test sets up a flop solve whose API root id is
 * api while the browser's own root is Root. It then checks that the root's actions come back typed
 * with their combo frequencies, and that following the bet reaches the child under the browser's
 * id.
 */
using Belrirel.Results;
using Belrirel.Ui.Features.SimBrowser.Solving;
using Belrirel.Ui.Features.SimResolver;
using Belrirel.Ui.Features.SimResolver.Services;
using Poker;
using Poker.Enums;

namespace Belrirel.Ui.Sims.Tests;

public class FlopSolveBrowserTests
{
    private const string Root = "r:0:c:AsKdQh";

    private sealed class Nodes(Dictionary<string, SolverNodeResponse> nodes) : ISolveNodeService
    {
        public Task<Result<SolverNodeResponse, ApiError>> GetNodeAsync(Guid solveId, string nodeId, CancellationToken ct = default) =>
            Task.FromResult<Result<SolverNodeResponse, ApiError>>(nodes[nodeId]);
        public Task<Result<SolverNodeData, ApiError>> GetNodeDataAsync(Guid solveId, string nodeId, string position, string include, CancellationToken ct = default) => throw new NotSupportedException();
        public Task<Result<FlopSolveRecalcSubmission, ApiError>> SubmitRecalcAsync(Guid solveId, string nodeId, CancellationToken ct = default) => throw new NotSupportedException();
        public Task<Result<FlopSolveRecalcJob, ApiError>> GetRecalcAsync(Guid solveId, string jobId, CancellationToken ct = default) => throw new NotSupportedException();
    }

    private static SolverNodeResponse Node(string id, string acting, SolverNodeData? data = null, params ActionOptionView[] actions) => new()
    {
        Node = new SolverNodeView { NodeId = id, Kind = "decision", ActingPosition = acting, BbInChips = 1 },
        DataStatus = "stored",
        Table = new TableStateView { Seats = [new SeatView { Position = "BB", StackBb = 90 }, new SeatView { Position = "BTN", StackBb = 90 }], MainPotBb = 20 },
        Actions = actions,
        ActingData = data,
    };

    [Fact]
    public async Task Root_shows_its_actions_with_frequencies_and_an_action_leads_to_its_child()
    {
        var check = new ActionOptionView { NodeId = "api:x", ActionType = "check", ChildKind = "decision" };
        var bet = new ActionOptionView { NodeId = "api:b10", ActionType = "bet", AmountChips = 10, PercentOfPot = 50, ChildKind = "decision" };
        // One frequency row per action with every combo the same: 0.25 for the check and 0.75 for
        // the bet.
        var rows = new[] { 0.25f, 0.75f }.Select(f => (IReadOnlyList<float>)Enumerable.Repeat(f, PokerHelper.TWO_CARD_HANDS_COUNT).ToList()).ToList();
        // The data lists the actions in the same order as the options, api:x and then api:b10, and
        // gives every combo a weight of 1.
        var data = new SolverNodeData { Actions = [new("api:x"), new("api:b10")], Weights = Enumerable.Repeat(1f, PokerHelper.TWO_CARD_HANDS_COUNT).ToList(), Frequencies = rows };
        var setup = new SimResolverSetup("sim", Guid.NewGuid(), "r:0:c", Street.Flop, "AsKdQh", 20, 90,
            [new("BB", true, null, [], []), new("BTN", false, null, [], [])], null!);
        // ApiRootNodeId api is the service's id for Root. The child assert below shows the browser
        // turning api:b10 into Root plus :b10.
        var solve = new CustomSolve(Guid.NewGuid(), Street.Flop, Root, setup.SourcePokerSimId, "AsKdQh", setup, ApiRootNodeId: "api");
        // Only the root and the bet's child are served, so a request for the check's child would
        // throw.
        var browser = new FlopSolveSimBrowserSolver(null!, solve,
            new Nodes(new() { ["api"] = Node("api", "BB", data, check, bet), ["api:b10"] = Node("api:b10", "BTN") }),
            [AbsolutePosition.BB, AbsolutePosition.BTN]);

        var strategy = await browser.GetPlayerStrategy(Root);

        Assert.Equal([ActionType.Check, ActionType.Bet], strategy.Select(option => option.PlayerAction.Type));
        // Every combo of the bet has 0.75, so exactly one distinct value is left.
        Assert.Equal(0.75f, strategy[1].ComboFrequencies.Values.Distinct().Single());
        // The bet's NodeId is requested, and the node comes back as r:0:c:AsKdQh:b10, not api:b10.
        var child = await browser.GetNode(strategy[1].NodeId);
        Assert.Equal(Root + ":b10", child.Id);
        Assert.Equal(AbsolutePosition.BTN, child.ActingPlayerPosition);
    }
}

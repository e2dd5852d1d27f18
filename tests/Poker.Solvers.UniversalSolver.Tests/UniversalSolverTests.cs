using System.Globalization;
using Poker.Enums;
using Poker.Solvers.LucFiles;
using Poker.Solvers.UniversalSolver.Scripting;
using Poker.Solvers.UniversalSolver.Solvers;

namespace Poker.Solvers.UniversalSolver.Tests;

sealed class MemorySource(byte[] data) : ILucFileSource
{
    public Task<long> GetLengthAsync(CancellationToken token = default) => Task.FromResult((long)data.Length);

    public Task<byte[]> ReadRangeAsync(long start, long endExclusive, CancellationToken token = default) =>
        Task.FromResult(data[(int)start..(int)endExclusive]);
}

public class UniversalSolverTests
{
    static readonly SolverLoadInfo HeadsUp = new(null, SimFileType.LucPre, true, 2, [AbsolutePosition.SB, AbsolutePosition.BB], 10);

    /// <summary>Heads-up, stacks 1000, blinds 5/10: SB folds (40% of every hand) or raises to 30, BB then calls.</summary>
    static byte[] PreflopSim() => HeadsUpPreflopLuc.Build(raiseFrequency: 0.6f, raiseEv: 2, otherEv: 2);

    [Fact]
    public async Task LucPreflopSolverWalksANodeToItsActionsAndStrategy()
    {
        var solver = new LucPreflopSolver();
        Assert.True(await solver.LoadSim(new LucPreflopLoadInput(new MemorySource(PreflopSim()), HeadsUp), default));

        var raise = (await solver.GetNode("r:0:b30", default))!;
        Assert.Equal(NodeType.Decision, raise.Type);
        Assert.Equal(AbsolutePosition.BB, raise.ActingPlayerPosition);
        Assert.Equal(970f, raise.PlayerStacks[AbsolutePosition.SB]);
        Assert.Equal(990f, raise.PlayerStacks[AbsolutePosition.BB]);
        Assert.Equal(40f, raise.TotalPot);
        Assert.Equal(1f, raise.PlayerAction.PercentOfPot);
        Assert.Equal(NodeType.Chance, (await solver.GetNodeChildren("r:0:b30", default)).Single().Type);

        var strategy = await solver.GetPlayerStrategy("r:0", true, default);
        Assert.Equal(["r:0:f", "r:0:b30"], strategy.Select(o => o.NodeId));
        Assert.Equal(ActionType.Raise, strategy[1].PlayerAction.Type);
        Assert.Equal(0.6f, strategy[1].ComboGroupFrequencies["AKs"]);
        Assert.Equal(0.6f, strategy[1].ComboFrequencies["AhKh"]);
        Assert.Equal(0.6f, (await solver.GetPlayerRangeAtNode(AbsolutePosition.SB, "r:0:b30", default))["7c2d"]);
        Assert.Null(await solver.TryGetNode("r:0:b40", default));
    }

    [Fact]
    public async Task PreflopTreeSolverGivesTheEndOfALineNoChildren()
    {
        var solver = new PreflopTreeSolver(["r:0:c:c", "r:0:b30:c"], 2, 5, 10, 0, [1000, 1000]);

        Assert.Empty(await solver.GetNodeChildren("r:0:c:c", default));
        Assert.Empty(await solver.GetNodeChildren("r:0:b30:c", default));
        Assert.Equal(["r:0:b30:c"], (await solver.GetNodeChildren("r:0:b30", default)).Select(n => n.Id));
    }

    [Fact]
    public void NodeIdFindsNextToActAllInsAndNodeTypes()
    {
        Assert.Equal(AbsolutePosition.SB, NodeId.GetActingPlayerPosition("r:0:f", 3, StraddleType.None));
        Assert.Equal(AbsolutePosition.BB, NodeId.GetActingPlayerPosition("r:0:f:c", 3, StraddleType.None));
        Assert.Null(NodeId.GetActingPlayerPosition("r:0:f:f", 3, StraddleType.None));

        var stacks = new Dictionary<AbsolutePosition, float> { [AbsolutePosition.SB] = 100, [AbsolutePosition.BB] = 100 };
        Assert.True(NodeId.GetLastAction("r:0:b100", 2, 5, 10, 0, StraddleType.None, stacks)!.IsAllin);
        Assert.False(NodeId.GetLastAction("r:0:b30", 2, 5, 10, 0, StraddleType.None, stacks)!.IsAllin);
        Assert.True(NodeId.GetLastAction("r:0:b100:c", 2, 5, 10, 0, StraddleType.None, stacks)!.IsAllin);

        Assert.Equal(NodeType.Decision, NodeId.GetNodeType("r:0:c", [100, 100], 10, 0, StraddleType.None));
        Assert.Equal(NodeType.Chance, NodeId.GetNodeType("r:0:c:c", [100, 100], 10, 0, StraddleType.None));
        Assert.Equal(NodeType.Terminal, NodeId.GetNodeType("r:0:b100:c", [100, 100], 10, 0, StraddleType.None));
        Assert.Equal(NodeType.Terminal, NodeId.GetNodeType("r:0:f", [100, 100], 10, 0, StraddleType.None));
    }

    [Fact]
    public void NodeIdKeysPostflopChipsOutByTheWholeNodeId()
    {
        var chipsOut = NodeId.GetPlayersChipsOut("r:0:b30:c:AsKdQh:c:c:2c:b20", 2, 5, 10, 0, StraddleType.None);

        Assert.Equal(20f, chipsOut["R:0:B30:C:ASKDQH:C:C:2C:B20"][AbsolutePosition.BB][1]);
        Assert.Contains("R:0:B30:C:ASKDQH:C", chipsOut.Keys);
    }

    [Fact]
    public void NodeIdKeepsTheSeatsThatReachTheFlopOnASixSeatTable()
    {
        // LJ and HJ fold, CO raises, BTN calls, the blinds fold; CO checks and BTN bets 10.
        var chipsOut = NodeId.GetPlayersChipsOut("r:0:f:f:b25:c:f:f:AsKdQh:c:b10", 6, 5, 10, 0, StraddleType.None);
        var atBet = chipsOut["R:0:F:F:B25:C:F:F:ASKDQH:C:B10"];

        Assert.Equal([AbsolutePosition.CO, AbsolutePosition.BTN], atBet.Keys.Order());
        Assert.Equal(10f, atBet[AbsolutePosition.BTN][1]);
    }

    [Fact]
    public void ScriptGeneratorWritesHeaderJamLinesAndSolveBlock()
    {
        var script = ScriptGenerator.GenerateScript(new ScriptConfiguration
        {
            BettingConfigurations =
            [
                new BettingConfiguration
                {
                    MaxSpr = 100, AllinThresholdStartingStack = 100, AllinThresholdCurrentStack = 100,
                    AddAllinIfLessThanPercentOfPot = 100,
                    OopFlopBetSizes = ["50"], IpFlopBetSizes = ["50"],
                },
            ],
            OopRange = [1, 0.5f], IpRange = [1, 1],
            Boards = [["Ks", "7d", "2c"]],
            StartingPot = 100, StartingEffStack = 100, Threads = 2,
            SaveType = SaveType.Flop, RakePercentOfPot = 5, RakeCapInChips = 3,
        });
        var lines = script.Split('\n');

        Assert.Equal(["set_threads 2", "set_accuracy 0.5", "set_range OOP 1 0.5"], lines[..3]);
        Assert.Equal(15, lines.Count(l => l.StartsWith("add_line ")));
        Assert.Contains("add_line 0 50 100", lines);
        Assert.DoesNotContain("add_line 50 50 50 50 50 50", lines);
        Assert.Equal(
        [
            "skip_if_done Ks7d2c.cfr next", "build_tree", "set_rake 0.05 3", "go", "wait_for_solver",
            "dump_tree \"Ks7d2c.cfr\" no_turns", "LABEL: next",
        ], lines.SkipWhile(l => !l.StartsWith("skip_if_done")).Take(7));
    }

    [Fact]
    public void ScriptGeneratorWritesDecimalPointsUnderACommaCulture()
    {
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        string script;
        try
        {
            script = ScriptGenerator.GenerateScript(new ScriptConfiguration
            {
                BettingConfigurations = [new BettingConfiguration { MaxSpr = 100 }],
                OopRange = [1, 0.5f], IpRange = [0.25f, 1],
                Boards = [["Ks", "7d", "2c"]],
                StartingPot = 100, StartingEffStack = 100, Threads = 2,
                SaveType = SaveType.Flop, RakePercentOfPot = 5, RakeCapInChips = 3,
            });
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
        var lines = script.Split('\n');

        Assert.Equal(["set_threads 2", "set_accuracy 0.5", "set_range OOP 1 0.5", "set_range IP 0.25 1"], lines[..4]);
        Assert.Contains("set_rake 0.05 3", lines);
    }

    [Fact]
    public void ScriptGeneratorSizesATurnMRaiseAsAMultipleOfTheTurnBet()
    {
        var script = ScriptGenerator.GenerateScript(new ScriptConfiguration
        {
            BettingConfigurations =
            [
                new BettingConfiguration
                {
                    MaxSpr = 100, AllinThresholdStartingStack = 100, AllinThresholdCurrentStack = 100,
                    OopFlopBetSizes = ["50"], OopTurnBetSizes = ["50"], IpTurnRaiseSizes = ["3m"], OopTurnRaiseSizes = ["ai"],
                },
            ],
            OopRange = [1], IpRange = [1],
            Boards = [["Ks", "7d", "2c"]],
            StartingPot = 100, StartingEffStack = 1000,
        });

        // Flop 50 called; OOP bets 100 into 200 on the turn, and IP's 3m makes its turn amount
        // 300, a total of 350.
        Assert.Contains("add_line 50 50 150 350 1000", script.Split('\n'));
    }

    [Fact]
    public async Task UpiSolverReadsEvsWithDecimalPointsUnderACommaCulture()
    {
        var folder = Directory.CreateTempSubdirectory();
        var exe = Path.Combine(folder.FullName, "solver");
        File.WriteAllText(exe, """
            #!/bin/sh
            echo "PioSOLVER"
            while read -r line; do
              case "$line" in
                is_ready) echo "is_ready ok!" ;;
                calc_ev*) echo "1.5 -0.25"; echo "END" ;;
              esac
            done
            """);
        File.SetUnixFileMode(exe, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        var solver = new Poker.Solvers.Upi.Solvers.UpiSolver(exe);
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            var evs = await solver.CalcEvAsync(RelativePosition.OOP, "r:0");

            Assert.Equal([1.5f, -0.25f], evs[..2]);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
            solver.Dispose();
            folder.Delete(true);
        }
    }
}

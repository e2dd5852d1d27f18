/*
 * Tests readers for luc solver files and UPI raw solutions. The preflop test writes node records
 * to a memory stream and notes where each record starts. It then wraps the records with an index
 * of ids, offsets and lengths so LucPreflopReader can list nodes, read stacks, children and
 * strategy, and narrow ranges by action frequency. The postflop tests load gzip and zstd segments
 * built with the Payload and Gzip helpers, including one entry read under a suit-swapped key. The
 * last tests cover the node-id label helpers and UpiSolverRaw.
 */
using Poker.Enums;
using Poker.Solvers.LucFiles.Models;
using Poker.Solvers.Upi;
using Poker.Solvers.Upi.Solvers;
using static Poker.Solvers.LucFiles.Tests.TestFiles;

namespace Poker.Solvers.LucFiles.Tests;

public class LucFilesTests
{
    /// <summary>
    /// The index of Ad7d in the hand order, used to give that one combo its own value.
    /// </summary>
    static readonly int AdSevenD = PokerHelper.HandOrder.IndexOf("Ad7d");

    [Fact]
    public async Task PreflopReaderReadsNodesAndNarrowsRanges()
    {
        var data = new MemoryStream();
        var w = new BinaryWriter(data);
        var offsets = new List<(string Id, long Offset)>();
        // The offset is recorded before anything is written, so each id maps to the start of its
        // record.
        void Node(string id, byte type, Action? decision = null)
        {
            offsets.Add((id, data.Position));
            w.Write(type); w.Write(15);
            decision?.Invoke();
        }
        // Writes one float per combo group, all with the same value.
        void Floats(float value) { for (int i = 0; i < PokerHelper.TWO_CARD_COMBO_GROUP_COUNT; i++) w.Write(value); }
        Node("r:0", 0, () =>
        {
            // SB acts at r:0 with a range of 1 for every group, followed by a count of two
            // actions.
            w.Write((byte)AbsolutePosition.SB); Floats(1); w.Write(2);
            // Each action holds a child id, a type, an amount and two group rows. The first row is
            // what narrowing applies: SB's range at r:0:c comes out as 1 × 0.6.
            w.Write("r:0:f"); w.Write((byte)ActionType.Fold); w.Write(0f); Floats(0.4f); Floats(0);
            w.Write("r:0:c"); w.Write((byte)ActionType.Call); w.Write(10f); Floats(0.6f); Floats(1);
        });
        Node("r:0:f", 2);
        Node("r:0:c", 2);
        // end bounds the length of the last record.
        long end = data.Position;
        var reader = new LucPreflopReader(new MemorySource(LucFile(data.ToArray(), i =>
        {
            // Of these header values, 900 comes back as SB's starting stack.
            foreach (int n in new[] { 1, 0, 15, 2, 900, 1000, 10, 5, 0 }) i.Write(n);
            i.Write(0f); i.Write(0); i.Write((int)StraddleType.None); i.Write(3);
            for (int n = 0; n < 3; n++)
            {
                i.Write(offsets[n].Id); i.Write(offsets[n].Offset);
                // A record's length is the gap to the next record's offset, or to end for the last
                // record.
                i.Write((int)((n < 2 ? offsets[n + 1].Offset : end) - offsets[n].Offset));
            }
        })));

        Assert.Equal(["r:0", "r:0:f", "r:0:c"], await reader.GetAllNodeIdsAsync());
        Assert.Equal(900f, (await reader.GetStartingStacksAsync())[AbsolutePosition.SB]);
        var children = await reader.GetNodeChildrenAsync("r:0");
        Assert.Equal(["r:0:f", "r:0:c"], children.Select(c => c.Id));
        Assert.All(children, c => Assert.Equal(LucPreflopNodeType.End, c.Type));
        Assert.Equal(ActionType.Call, (await reader.GetStrategyAsync("r:0"))[1].ActionType);
        Assert.All(await reader.GetPlayerComboGroupRangeAtNodeAsync(AbsolutePosition.SB, "r:0:c"), v => Assert.Equal(0.6f, v));
        // BB has not acted on the way to r:0:c, so its range stays 1.
        Assert.All(await reader.GetPlayerComboGroupRangeAtNodeAsync(AbsolutePosition.BB, "r:0:c"), v => Assert.Equal(1f, v));
    }

    [Fact]
    public async Task PostflopFileLoadsGzipSegmentAndItsSuitSwappedKey()
    {
        // Two leading bytes come before the gzip data; the first per-combo function gives Ad7d 0.5
        // and every other combo 1.
        byte[] segment = [0, 0, .. Gzip(Payload(false, i => i == AdSevenD ? 0.5f : 1, _ => 1))];
        var file = new LucPostflopFile(new MemorySource(LucFile(segment, w =>
        {
            w.Write(2);
            // Both entries point to the same bytes, at offset 0 with the same length; they differ
            // only in their trailing fields.
            w.Write("flop"); w.Write(0L); w.Write(segment.Length); w.Write((byte)0); w.Write((sbyte)-1); w.Write((sbyte)-1);
            w.Write("iso"); w.Write(0L); w.Write(segment.Length); w.Write((byte)1); w.Write((sbyte)1); w.Write((sbyte)3);
        })));

        var flop = await file.LoadSegmentAsync("flop");
        Assert.Equal(LucPostflopNodeType.IpDecision, (await flop.GetNodeAsync("r:0:b100")).Type);
        Assert.Equal(LucPostflopNodeType.End, (await flop.GetNodeAsync("r:0:b100:c")).Type);
        Assert.Equal(0.75f, (await flop.GetStrategyAsync("r:0:b100"))[1][0]);
        Assert.Equal(0.25f, (await flop.GetRangeAsync(RelativePosition.IP, "r:0:b100:c"))[0]);
        Assert.Equal(9f, (await flop.CalcEvAsync(RelativePosition.OOP, "r:0:b100", 2))[0], 4);

        var iso = await file.LoadSegmentAsync("iso");
        // The iso entry reads the same bytes, but its board and combos come back suit-swapped, so
        // Ad7d's 0.5 is read at As7s.
        Assert.Equal(["Kd", "7s", "2c"], (await iso.GetNodeAsync("r:0")).Board);
        Assert.Equal(0.5f, (await iso.GetRangeAsync(RelativePosition.OOP, "r:0"))[PokerHelper.HandOrder.IndexOf("As7s")]);
    }

    [Fact]
    public async Task SegmentReadsMaskedQuantizedZstd()
    {
        var payload = Payload(true, i => i % 2 == 0 ? 1 : 0, i => i % 3 == 0 ? 1 : 0);
        // Zstd data follows the leading bytes 1 and 1, where the gzip segment had 0 and 0.
        var segment = LucPostflopSegment.FromCompressedBytes([1, 1, .. new ZstdSharp.Compressor().Wrap(payload).ToArray()]);

        var ipRange = await segment.GetRangeAsync(RelativePosition.IP, "r:0:b100:c");
        // Masked, quantized values are compared to 4 decimals, so 0.25 allows for rounding, while
        // combo 1 is exactly 0.
        Assert.Equal(0.25f, ipRange[0], 4);
        Assert.Equal(0f, ipRange[1]);
        Assert.Equal(7f, (await segment.CalcEvAsync(RelativePosition.OOP, "r:0:b100"))[0], 3);
    }

    [Fact]
    public void HelpersLabelNodeIdActions()
    {
        Assert.Equal("BET 50", Helpers.GetLastActionLabelFromNodeId("r:0:c:b50:c:Kh:b100", 0, 0));
        // The chips out on the current street are keyed by relative position, here OOP.
        Assert.Equal(50, Helpers.ChipsOutOnCurrentStreet("r:0:c:b50:c:Kh:b100", 0, 0)["OOP"]);
        Assert.Equal("CALL", Helpers.GetLastActionLabelFromNodeId("r:0:c", 100, 50));
    }

    [Fact]
    public async Task UpiSolverRawReadsGzipSolution()
    {
        var solver = new UpiSolverRaw();
        // LoadTreeAsync takes the gzip bytes without the two leading bytes that segments carry,
        // and returns true on success.
        Assert.True(await solver.LoadTreeAsync(Gzip(Payload(false, _ => 1, _ => 1))));

        Assert.Equal(["r:0:b100:f", "r:0:b100:c"], (await solver.ShowChildrenAsync("r:0:b100")).Select(n => n.Id));
        Assert.Equal(0.75f, (await solver.ShowStrategyAsync("r:0:b100"))[0][0]);
        Assert.Equal(7f, (await solver.CalcEvAsync(RelativePosition.OOP, "r:0:b100"))[0], 4);
    }
}

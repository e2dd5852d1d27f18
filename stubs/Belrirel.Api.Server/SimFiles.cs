// Stand-in for the product's sim storage, which can't be had here: writes the small sims of data/sims in the layouts Poker.Solvers.LucFiles reads
using System.IO.Compression;
using Poker;
using Poker.Enums;

namespace Belrirel.Api.Server;

/// <summary>
/// Writes a heads-up 100bb preflop sim (LucPreflopReader's layout) and flops of a postflop sim
/// (LucPostflopFile's layout: a gzip segment "flop" of the plain float payload), both in chips of a
/// 10-chip big blind. Strategies come from a rough hand-strength score, not from a solver: enough
/// to browse and drill against.
/// </summary>
public static class SimFiles
{
    private const int Groups = PokerHelper.TWO_CARD_COMBO_GROUP_COUNT;

    public static void Write(string folder)
    {
        Directory.CreateDirectory(Path.Combine(folder, "preflop"));
        File.WriteAllBytes(Path.Combine(folder, "preflop", "hu-100bb.luc"), Preflop());
        WriteFlop(Path.Combine(folder, "postflop", "hu-srp"), "Kh7d2c");
    }

    /// <summary>Whether the text names a flop: three different cards, e.g. Kh7d2c.</summary>
    public static bool IsFlop(string flop)
    {
        var cards = PokerHelper.GetCardsFromString(flop);
        return flop.Length == 6 && cards.Distinct().Count() == 3 && cards.All(PokerHelper.GetNewDeck().Contains);
    }

    /// <summary>Writes the flop's file (e.g. Kh7d2c.luc) into the folder of a postflop sim.</summary>
    public static void WriteFlop(string folder, string flop)
    {
        Directory.CreateDirectory(folder);
        var temp = Path.Combine(folder, $"{flop}.{Guid.NewGuid():N}.tmp");
        File.WriteAllBytes(temp, Postflop(string.Join(' ', PokerHelper.GetCardsFromString(flop))));
        File.Move(temp, Path.Combine(folder, flop + ".luc"), overwrite: true);
    }

    /// <summary>0 (72o) … 1 (AA): both ranks, pairs and suitedness, scaled to 0..1 by rank order.</summary>
    private static float[] Strength()
    {
        const string ranks = "23456789TJQKA";
        var raw = PokerHelper.ComboGroupOrder.Select(g =>
        {
            int high = ranks.IndexOf(g[0]), low = ranks.IndexOf(g[1]);
            return high * 2 + low + (g.Length == 2 ? 14 : 0) + (g.EndsWith('s') ? 2 : 0) - (high - low > 4 ? 2 : 0);
        }).ToArray();
        var order = raw.Select((score, i) => (score, i)).OrderBy(x => x.score).Select(x => x.i).ToArray();
        var strength = new float[Groups];
        for (int rank = 0; rank < order.Length; rank++)
            strength[order[rank]] = rank / (float)(Groups - 1);
        return strength;
    }

    private static byte[] Preflop()
    {
        var s = Strength();
        var data = new MemoryStream();
        var w = new BinaryWriter(data);
        var index = new List<(string Id, long Offset, int Length)>();

        void Floats(Func<int, float> value) { for (int i = 0; i < Groups; i++) w.Write(value(i)); }
        float Pure(bool take) => take ? 1 : 0;
        void Node(string id, byte type, int pot, Action? decision = null)
        {
            long start = data.Position;
            w.Write(type); w.Write(pot);
            decision?.Invoke();
            index.Add((id, start, (int)(data.Position - start)));
        }
        void Option(string id, ActionType action, float amount, Func<int, bool> taken, Func<int, float> ev)
        {
            w.Write(id); w.Write((byte)action); w.Write(amount);
            Floats(i => Pure(taken(i))); Floats(ev);
        }

        // SB opens to 2.5bb with its best 45%, limps the next 30%; BB checks a limp, and 3-bets a raise
        // to 8bb with its best 12%, calls with the next 40%; SB calls a 3-bet with its best half.
        Node("r:0", 0, 15, () =>
        {
            w.Write((byte)AbsolutePosition.SB); Floats(_ => 1); w.Write(3);
            Option("r:0:f", ActionType.Fold, 0, i => s[i] < 0.25f, _ => 0);
            Option("r:0:c", ActionType.Call, 10, i => s[i] is >= 0.25f and < 0.55f, i => (s[i] - 0.4f) * 10);
            Option("r:0:b25", ActionType.Raise, 25, i => s[i] >= 0.55f, i => (s[i] - 0.45f) * 20);
        });
        Node("r:0:f", 2, 15);
        Node("r:0:c", 0, 20, () =>
        {
            w.Write((byte)AbsolutePosition.BB); Floats(_ => 1); w.Write(1);
            Option("r:0:c:c", ActionType.Check, 0, _ => true, i => (s[i] - 0.5f) * 10);
        });
        Node("r:0:c:c", 1, 20);
        Node("r:0:b25", 0, 35, () =>
        {
            w.Write((byte)AbsolutePosition.BB); Floats(_ => 1); w.Write(3);
            Option("r:0:b25:f", ActionType.Fold, 0, i => s[i] < 0.48f, _ => 0);
            Option("r:0:b25:c", ActionType.Call, 25, i => s[i] is >= 0.48f and < 0.88f, i => (s[i] - 0.45f) * 20);
            Option("r:0:b25:b80", ActionType.Raise, 80, i => s[i] >= 0.88f, i => (s[i] - 0.7f) * 40);
        });
        Node("r:0:b25:f", 2, 35);
        Node("r:0:b25:c", 1, 50);
        Node("r:0:b25:b80", 0, 105, () =>
        {
            w.Write((byte)AbsolutePosition.SB); Floats(i => Pure(s[i] >= 0.55f)); w.Write(2);
            Option("r:0:b25:b80:f", ActionType.Fold, 0, i => s[i] < 0.78f, _ => 0);
            Option("r:0:b25:b80:c", ActionType.Call, 80, i => s[i] >= 0.78f, i => (s[i] - 0.7f) * 60);
        });
        Node("r:0:b25:b80:f", 2, 105);
        Node("r:0:b25:b80:c", 1, 160);

        // Index: version, street, pot, stacks (SB, BB), big blind, small blind, ante, rake, rake cap, straddle, nodes.
        return WithIndex(data.ToArray(), i =>
        {
            foreach (int n in new[] { 1, 0, 15, 2, 1000, 1000, 10, 5, 0 }) i.Write(n);
            i.Write(0f); i.Write(0); i.Write((int)StraddleType.None);
            i.Write(index.Count);
            foreach (var (id, offset, length) in index) { i.Write(id); i.Write(offset); i.Write(length); }
        });
    }

    /// <summary>
    /// A flop after the SB's raise to 2.5bb is called: pot 50, 975 behind. OOP shoves every hand, IP
    /// calls a quarter of the time; OOP wins 20 after a call and 40 after a fold (the plain-float
    /// payload of a postflop segment).
    /// </summary>
    private static byte[] Postflop(string board)
    {
        var payload = new MemoryStream();
        var w = new BinaryWriter(payload);
        void Values(float value) { for (int i = 0; i < PokerHelper.TWO_CARD_HANDS_COUNT; i++) w.Write(value); }
        for (int i = 0; i < 5; i++) w.Write(0f);
        w.Write(board); w.Write(975); w.Write(0); w.Write(0); w.Write(50);
        Values(1); Values(1);
        w.Write("r r:0 r:0:b975 r:0:b975:c r:0:b975:f");
        w.Write(2); w.Write(0); w.Write(1);
        Values(0.25f);
        foreach (var (call, fold) in new[] { (20f, 40f), (0f, 0f) }) { Values(call); Values(fold); }

        var gzip = new MemoryStream();
        using (var zip = new GZipStream(gzip, CompressionLevel.Optimal)) zip.Write(payload.ToArray());
        byte[] segment = [0, 0, .. gzip.ToArray()];
        return WithIndex(segment, i =>
        {
            i.Write(1);
            i.Write("flop"); i.Write(0L); i.Write(segment.Length); i.Write((byte)0); i.Write((sbyte)-1); i.Write((sbyte)-1);
        });
    }

    /// <summary>Data, then the index, then the index length.</summary>
    private static byte[] WithIndex(byte[] data, Action<BinaryWriter> index)
    {
        var stream = new MemoryStream();
        index(new BinaryWriter(stream));
        return [.. data, .. stream.ToArray(), .. BitConverter.GetBytes((int)stream.Length)];
    }
}

// Shared by the test projects that load a preflop sim: a small LUC file written in the layout Poker.Solvers.LucFiles reads.
using Poker;
using Poker.Enums;

static class HeadsUpPreflopLuc
{
    /// <summary>
    /// Heads-up, stacks 1000, blinds 5/10: SB raises to 30 with <paramref name="raiseFrequency"/> of
    /// every hand (EV <paramref name="raiseEv"/>) and folds the rest (EV <paramref name="otherEv"/>);
    /// BB then calls (EV <paramref name="otherEv"/>).
    /// </summary>
    public static byte[] Build(float raiseFrequency, float raiseEv, float otherEv)
    {
        var data = new MemoryStream();
        var w = new BinaryWriter(data);
        var offsets = new List<(string Id, long Offset)>();
        void Node(string id, byte type, Action? decision = null)
        {
            offsets.Add((id, data.Position));
            w.Write(type); w.Write(15);
            decision?.Invoke();
        }
        void Floats(float value) { for (int i = 0; i < PokerHelper.TWO_CARD_COMBO_GROUP_COUNT; i++) w.Write(value); }
        void Option(string id, ActionType type, float amount, float frequency, float ev)
        {
            w.Write(id); w.Write((byte)type); w.Write(amount); Floats(frequency); Floats(ev);
        }
        Node("r:0", 0, () =>
        {
            w.Write((byte)AbsolutePosition.SB); Floats(1); w.Write(2);
            Option("r:0:f", ActionType.Fold, 0, 1 - raiseFrequency, otherEv);
            Option("r:0:b30", ActionType.Raise, 30, raiseFrequency, raiseEv);
        });
        Node("r:0:f", 2);
        Node("r:0:b30", 0, () =>
        {
            w.Write((byte)AbsolutePosition.BB); Floats(1); w.Write(1);
            Option("r:0:b30:c", ActionType.Call, 30, 1, otherEv);
        });
        Node("r:0:b30:c", 1);
        long end = data.Position;

        var index = new MemoryStream();
        var i = new BinaryWriter(index);
        foreach (int n in new[] { 1, 0, 15, 2, 1000, 1000, 10, 5, 0 }) i.Write(n);
        i.Write(0f); i.Write(0); i.Write((int)StraddleType.None); i.Write(offsets.Count);
        for (int n = 0; n < offsets.Count; n++)
        {
            i.Write(offsets[n].Id); i.Write(offsets[n].Offset);
            i.Write((int)((n + 1 < offsets.Count ? offsets[n + 1].Offset : end) - offsets[n].Offset));
        }
        return [.. data.ToArray(), .. index.ToArray(), .. BitConverter.GetBytes((int)index.Length)];
    }
}

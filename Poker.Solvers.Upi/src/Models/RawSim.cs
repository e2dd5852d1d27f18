/*
 * Holds the raw output of one solve: board cards, stack, pot and chips put in, both starting
 * ranges, per-node EVs and strategies keyed by string, and a summary result. Each collection is
 * created once and exposed by reference, so callers fill it in place.
 */
using System.Collections.Generic;

namespace Poker.Solvers.Upi.Models;

public class RawSim
{
    private SimResult _result = new();
    public List<string> Board { get; } = new();
    /// <summary>
    /// Sized 1326, the count of two-card hands from a 52-card deck, giving one weight per hand.
    /// </summary>
    private float[] _startingRangeOop = new float[1326];
    private float[] _startingRangeIp = new float[1326];
    private Dictionary<string, float[]> _evsOop = new();
    private Dictionary<string, float[]> _evsIp = new();
    private Dictionary<string, List<float[]>> _strategies = new();
    private List<string> _allNodeIds = new();

    public SimResult Result => _result;
    public int EffectiveStack { get; set; }
    public int Pot { get; set; }
    public int ChipsOutOop { get; set; }
    public int ChipsOutIp { get; set; }
    public float[] StartingRangeOop => _startingRangeOop;
    public float[] StartingRangeIp => _startingRangeIp;
    public Dictionary<string, float[]> EvsOop => _evsOop;
    public Dictionary<string, float[]> EvsIp => _evsIp;
    public Dictionary<string, List<float[]>> Strategies => _strategies;
    public List<string> AllNodeIds => _allNodeIds;

    public bool IsPreAndHu
    {
        // True only when IP has put in strictly fewer chips than OOP; equal amounts give false.
        get => ChipsOutIp < ChipsOutOop;
    }
}

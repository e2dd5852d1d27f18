/*
 * Stores a solve's summary figures: each player's EV, each player's MES and the exploitable-for
 * value. Properties have setters only, so values go in but cannot be read back through them.
 */
namespace Poker.Solvers.Upi.Models;

public class SimResult
{
    private float _evOop;
    private float _evIp;
    private float _oopMes;
    private float _ipMes;
    private float _exploitableFor;

    public float EvOop { set => _evOop = value; }
    public float EvIp { set => _evIp = value; }
    public float OopMes { set => _oopMes = value; }
    public float IpMes { set => _ipMes = value; }
    public float ExploitableFor { set => _exploitableFor = value; }
}

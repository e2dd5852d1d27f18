using Poker.Enums;

namespace Poker.Solvers.Hrc;

public class RawSim
{
    private float rake;
    private int rakeCap;

    public int Pot { get; set; }
    /// <summary>
    /// Stacks has no default and stays null until assigned.
    /// </summary>
    public int[] Stacks { get; set; }
    //bb amount in chips
    public int Bb { get; set; }
    //sb amount in chips
    public int Sb { get; set; }
    //straddle type
    public StraddleType StraddleType { get; set; }

    //ante amount
    public int Ante { get; set; }
    /// <summary>
    /// Rake and RakeCap are write-only; values are kept in private fields with no getter.
    /// </summary>
    public float Rake { set => rake = value; }

    public int RakeCap { set => rakeCap = value; }


    //list of tree node ids that are chance nodes
    private List<string> splitNodes = new List<string>();

    //mapping of node ids to possible children of that node
    private Dictionary<string, List<string>> nodes = new Dictionary<string, List<string>>();


    //mapping of node ids to a list of strategies
    private Dictionary<string, List<float[]>> strategies = new Dictionary<string, List<float[]>>();

    //mapping of node ids to a list of evs for that node
    private Dictionary<string, List<float[]>> evs = new Dictionary<string, List<float[]>>();

    //mapping of node ids to ranges
    private Dictionary<string, float[]> ranges = new Dictionary<string, float[]>();
}

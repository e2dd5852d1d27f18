namespace Poker.Solvers.LucFiles.Models;

/// <summary>
/// All values are single-precision floats exactly as the model holds them, with no conversion here.
/// </summary>
public sealed class LucPostflopResult
{
    /// <summary>
    /// Available for IP and OOP decision nodes.
    /// </summary>
    public float EvOop { get; init; }

    /// <summary>
    /// Available for IP and OOP decision nodes
    /// </summary>
    public float EvIp { get; init; }

    public float OopMes { get; init; }

    public float IpMes { get; init; }

    public float ExploitableFor { get; init; }
}

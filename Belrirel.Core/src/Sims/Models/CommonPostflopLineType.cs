using Poker;

namespace Belrirel.Core.Sims.Models;

/// <summary>
/// “Limped”: Hands that are limped preflop (aggs contains 0 Bs or raise size 0) 
/// “ISO”:  Hands that are not limped, but contain 1 B 
/// “SRP”: Hands that are single raised (aggs contains 2 Bs) 
/// “3BP”: Hands that are 3bet (aggs contains 3 Bs) 
/// “4BP”: Hands that are 4bet (aggs contains 4 Bs) 
/// “5BP”: Hands that are 5bet (aggs contains 5 Bs)
/// </summary>
public static class CommonPostflopLineType
{
    public const string LIMPED = "Limped";
    public const string ISO = "ISO";
    public const string SRP = "SRP";
    public const string BET3 = "3BP";
    public const string BET4 = "4BP";
    public const string BET5 = "5BP";

    /// <summary>
    /// Stays null until something assigns it. Being static, one ordering is shared by every caller.
    /// </summary>
    public static Dictionary<string, int>? Order { get; set; } = null;
}

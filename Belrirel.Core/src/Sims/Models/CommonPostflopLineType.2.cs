/*
 * Names the preflop line categories that PostflopSimInfo.GetCommonPostflopType returns, and gives
 * each a rank for sorting, from limped (0) up to five-bet pots (5).
 */
namespace Belrirel.Core.Sims.Models;

public static class CommonPostflopLineType
{
    public const string LIMPED = "Limped";
    public const string ISO = nameof(ISO);

    public const string SRP = nameof(SRP);
    public const string BET3 = "3BP";
    public const string BET4 = "4BP";
    public const string BET5 = "5BP";

    public static Dictionary<string, int> Order { get; set; } = new()
        {
            {LIMPED, 0 },
            {ISO, 1 },
            {SRP, 2 },
            {BET3, 3 },
            {BET4, 4 },
            {BET5, 5 }
        };
}

/*
 * Defines string labels for postflop line types, plus an Order table that gives each label a rank.
 */
namespace Belrirel.Core.Models;

public static class CommonPostflopLineTypes
{
    public const string Limped = "Limped";
    public const string ISO = "ISO";
    public const string SRP = "SRP";
    public const string Bet3 = "3BP";
    public const string Bet4 = "4BP";
    public const string Bet5 = "5BP";

    /// <summary>
    /// Keys repeat the constant values as literals, so renaming a constant needs the same change
    /// here; ranks run from Limped at 0 to 5BP at 5.
    /// </summary>
    public static Dictionary<string, int> Order { get; set; } = new Dictionary<string, int>
    {
        { "Limped", 0 },
        { "ISO", 1 },
        { "SRP", 2 },
        { "3BP", 3 },
        { "4BP", 4 },
        { "5BP", 5 }
    };
}

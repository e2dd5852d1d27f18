/*
 * Betting-limit structure of a game, with zero meaning unknown.
 */
namespace Poker.Enums
{
    public enum GameLimitType
    {
        Unknown = 0,
        NoLimit,
        PotLimit,
        FixedLimit,
    }
}

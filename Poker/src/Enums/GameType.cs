/*
 * Poker variant of a game, Hold'em or Omaha, with zero meaning unknown.
 */
namespace Poker.Enums
{
    public enum GameType
    {
        Unknown = 0,
        Holdem,
        Omaha,
    }
}

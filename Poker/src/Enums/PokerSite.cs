/*
 * Named poker sites, where zero is Any rather than a particular site.
 */
namespace Poker.Enums
{
    public enum PokerSite
    {
        Any = 0,

        PokerStars,
        FullTiltPoker,
        PartyPoker,
        GgPoker,
        IPoker,
        Winamax,
    }
}

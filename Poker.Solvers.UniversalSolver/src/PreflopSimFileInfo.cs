/*
 * Bundles the preflop parameters that CloudSimFile parses; StraddleType defaults to None when not
 * given.
 */
using Poker.Enums;

namespace Poker.Solvers.UniversalSolver
{
    public record PreflopSimFileInfo(
        int Pot,
        int[] Stacks,
        int BigBlind,
        int SmallBlind,
        int Ante,
        float Rake,
        int RakeCap,
        StraddleType StraddleType = StraddleType.None
    );
}

/*
 * Chooses whether, and how much of, a solved tree a generated script dumps.
 */
namespace Poker.Solvers.UniversalSolver;

public enum SaveType
{
    None,
    Preflop,
    Flop,
    Turn,
    River
}

/*
 * Kinds of game-tree node: root, decision, chance and terminal.
 */
namespace Poker.Solvers.UniversalSolver;

public enum NodeType
{
    Root,
    Decision,
    Chance,
    Terminal
}

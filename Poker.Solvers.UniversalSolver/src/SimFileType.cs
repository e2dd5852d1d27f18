namespace Poker.Solvers.UniversalSolver;

/// <summary>
/// Formats a sim file can come from.
/// </summary>
public enum SimFileType
{
    LucPre,
    LucPost,
    PioSolver,
    JeSolver,
    /// <summary>
    /// File that only contains a node-id tree.
    /// </summary>
    Tree
}

namespace Poker.Solvers.UniversalSolver;

/// <summary>
/// Formats a sim file can come from.
/// </summary>
public enum SimFileType
{
    BelrirelPre,
    BelrirelPost,
    PioSolver,
    Jesolver,
    /// <summary>
    /// File that only contains a node-id tree.
    /// </summary>
    NodeIdTree
}

/*
 * Holds the per-street recalculation, thread, accuracy and time settings, plus two solver
 * executable paths; HasValidUpiSolver validates only one of these paths.
 */
using Belrirel.Core.Solving;
using Belrirel.Core.Models;

namespace Belrirel.Core.Utilities;

/// <summary>
/// Settings that BelrirelSolver.SetOptions passes through to the solver state.
/// </summary>
public class BelrirelSolverOptions
{
    public RecalcConfiguration RecalcConfiguration { get; set; }
    public bool UseRecalcOnTurn { get; set; }
    public bool UseRecalcOnRiver { get; set; }
    public int Threads { get; set; }
    public float AccuracyTurn { get; set; } = 0.5f;
    public float AccuracyRiver { get; set; } = 0.5f;
    public int GoSecondsTurn { get; set; } = -1;
    public int GoSecondsRiver { get; set; } = -1;
    
    /// <summary>
    /// HasValidUpiSolver checks this path first, and tries JesolverExePath only when this one is
    /// blank or whitespace.
    /// </summary>
    public string PioSolverExePath { get; set; } = "";
    public string JesolverExePath { get; set; } = "";
}

/*
 * Settings handed to BelrirelSolver and stored in SolverState: the feature context, an optional
 * recalc configuration, turn and river recalc switches, accuracy and time limits, a thread count
 * and executable paths; HasValidUpiSolver checks the Pio path first.
 */
using Belrirel.Core.Shared;

namespace Belrirel.Core.Solving;

public class BelrirelSolverOptions
{
    public BelrirelFeature FeatureContext { get; set; }
    public Guid? RecalcConfigurationId { get; set; }
    public RecalcConfiguration? RecalcConfiguration { get; set; } 
    public bool UseRecalcOnTurn { get; set; }
    public bool UseRecalcOnRiver { get; set; }
    public int Threads { get; set; } = 0;
    public float AccuracyTurn { get; set; } = 0.5f;
    public float AccuracyRiver { get; set; } = 0.5f;
    public int GoSecondsTurn { get; set; } = -1;
    public int GoSecondsRiver { get; set; } = -1;
    public bool UseOnDemandRecalc { get; set; } = false;
    public string PioSolverExePath { get; set; } = "";
    public string JesolverExePath { get; set; } = "";
}

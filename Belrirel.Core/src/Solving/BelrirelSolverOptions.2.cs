using Belrirel.Core.Shared;

namespace Belrirel.Core.Solving;

/// <summary>
/// Settings handed to the solver state at construction. SetOptions replaces them later.
/// </summary>
public class BelrirelSolverOptions
{
    /// <summary>
    /// Used when getting recalc config for a feature
    /// </summary>
    public BelrirelFeature FeatureContext { get; set; }
    /// <summary>
    /// Used when pulling recalc config from storage
    /// </summary>
    public Guid? RecalcConfigurationId { get; set; }
    /// <summary>
    /// Used for storing/loading recalc config.  If present will be used instead of RecalcConfigurationId
    /// </summary>
    public RecalcConfiguration? RecalcConfiguration { get; set; }
    public bool UseRecalcOnTurn { get; set; }
    public bool UseRecalcOnRiver { get; set; }
    public int Threads { get; set; }
    public float AccuracyTurn { get; set; } = 0.5f;
    public float AccuracyRiver { get; set; } = 0.5f;
    public int GoSecondsTurn { get; set; } = -1;
    public int GoSecondsRiver { get; set; } = -1;
    /// <summary>
    /// HasValidUpiSolver checks this path first. JesolverExePath is consulted only when this is
    /// blank.
    /// </summary>
    public string PioSolverExePath { get; set; } = "";
    public string JesolverExePath { get; set; } = "";
    public bool UseOnDemandRecalc { get; set; }
}

/*
 * Names kinds of solver load; Unknown, listed first, is the zero value.
 */
namespace Belrirel.Core.Solving
{
    public enum SolverLoadOperation
    {
        Unknown,
        PreflopSim,
        PostflopSim,
        TurnRecalc,
        RiverRecalc,
        OnDemandRecalc,
    }
}

/*
 * Represents one step of a drill as a closed set of nested record cases (board dealt, agent to
 * act, agent acted, hand ended, failed), each carrying the game state at that point.
 */
using Belrirel.Core.Shared;
using Belrirel.Core.Drills.Agents;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;
using Belrirel.Results;

namespace Belrirel.Core.Drills;

public abstract record DrillStep
{
    /// <summary>
    /// The private constructor allows only records nested here to derive, so the five cases below
    /// are the complete set a switch must cover.
    /// </summary>
    private DrillStep()
    {
    }

    /// <summary>
    /// Reads the state from whichever case this is. Failed holds its state in the last position, so
    /// its pattern differs from the others.
    /// </summary>
    public GameState? TryGetState() => this switch
    {
        AgentToAct(var state, _, _, _, _, _) => state,
        AgentActed(var state, _) => state,
        BoardDealt(var state, _, _) => state,
        HandEnded(var state, _) => state,
        Failed(_, _, _, var state) => state,
        _ => null,
    };

    public sealed record BoardDealt(GameState State, Street Street, IReadOnlyList<string> Cards) : DrillStep;
    public sealed record AgentToAct(GameState State, AbsolutePosition Position, IDrillAgent Agent, DrillAgentDecisionContext Context, int? PredeterminedRng, RngMode RngMode) : DrillStep;
    public sealed record AgentActed(GameState State, AbsolutePosition Position) : DrillStep;
    public sealed record HandEnded(GameState State, DrillHandEndReason Reason) : DrillStep;
    public sealed record Failed(DrillFailureKind Kind, ApiError? ApiError, Exception? Exception, GameState State) : DrillStep;
}

/*
 * Immutable record grouping a solver Node with its sim id, board, both ranges, effective stack and
 * starting pot.
 */
using Poker.Solvers.UniversalSolver;

namespace Belrirel.Core.Solving;

public record RiverSolveInfo(Node Node, Guid SimId, string Board, IList<float> IpRange, IList<float> OopRange, float RiverEffectiveStack, float RiverStartingPot);

/*
 * Extends TeltetecState with the web game state and a top-hand-grid flag.
 */
using Belrirel.Api.Contracts.Solving.Models;
using System.ComponentModel.DataAnnotations;

namespace Belrirel.Api.Contracts.TeltetecWeb.Models;

#pragma warning disable CS9257
/// <summary>
/// The primary constructor passes its first five arguments straight to the TeltetecState base.
/// </summary>
public class TeltetecWebState
(
    TeltetecState teltetec,
    PokerTableState table,
    List<PokerTableState> leadIn,
    double? sessionScore,
    IReadOnlyDictionary<string, SolverSession> solverSessions,
    TeltetecWebGameState game
) : TeltetecState(teltetec, table, leadIn, sessionScore, solverSessions)
{
    /// <summary>
    /// Chains to the primary constructor with a new teltetec, table and game state, an empty
    /// lead-in list and solver session map, and a null session score, so a parameterless instance
    /// has no null members.
    /// </summary>
    public TeltetecWebState() : this(new(), new(), [], null, new Dictionary<string, SolverSession>(), new()) { }

    public TeltetecWebGameState Game { get; set; } = game;

    public bool IsTopHandGrid { get; set; }
}

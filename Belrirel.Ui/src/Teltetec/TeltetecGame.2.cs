/*
 * Walks a Teltetec hand along its recorded action path and yields game states until the hero has
 * options to act on.
 */
using System;
using System.Collections.Generic;
using Belrirel.Core.Solving.Interfaces;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Teltetec;
using Microsoft.Extensions.DependencyInjection;
using Poker;
using Poker.Solver.SolveNode.Interfaces;
using Timer = System.Timers.Timer;

namespace Belrirel.Ui.Features.Teltetec;

public partial class TeltetecGame
{
    #region Methods
    /// <summary>
    /// Lazy iterator: _currentNodeId moves forward only as the caller enumerates, and stops where
    /// enumeration stops.
    /// </summary>
    public IEnumerable<TeltetecGameState> EvaluateCurrentNodeActionsNotNullAndOnlyNegativeOptions()
    {
        // _currentNodeId must be a prefix of EndNodeId. For example, end "r:c:b5" with current "r"
        // leaves ":c:b5", which gives the actions c and b5.
        var requestedActionsToEvaluate = _currentHand.EndNodeId.Substring(_currentNodeId.Length);
        var arr = requestedActionsToEvaluate.Trim(':').Split(':');

        foreach (string action in arr)
        {
            // The id is extended before the "r" check, so "r" actions are consumed without a
            // yielded state.
            _currentNodeId += ":" + action;

            if (action == "r")
            {
                continue;
            }

            // This is the game state of the villain not of the hero.
            UpdateGameState();
            yield return _gameState;

            if (_gameState.HeroActionOptions.Count > 0)
            {
                yield break;
            }
        }
    }
    #endregion
}

/*
 * Turns a colon-separated node id into a readable preflop action line. The id is split on ':', and
 * the first two parts form a starting prefix. Each later part is appended to that prefix one at a
 * time, so NodeId can report who acts before the append and what the last action was after it.
 * Parsing stops at the first street marker.
 */
using System.Collections.Generic;
using Belrirel.AvaloniaControls.Utilities;
using Belrirel.Core.Shared;
using Belrirel.Core.Sims.Interfaces;
using Belrirel.Ui.Shared.UserConfiguration.Options;
using Microsoft.Extensions.DependencyInjection;
using Poker;
using Poker.Solvers.UniversalSolver;
using Poker.Enums;

namespace Belrirel.Ui.Features.Drills.CustomDrills;

/// <summary>A street's action line as a list of steps.</summary>
public sealed class ActionTreeStreet
{
    /// <summary>The street's label, e.g. "Preflop".</summary>
    public required string? Label { get; init; }

    /// <summary>The line's steps, in the order they happened.</summary>
    public required IReadOnlyList<ActionTreeStep> Steps { get; init; }

    /// <summary>
    /// Rebuilds a node's preflop action line as steps ("UTG raises 3.5bb → ..."), or null when the node
    /// has no preflop actions.
    /// </summary>
    public static ActionTreeStreet? FromPreflopLine(
        string nodeId,
        ISimInfo stakes,
        BetSizeDisplayMode betSizeDisplayMode)
    {
        string[] actions = nodeId.Split(':');
        // Fewer than three parts leaves only the prefix and no actions, so "r:0" splits into two
        // parts and returns null.
        if (actions.Length < 3)
            return null;

        List<ActionTreeStep> steps = [];
        string oldNodeId = $"{actions[0]}:{actions[1]}";
        foreach (string action in actions[2..])
        {
            if (action is "FLOP" or "TURN" or "RIVER")
                break;

            // The position is read from the prefix before this action is appended, so it names the
            // player who takes it.
            AbsolutePosition? position = NodeId.GetActingPlayerPosition(oldNodeId, stakes.TableSize, stakes.StraddleType);
            oldNodeId += $":{action}";
            PlayerAction? lastAction = NodeId.GetLastAction(
                oldNodeId,
                stakes.TableSize,
                stakes.SmallBlind,
                stakes.BigBlind,
                stakes.Ante,
                stakes.StraddleType);
            // Parts that NodeId can't resolve are skipped, and the rest of the line is still
            // built.
            if (position is null || lastAction is null)
                continue;

            string sizedText = TextFormatters.FormatAction(
                lastAction.Type,
                lastAction.IsAllin,
                lastAction.Amount,
                stakes.BigBlind,
                lastAction.PercentOfPot,
                Street.Preflop,
                betSizeDisplayMode);
            steps.Add(new ActionTreeStep
            {
                Text = $"{position} {ActionTreeStep.Describe(lastAction.Type, sizedText)}",
                IsFold = lastAction.Type == ActionType.Fold,
            });
        }

        if (steps.Count == 0)
            return null;

        // Only the final step loses its arrow, so the joined line doesn't end with a separator.
        steps[^1].Separator = string.Empty;
        return new ActionTreeStreet { Label = "Preflop", Steps = steps };
    }
}

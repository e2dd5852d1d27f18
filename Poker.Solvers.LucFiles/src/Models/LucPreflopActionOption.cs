/*
 * Holds one preflop action option: its node id, action type and amount, plus read-only frequency
 * and EV lists that default to empty.
 */
using Poker.Enums;
using System.Collections.Generic;

namespace Poker.Solvers.LucFiles.Models;

public sealed class LucPreflopActionOption
{
    public string NodeId { get; init; } = string.Empty;

    public ActionType ActionType { get; init; }

    public float ActionAmount { get; init; }

    public IReadOnlyList<float> Frequencies { get; init; } = [];

    public IReadOnlyList<float> Evs { get; init; } = [];
}

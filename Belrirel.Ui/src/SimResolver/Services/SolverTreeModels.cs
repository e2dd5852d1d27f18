/*
 * Immutable records that carry solver tree data: action options, navigation, EV summaries, live
 * node state and per-node data. They hold values only, with no logic, and as records they compare
 * by value and are changed through with-expressions.
 */
using System;
using System.Collections.Generic;

namespace Belrirel.Ui.Features.SimResolver.Services;

public sealed record ActionOptionView
{
    /// <summary>
    /// Each string property defaults to empty text rather than null when the initializer leaves it
    /// out.
    /// </summary>
    public string NodeId { get; init; } = "";
    public string ActionType { get; init; } = "";
    public float AmountChips { get; init; }
    public float PercentOfPot { get; init; }
    public bool IsAllIn { get; init; }
    public string ChildKind { get; init; } = "";
}

public sealed record NodeNavigationView
{
    public LastActionView? LastAction { get; init; }
}

public sealed record LastActionView
{
    public string Position { get; init; } = "";
    public string ActionType { get; init; } = "";
    public float AmountBb { get; init; }
}

public sealed record EvSummaryView(
    IReadOnlyList<PlayerEvView> Players);

public sealed record PlayerEvView(
    string Position,
    float EvBb);

public sealed record LiveNodeView
{
    public string State { get; init; } = "";
    public double? ExploitabilityPct { get; init; }
}

public sealed record SolverNodeData
{
    public string DataStatus { get; init; } = "";
    /// <summary>
    /// Actions and Weights default to empty arrays when not set.
    /// </summary>
    public IReadOnlyList<NodeDataActionRef> Actions { get; init; } = Array.Empty<NodeDataActionRef>();
    public IReadOnlyList<float> Weights { get; init; } = Array.Empty<float>();
    /// <summary>
    /// Frequencies and EvsBb have no default, so they stay null unless the initializer sets them.
    /// </summary>
    public IReadOnlyList<IReadOnlyList<float>> Frequencies { get; init; }
    public IReadOnlyList<IReadOnlyList<float>> EvsBb { get; init; }
    public IReadOnlyList<float>? PlayerEvsBb { get; init; }
    public IReadOnlyList<float>? Equities { get; init; }
}

public sealed record NodeDataActionRef(
    string NodeId);

using Poker.Enums;
using System;
using System.Collections.Generic;

namespace Poker.Solvers.LucFiles.Models;

public enum LucPreflopNodeType
{
    Decision = 0,
    Split = 1,
    End = 2
}

/// <summary>
/// Only decision nodes carry a player, strategy and range; the other types leave these at null or
/// empty.
/// </summary>
public sealed class LucPreflopNode
{
    public string Id { get; init; } = string.Empty;

    public LucPreflopNodeType Type { get; init; }

    /// <summary>
    /// The street defaults to preflop unless a reader sets it.
    /// </summary>
    public Street Street { get; init; } = Street.Preflop;

    /// <summary>
    /// Only available for Decision Node
    /// </summary>
    public AbsolutePosition? Player { get; init; }

    public int Pot { get; init; }

    /// <summary>
    /// Only available for Decision Node, starting street and ending street is set
    /// </summary>
    public IReadOnlyList<LucPreflopActionOption> ActingPlayerStrategy { get; init; } = [];

    /// <summary>
    /// Only available for Decision Node, represents range of acting player
    /// </summary>
    public IReadOnlyList<float> ActingPlayerRange { get; init; } = [];

    /// <summary>
    /// Children are referenced by id strings, so walking the tree needs a lookup by Id.
    /// </summary>
    public IReadOnlyList<string> ChildrenIds { get; init; } = [];
}

using System;
using System.Collections.Generic;
using System.Linq;

namespace Poker.Solvers.LucFiles.Models;

public enum LucPostflopNodeType
{
    Root = 0,
    OopDecision = 1,
    IpDecision = 2,
    Split = 3,
    End = 4
}

/// <summary>
/// Chip amounts are integers, and CurrentPot is computed from them rather than stored, so it always
/// agrees with the invested chips.
/// </summary>
public sealed class LucPostflopNode
{
    public string Id { get; init; } = string.Empty;

    public LucPostflopNodeType Type { get; init; }

    /// <summary>
    /// This is not empty only if node is a split, this is shortened from [T7h 9d, 8c] to ["T", "7", "h", "9", "d", "8", "c"]
    /// </summary>
    public List<string> Board { get; init; } = [];

    /// <summary>
    /// Chips invested by IP during the hand
    /// </summary>
    public int IpChipsInvested { get; init; }

    /// <summary>
    /// Chips invested by OOP during the hand
    /// </summary>
    public int OopChipsInvested { get; init; }

    /// <summary>
    /// Pot size at the beginning of the street
    /// </summary>
    public int StartingPot { get; init; }

    /// <summary>
    /// Current Pot size
    /// </summary>
    public int CurrentPot => StartingPot + OopChipsInvested + IpChipsInvested;

    /// <summary>
    /// Node flags:
    /// X for Check node
    /// P for Photoshow node
    /// F for Fold node
    /// </summary>
    public string Flags { get; } = string.Empty;

    /// <summary>
    /// Doesn't exist if node is End Node
    /// </summary>
    public int ChildCount { get; init; }
}

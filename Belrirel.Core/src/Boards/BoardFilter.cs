using System;
using System.Collections.Generic;

namespace Belrirel.Core.Boards;

/// <summary>
/// A multi-select predicate over the structure dimensions in
/// <see cref="BoardTexture"/>. Each dimension accepts a set of allowed values;
/// an empty set is a wildcard for that dimension and matches everything. A board
/// passes when it satisfies EVERY dimension simultaneously. Purely boolean: the
/// filter never weights or widens anything — it just decides whether to run.
/// </summary>
public sealed record BoardFilter
{
    /// <summary>
    /// Each dimension starts as a fresh empty set, so a new filter is the wildcard for every
    /// dimension until a set is supplied.
    /// </summary>
    public IReadOnlySet<BoardPairing> Pairing { get; init; } = new HashSet<BoardPairing>();

    public IReadOnlySet<BoardTone> Tone { get; init; } = new HashSet<BoardTone>();

    public IReadOnlySet<BoardConnectivity> Connectivity { get; init; } = new HashSet<BoardConnectivity>();

    /// <summary>
    /// Card ranks as integers; the presets use 14 for an ace and 2 through 11 for lower cards,
    /// matched against the board's High value.
    /// </summary>
    public IReadOnlySet<int> HighCards { get; init; } = new HashSet<int>();

    public IReadOnlySet<int> MidCards { get; init; } = new HashSet<int>();

    public IReadOnlySet<int> LowCards { get; init; } = new HashSet<int>();

    /// <summary>The all-wildcard filter: matches every board.</summary>
    public static readonly BoardFilter Empty = new BoardFilter();

    /// <summary>True when no dimension is constrained (every board passes).</summary>
    public bool IsEmpty =>
        Pairing.Count == 0 && Tone.Count == 0 && Connectivity.Count == 0 &&
        HighCards.Count == 0 && MidCards.Count == 0 && LowCards.Count == 0;

    /// <summary>True when <paramref name="board"/> satisfies every constrained dimension.</summary>
    public bool Matches(BoardTexture board) =>
        Passes(Pairing, board.Pairing)
        && Passes(Tone, board.Tone)
        && Passes(Connectivity, board.Connectivity)
        && Passes(HighCards, board.High)
        && Passes(MidCards, board.Mid)
        && Passes(LowCards, board.Low);

    /// <summary>Value equality: every dimension holds the same set of values.</summary>
    public bool Equals(BoardFilter? other) =>
        other is not null
        && Pairing.SetEquals(other.Pairing)
        && Tone.SetEquals(other.Tone)
        && Connectivity.SetEquals(other.Connectivity)
        && HighCards.SetEquals(other.HighCards)
        && MidCards.SetEquals(other.MidCards)
        && LowCards.SetEquals(other.LowCards);

    /// <summary>
    /// Hashes only the set sizes, never their contents, so value-equal filters always hash alike
    /// whatever order their values were added in. Filters with equal sizes but different values
    /// share a hash and are then told apart by Equals.
    /// </summary>
    public override int GetHashCode() =>
        HashCode.Combine(
            Pairing.Count,
            Tone.Count,
            Connectivity.Count,
            HighCards.Count,
            MidCards.Count,
            LowCards.Count);

    /// <summary>
    /// A dimension passes when it is wildcard (empty set) or contains the value.
    /// </summary>
    private static bool Passes<T>(IReadOnlySet<T> selected, T value) =>
        selected.Count == 0 || selected.Contains(value);
}

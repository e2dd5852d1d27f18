using System.Collections.Generic;
using System.Linq;

namespace Belrirel.Core.Boards;

/// <summary>A named, ready-made <see cref="BoardFilter"/> the user can select.</summary>
/// <param name="Key">Culture-invariant identifier.</param>
/// <param name="Filter">The predicate this preset applies.</param>
public sealed record BoardFilterPreset(string Key, BoardFilter Filter);

/// <summary>
/// The curated built-in board filter presets.
/// </summary>
public static class BoardFilterPresets
{
    /// <summary>The curated ordered preset list, surfaced first in pickers/settings.</summary>
    public static IReadOnlyList<BoardFilterPreset> BuiltIn { get; } =
    [
        // Dry, ace-high rainbow flops: A-high, unpaired, rainbow, disconnected.
        new BoardFilterPreset(
            "dryAceHigh",
            new BoardFilter
            {
                Pairing = new HashSet<BoardPairing> { BoardPairing.Unpaired },
                Tone = new HashSet<BoardTone> { BoardTone.Rainbow },
                HighCards = new HashSet<int> { 14 },
                Connectivity = new HashSet<BoardConnectivity> { BoardConnectivity.Disconnected },
            }),

        // Wet, medium board cards: unpaired, high card in 9..11, connected.
        new BoardFilterPreset(
            "wetMiddling",
            new BoardFilter
            {
                Pairing = new HashSet<BoardPairing> { BoardPairing.Unpaired },
                HighCards = new HashSet<int> { 11, 10, 9 },
                Connectivity = new HashSet<BoardConnectivity> { BoardConnectivity.Connected },
            }),

        // Low-card boards: paired flops whose high card sits in the 2..9 range.
        new BoardFilterPreset(
            "lowPaired",
            new BoardFilter
            {
                Pairing = new HashSet<BoardPairing> { BoardPairing.Paired },
                HighCards = new HashSet<int> { 9, 8, 7, 6, 5, 4, 3, 2 },
            }),

        // Monotone any-texture flops.
        new BoardFilterPreset(
            "monotone",
            new BoardFilter
            {
                Tone = new HashSet<BoardTone> { BoardTone.Monotone },
            }),
    ];

    /// <summary>
    /// The preset whose filter is value-equal to <paramref name="filter"/>, or
    /// null when the filter is custom (no preset matches).
    /// </summary>
    public static BoardFilterPreset? Find(BoardFilter filter) =>
        BuiltIn.FirstOrDefault(p => p.Filter.Equals(filter));
}

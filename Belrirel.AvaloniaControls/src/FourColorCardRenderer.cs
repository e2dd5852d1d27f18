/*
 * Supplies the four-color suit palette to VectorCardRendererBase, which does the actual drawing.
 * Each suit maps to its own fixed color, so clubs and spades, and hearts and diamonds, no longer
 * share a color.
 */
using Avalonia.Media;
using Avalonia.Media.Immutable;
using System.Collections.Generic;

namespace Belrirel.AvaloniaControls;

// Four-color deck: green clubs, blue diamonds, red hearts and black spades
// (the common convention, e.g. PokerStars' 4-color option).
public sealed class FourColorCardRenderer : VectorCardRendererBase
{
    /// <summary>
    /// These are static immutable brushes, so every instance shares them.
    /// </summary>
    private static readonly IBrush _black = new ImmutableSolidColorBrush(Color.Parse("#060506"));
    private static readonly IBrush _red = new ImmutableSolidColorBrush(Color.Parse("#DF2E36"));
    private static readonly IBrush _green = new ImmutableSolidColorBrush(Color.Parse("#25B131"));
    private static readonly IBrush _blue = new ImmutableSolidColorBrush(Color.Parse("#36B2CE"));

    /// <summary>
    /// The base class reads a suit's brush from this get-only map, which each instance builds once
    /// when it is created.
    /// </summary>
    protected override IReadOnlyDictionary<PokerCardSuit, IBrush> SuitBrushes { get; } =
        new Dictionary<PokerCardSuit, IBrush>
        {
            [PokerCardSuit.Club] = _green,
            [PokerCardSuit.Diamond] = _blue,
            [PokerCardSuit.Heart] = _red,
            [PokerCardSuit.Spade] = _black,
        };
}

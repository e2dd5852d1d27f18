/*
 * Draws card faces and backs as vector art behind ICardRenderer. The base class clips to a rounded
 * rectangle and paints the face shell. It then draws the rank, a small suit and a large suit in an
 * 80-by-112 design space scaled to the target size, colouring each with the subclass's brush for
 * that suit. Backs are handed to the shared back renderer. The two-colour subclass fills the brush
 * table.
 */
using Avalonia;
using Avalonia.Media;
using Avalonia.Media.Immutable;

namespace Belrirel.AvaloniaControls;

public abstract class VectorCardRendererBase : ICardRenderer
{
    /// <summary>
    /// Must hold every suit passed to RenderFront, because the indexer throws KeyNotFoundException
    /// for a missing suit.
    /// </summary>
    protected abstract IReadOnlyDictionary<PokerCardSuit, IBrush> SuitBrushes { get; }
public void RenderFront(DrawingContext context, string rank, PokerCardSuit suit,
        PokerCardSize size, double width, double height, double? cornerRadius = null)
    {
        var radius = cornerRadius ?? CardArtShell.FaceCornerRadius(width);
        var bounds = new RoundedRect(new Rect(0, 0, width, height), radius, radius);
        using (context.PushClip(bounds))
        {
            CardArtShell.DrawFace(context, width, height, radius);
            var brush = SuitBrushes[suit];
            using (context.PushTransform(Matrix.CreateScale(width / 80.0, height / 112.0)))
            {
                // An unknown rank draws no rank glyph, but both suit shapes are still drawn.
                if (CardArtGeometry.TryGetRank(rank, out var rankGeometry))
                {
                    context.DrawGeometry(brush, null, rankGeometry);
                }
                // Ranks missing from the offset table leave miniX at 0, so the small suit stays
                // unshifted.
                CardArtPaths.MiniSuitOffsetX.TryGetValue(rank, out var miniX);
                using (context.PushTransform(Matrix.CreateTranslation(miniX, 0)))
                {
                    context.DrawGeometry(brush, null, CardArtGeometry.MiniSuit(suit));
                }
                context.DrawGeometry(brush, null, CardArtGeometry.Suit(suit));
            }
        }
    }

    public void RenderBack(DrawingContext context, PokerCardSize size,
        double width, double height, double? cornerRadius = null) =>
        BelrirelCardBackRenderer.Render(context, size, width, height, cornerRadius);
}

/// <summary>
/// Classic two-color: red hearts and diamonds, black spades and clubs.
/// </summary>
public sealed class TwoColorCardRenderer : VectorCardRendererBase
{
    private static readonly IBrush _black = new ImmutableSolidColorBrush(Color.Parse("#060506"));
    private static readonly IBrush _red = new ImmutableSolidColorBrush(Color.Parse("#DF2E36"));

    public TwoColorCardRenderer()
    {
        // The getter-only override can only be set in the constructor. The brushes are static and
        // shared by every instance.
        SuitBrushes = new Dictionary<PokerCardSuit, IBrush>
        {
            [PokerCardSuit.Club] = _black,
            [PokerCardSuit.Spade] = _black,
            [PokerCardSuit.Heart] = _red,
            [PokerCardSuit.Diamond] = _red
        };
    }

    protected override IReadOnlyDictionary<PokerCardSuit, IBrush> SuitBrushes { get; }
}

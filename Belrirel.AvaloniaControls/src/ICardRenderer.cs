/*
 * Contract for drawing a card face from rank, suit and size, or a card back, into a DrawingContext
 * at the given dimensions, with an optional corner radius.
 */
using Avalonia.Media;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// Abstraction for rendering playing cards.
/// </summary>
public interface ICardRenderer
{
    void RenderFront(DrawingContext context, string rank, PokerCardSuit suit, PokerCardSize size, double width, double height, double? cornerRadius = null);

    void RenderBack(DrawingContext context, PokerCardSize size, double width, double height, double? cornerRadius = null);
}

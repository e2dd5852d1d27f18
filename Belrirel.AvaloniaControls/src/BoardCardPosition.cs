/*
 * Positions a control as one of five board cards on a Canvas, laid out in a row around a shared
 * center point. Setting any of the three attached properties hooks the control's SizeChanged
 * event, then sets the control's width, height and Canvas offsets. Each later size change
 * recomputes them. Nothing is placed until all three values are set and the index lies in 0–4.
 */
using Avalonia;
using Avalonia.Controls;
using System;

namespace Belrirel.AvaloniaControls;

public class BoardCardPosition
{
    public static readonly AttachedProperty<Point?> BoardCardsCenterProperty =
        AvaloniaProperty.RegisterAttached<Canvas, Control, Point?>("BoardCardsCenter");

    public static readonly AttachedProperty<PokerCardSize?> CardSizeProperty =
        AvaloniaProperty.RegisterAttached<Canvas, Control, PokerCardSize?>("CardSize");

    public static readonly AttachedProperty<int?> BoardCardIndexProperty =
        AvaloniaProperty.RegisterAttached<Canvas, Control, int?>("BoardCardIndex");

    public static void SetBoardCardsCenter(Control obj, Point? value)
    {
        obj.SetValue(BoardCardsCenterProperty, value);
    }

    public static Point? GetBoardCardsCenter(Control obj)
    {
        return obj.GetValue(BoardCardsCenterProperty);
    }

    public static void SetCardSize(Control obj, PokerCardSize? value)
    {
        obj.SetValue(CardSizeProperty, value);
    }

    public static PokerCardSize? GetCardSize(Control obj)
    {
        return obj.GetValue(CardSizeProperty);
    }

    public static void SetBoardCardIndex(Control obj, int? value)
    {
        obj.SetValue(BoardCardIndexProperty, value);
    }

    public static int? GetBoardCardIndex(Control obj)
    {
        return obj.GetValue(BoardCardIndexProperty);
    }

    /// <summary>
    /// A change to any of the three properties, on any control, goes to PropertyAttached.
    /// </summary>
    static BoardCardPosition()
    {
        BoardCardsCenterProperty.Changed.Subscribe(PropertyAttached);
        CardSizeProperty.Changed.Subscribe(PropertyAttached);
        BoardCardIndexProperty.Changed.Subscribe(PropertyAttached);
    }

    private static void PropertyAttached(AvaloniaPropertyChangedEventArgs e)
    {
        if (e.Sender is Control element)
        {
            // Removing before adding keeps a single handler, even though each of the three
            // properties reaches this path.
            element.SizeChanged -= OnElementSizeChanged;
            element.SizeChanged += OnElementSizeChanged;
            UpdatePosition(element);
        }
    }

    private static void OnElementSizeChanged(object? sender, SizeChangedEventArgs e)
    {
        if (sender is Control element)
        {
            UpdatePosition(element);
        }
    }

    private static void UpdatePosition(Control element)
    {
        var boardCardsCenter = GetBoardCardsCenter(element);
        var cardSize = GetCardSize(element);
        var boardCardIndex = GetBoardCardIndex(element);

        // If any value is missing or the index is outside 0–4, the control's current size and
        // position stay as they are.
        if (!boardCardsCenter.HasValue || !cardSize.HasValue || !boardCardIndex.HasValue ||
            boardCardIndex < 0 || boardCardIndex > 4)
        {
            return;
        }

        var size = PokerCardSizes.Size[cardSize.Value];
        // Medium cards are spaced 8 units apart; every other size uses 4.
        var gap = cardSize.HasValue && cardSize.Value == PokerCardSize.Medium ? 8 : 4;

        element.Width = size.X;
        element.Height = size.Y;

        // This is the card's offset in slots from the middle card: index 2 is centered, 0 and 1
        // sit to its left, and 3 and 4 to its right. Example: with card width 60, gap 4 and center
        // X 300, index 2 gets left 270. Index 0 has offset 2, so left = 270 - 2*64 = 142. Index 4
        // has offset -2, giving 398.
        double index = 2 - boardCardIndex.Value;

        // The int casts truncate toward zero, so offsets land on whole units.
        var left = (int)(boardCardsCenter.Value.X - (size.X / 2));
        var top = (int)(boardCardsCenter.Value.Y - (size.Y / 2));

        left -= (int)(index * (size.X + gap));

        Canvas.SetLeft(element, left);
        Canvas.SetTop(element, top);
    }
}

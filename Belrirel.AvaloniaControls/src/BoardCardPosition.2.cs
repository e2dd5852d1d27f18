/*
 * Attached properties place a control on a Canvas as one of five board cards lying side by side
 * around a center point. Setting any of the three properties hooks the control's SizeChanged event
 * and repositions it at once. Later size changes reposition it again. Each placement needs all
 * three values set and an index from 0 to 4. It then gives the control its width and height from
 * PokerCardSizes and sets Canvas Left and Top.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Reactive;

namespace Belrirel.AvaloniaControls
{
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
        /// Class-wide change subscriptions, so every control on which one of these properties
        /// changes gets wired up, including when a value is cleared to null.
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
                // Removing before adding keeps a single SizeChanged subscription however many
                // times the properties change.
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

            // A missing value or an index outside 0–4 leaves the control's size and position as
            // they were.
            if (boardCardsCenter is null ||
                cardSize is null ||
                boardCardIndex is null ||
                boardCardIndex is < 0 or > 4)
            {
                return;
            }

            var size = PokerCardSizes.Size[cardSize.Value];
            // Board-sized cards sit 8 px apart and every other card size sits 4 px apart.
            var gap = cardSize is PokerCardSize.Board ? 8 : 4; // px

            element.Width = size.X;
            element.Height = size.Y;

            // Index 2 is centered, and each step away shifts one card width plus gap. With center
            // (500, 300), size 60×80 and Board gap 8, y = 260 and the centered x = 470. Index 0
            // lands at 470 - 2·68 = 334, and index 4 at 470 + 136 = 606.
            var normalizedFromCenter = 2 - boardCardIndex.Value;
            int x = (int)(boardCardsCenter.Value.X - size.X / 2);
            int y = (int)(boardCardsCenter.Value.Y - size.Y / 2);
            x -= (int)(normalizedFromCenter * (size.X + gap));

            Canvas.SetLeft(element, x);
            Canvas.SetTop(element, y);
        }
    }
}

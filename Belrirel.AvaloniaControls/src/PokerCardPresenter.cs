using Avalonia.Layout;
using Poker;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// A row of face-up cards. <see cref="Cards"/> takes either a card string ("AsKd7h") or a
/// collection of two-character cards.
/// </summary>
public class PokerCardPresenter : StackPanel
{
    public static readonly StyledProperty<object?> CardsProperty =
        AvaloniaProperty.Register<PokerCardPresenter, object?>(nameof(Cards));

    public static readonly StyledProperty<PokerCardSize> PokerCardSizeProperty =
        AvaloniaProperty.Register<PokerCardPresenter, PokerCardSize>(nameof(PokerCardSize), PokerCardSize.Normal);

    public static readonly StyledProperty<double> ItemSpacingProperty =
        AvaloniaProperty.Register<PokerCardPresenter, double>(nameof(ItemSpacing));

    static PokerCardPresenter()
    {
        OrientationProperty.OverrideDefaultValue<PokerCardPresenter>(Orientation.Horizontal);
        CardsProperty.Changed.AddClassHandler<PokerCardPresenter>((presenter, _) => presenter.Rebuild());
        PokerCardSizeProperty.Changed.AddClassHandler<PokerCardPresenter>((presenter, _) => presenter.Rebuild());
        ItemSpacingProperty.Changed.AddClassHandler<PokerCardPresenter>((presenter, e) => presenter.Spacing = (double)e.NewValue!);
    }

    public object? Cards { get => GetValue(CardsProperty); set => SetValue(CardsProperty, value); }

    public PokerCardSize PokerCardSize { get => GetValue(PokerCardSizeProperty); set => SetValue(PokerCardSizeProperty, value); }

    public double ItemSpacing { get => GetValue(ItemSpacingProperty); set => SetValue(ItemSpacingProperty, value); }

    private void Rebuild()
    {
        IEnumerable<string> cards = Cards switch
        {
            string text => PokerHelper.GetCardsFromString(text),
            IEnumerable<string> list => list,
            _ => []
        };

        Children.Clear();
        foreach (var card in cards)
        {
            Children.Add(new PokerCard { Card = card, PokerCardSize = PokerCardSize, IsShowingCards = true });
        }
    }
}

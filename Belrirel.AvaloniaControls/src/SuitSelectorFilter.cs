using Poker;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// Walks the hand order and keeps the hands the suit toggles permit:
///   - a pair is kept when either of its suits is marked on either card
///   - a suited combo is kept when its suit is marked as suited
///   - an offsuit combo is kept when its first suit is marked on the top card
///     or its second suit on the bottom card
/// </summary>
public static class SuitSelectorFilter
{
    /// <summary>
    /// Returns hands in HandOrder sequence; with every toggle off the list is empty, and a suit
    /// character outside c, d, h and s never matches.
    /// </summary>
    public static List<string> Filter(SuitSelectorState state)
    {
        List<string> hands = new List<string>();
        foreach (string hand in PokerHelper.HandOrder)
        {
            // Each hand reads rank, suit, rank, suit, so indexes 1 and 3 are the two suits and 0
            // and 2 the ranks.
            char topSuit = hand[1];
            char bottomSuit = hand[3];
            // For a pair either card can be the top one, so all four checks count; an offsuit
            // combo checks its first suit only against the top toggles and its second only against
            // the bottom toggles.
            bool keep = hand[0] == hand[2]
                ? IsTopCardSuitSelected(state, topSuit) || IsTopCardSuitSelected(state, bottomSuit) ||
                  IsBottomCardSuitSelected(state, topSuit) || IsBottomCardSuitSelected(state, bottomSuit)
                : topSuit == bottomSuit
                    ? IsSuitedSuitSelected(state, topSuit)
                    : IsTopCardSuitSelected(state, topSuit) || IsBottomCardSuitSelected(state, bottomSuit);
            if (keep)
            {
                hands.Add(hand);
            }
        }

        return hands;
    }

    private static bool IsSuitedSuitSelected(SuitSelectorState state, char suit) => suit switch
    {
        'c' => state.HasSuitedClubs,
        'd' => state.HasSuitedDiamonds,
        'h' => state.HasSuitedHearts,
        's' => state.HasSuitedSpades,
        _ => false
    };

    private static bool IsTopCardSuitSelected(SuitSelectorState state, char suit) => suit switch
    {
        'c' => state.HasTopCardClub,
        'd' => state.HasTopCardDiamond,
        'h' => state.HasTopCardHeart,
        's' => state.HasTopCardSpade,
        _ => false
    };

    private static bool IsBottomCardSuitSelected(SuitSelectorState state, char suit) => suit switch
    {
        'c' => state.HasBottomCardClub,
        'd' => state.HasBottomCardDiamond,
        'h' => state.HasBottomCardHeart,
        's' => state.HasBottomCardSpade,
        _ => false
    };
}

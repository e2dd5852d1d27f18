namespace Poker.HandEvaluation;

/// <summary>
/// Evaluates five to seven cards written as one string, such as "AhKdQs7c2h". The result is a
/// Rank value: lower is stronger, 1 is a royal flush.
/// </summary>
public static class Eval
{
    public static int EvalString(string hand)
    {
        Card[] cards = Card.Cards(hand);
        Span<int> suitMasks = stackalloc int[4];
        Span<int> suitCounts = stackalloc int[4];
        int key = 0;
        foreach (Card card in cards)
        {
            int rank = card.Id / 4, suit = card.Id % 4;
            key += Hashtable7.Pow5[rank];
            suitMasks[suit] |= 1 << rank;
            suitCounts[suit]++;
        }

        // Five or more cards of one suit among seven leave no room for a full house or quads, so
        // the flush table alone decides.
        for (int suit = 0; suit < 4; suit++)
            if (suitCounts[suit] >= 5)
                return Hashtable7.Flush[suitMasks[suit]];
        return Hashtable7.NoFlush[key];
    }

    public static int Eval5String(string hand) => EvalString(hand);
}

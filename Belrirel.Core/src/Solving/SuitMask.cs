using Poker;

namespace Belrirel.Core.Solving;

/// <summary>
/// A mask from a "public" suit convention (arbitrary \ temporary) to an "internal" convention (deterministic \ permanent) which affects only flops.
/// </summary>
public class SuitMask
{
    /// <summary>
    /// Starts true and Generate sets it back to true only when both flops match after
    /// normalisation.
    /// </summary>
    public bool IsMaskNotNeeded { get; internal set; } = true;

    private static readonly char[] _suits = ['c', 'd', 'h', 's'];
    private static readonly char[] _ranks = ['2', '3', '4', '5', '6', '7', '8', '9', 'T', 'J', 'Q', 'K', 'A'];

    private readonly Dictionary<char, char> _publicMapping = [];
    private readonly Dictionary<char, char> _internalMapping = [];

    /// <summary>
    /// Generates a mask that maps suits from the public_flop spectrum to the internal_flop spectrum.
    /// </summary>
    /// <param name="internalFlop">The target internal</param>
    /// <param name="publicFlop"></param>
    /// <returns>A mask instance that can be used to convert cards between the internal and public representations.</returns>
    public static SuitMask Generate(string internalFlop, string publicFlop)
    {
        // The suit loop reads both flops at the same indexes, so unequal lengths would misalign or
        // overrun them.
        if (internalFlop.Length != publicFlop.Length)
            throw new ArgumentException("Flops must be of equal length");

        var mask = new SuitMask();
        mask._publicMapping.Clear();
        mask._internalMapping.Clear();

        // Both flops go through the same sorting and reordering, so cards of equal rank end up at
        // the same positions.
        internalFlop = string.Join("", PokerHelper.SortCards(internalFlop));
        publicFlop = string.Join("", PokerHelper.SortCards(publicFlop));

        var internalList = PokerHelper.GetCardsFromString(internalFlop);
        var publicList = PokerHelper.GetCardsFromString(publicFlop);

        // Expects exactly three cards. For example, 2c2d3c becomes 2d2c3c and 2c4d4c becomes
        // 2c4c4d, putting the paired card whose suit matches the unpaired card next to it.
        internalFlop = OrderBySuitsIfPairedAndTwoToned(internalList);  //  This is a special consideration concerning a weird case in which a flop is paired and has two suits. In this case, we will put the paired cards such that the suit of the middle card is different from the other two, hopefully getting us a more stable mask.
        publicFlop = OrderBySuitsIfPairedAndTwoToned(publicList);

		mask.IsMaskNotNeeded = false;

        // All four suits are already mapped here, so the loop below adds nothing and the mask
        // stays an identity.
        if (internalFlop == publicFlop)  //  Then, the boards themselves are the same, so need not bother at all. The edge case handling of 4-suited decks still applies.
        {
            mask.IsMaskNotNeeded = true;
            mask.AddMapping('s', 's');
            mask.AddMapping('h', 'h');
            mask.AddMapping('d', 'd');
            mask.AddMapping('c', 'c');
        }

        // We need to map each flop card suit uniquely.
        for (int i = 1; i < internalFlop.Length; i += 2)  //  It runs 2 by 2, looking at the suits, but starting from 1, because we are sure the ranks are the same now.
        {
            var internalSuit = internalFlop[i];  //  This might already be paired in a previous iteration of the loop.
            var publicSuit = publicFlop[i];  //  Ditto.

            // Both checks keep the mapping one-to-one. A suit repeated on the flop is mapped once,
            // on its first appearance.
            if (!mask._publicMapping.ContainsKey(internalSuit) && !mask._internalMapping.ContainsKey(publicSuit))
				mask.AddMapping(internalSuit, publicSuit);
        }

        // Infer remaining mappings
        mask.InferRemainingSuits();

        return mask;
    }

    /// <summary>
    /// Boards that are not both paired and two-toned, including trips and monotone boards, come
    /// back in their sorted order unchanged.
    /// </summary>
    private static string OrderBySuitsIfPairedAndTwoToned(List<string> cards)
    {
        var ranks = cards.Select(c => c[0]).ToList();
		var suits = cards.Select(c => c[1]).ToList();

        // Counting exactly two excludes trips. Checking the first two ranks is enough to find any
        // pair among three cards.
        var isPaired = ranks.Count(r => r == ranks[0]) == 2 || ranks.Count(r => r == ranks[1]) == 2;
        var isTwoToned = suits.Count(s => s == suits[0]) == 2 || suits.Count(s => s == suits[1]) == 2;

        if (!isPaired || !isTwoToned)
            return string.Join("", cards);

        if (ranks[0] == ranks[1])  //  '223' types of boards.
        {
            if (suits[1] != suits[2])  //  In these cases, swap the first two cards.
                cards = [cards[1], cards[0], cards[2]];
        }

        else if (ranks[1] == ranks[2])  //  224 types of boards.
        {
            if (suits[0] != suits[1])  //  In these cases, put the second card to the end.
                cards = [cards[0], cards[2], cards[1]];
        }

        return string.Join("", cards);
    }

    /// <summary>
    /// Keys of _publicMapping are the suits passed as "from" (the internal flop's), and
    /// _internalMapping holds the inverse.
    /// </summary>
    private void AddMapping(char from, char to)
    {
        _publicMapping[from] = to;
        _internalMapping[to] = from;
    }

    /// <summary>
    /// A suit with no mapping comes back unchanged.
    /// </summary>
    private char MapSuit(char suit)
    {
        return _publicMapping.GetValueOrDefault(suit, suit);
    }

    private char ReverseMapSuit(char suit)
    {
        return _internalMapping.GetValueOrDefault(suit, suit);
    }

    /// <summary>
    /// Leftover suits are paired in c, d, h, s order. For example, after c→s, d→h, h→d, the
    /// remaining s maps to c.
    /// </summary>
    private void InferRemainingSuits()
    {
        var unmappedPublicSuits = _suits.Except(_publicMapping.Keys).ToList();
        var unmappedInternalSuits = _suits.Except(_publicMapping.Values).ToList();

        // Every AddMapping uses up one suit on each side, so a mismatch means the mapping stopped
        // being one-to-one.
        if (unmappedPublicSuits.Count != unmappedInternalSuits.Count)
            throw new InvalidOperationException("Inconsistent number of unmapped suits");

        for (int i = 0; i < unmappedPublicSuits.Count; i++)
        {
            AddMapping(unmappedPublicSuits[i], unmappedInternalSuits[i]);
        }
    }

    public string ToPublicCards(IEnumerable<string> cards)
    {
        return ToPublicCards(string.Join("", cards).AsSpan());
    }

    public string ToPublicCards(ReadOnlySpan<char> cards)
    {
        // Empty input is returned as is. The null and empty checks in ToInternalCards do the same
        // there.
        if (cards.Length == 0) return cards.ToString();

        var result = new char[cards.Length];

        for (int i = 0; i < cards.Length; i++)
        {
            // A character counts as a suit only at an odd index right after a rank, so separators
            // and other text are copied through. The odd-index test comes first, which keeps i - 1
            // from going negative.
            if (i % 2 == 1 && _ranks.Contains(cards[i - 1]))
            {
                result[i] = MapSuit(cards[i]);  //  It is a suit.
            }
            else
            {
                result[i] = cards[i];
            }
        }

        var s = new string(result);

        // Remapping suits can change the sort order, so only the first three cards are re-sorted.
        // Any turn or river cards keep their positions.
        if (s.Length >= 6)
        {
            var flop = PokerHelper.GetCardsFromString(s);
            var orderedFlop = PokerHelper.SortCards(flop.Take(3));
            flop[0] = orderedFlop[0];
            flop[1] = orderedFlop[1];
            flop[2] = orderedFlop[2];

            s = string.Join("", flop);
        }

        return s;
    }

    public string ToInternalCards(IEnumerable<string> cards)
    {
        return ToInternalCards(string.Join("", cards));
    }

    public string ToInternalCards(string cards)
    {
        if (string.IsNullOrEmpty(cards)) return cards;

        var result = new char[cards.Length];

        for (int i = 0; i < cards.Length; i++)
        {
            if (i % 2 == 1 && _ranks.Contains(cards[i - 1]))
            {
                result[i] = ReverseMapSuit(cards[i]);  //  It is a suit.
            }
            else
            {
                result[i] = cards[i];
            }
        }

        var s = new string(result);

        if (s.Length >= 6)
        {
            var flop = PokerHelper.GetCardsFromString(s);
            var orderedFlop = PokerHelper.SortCards(flop.Take(3));
            flop[0] = orderedFlop[0];
            flop[1] = orderedFlop[1];
            flop[2] = orderedFlop[2];

            s = string.Join("", flop);
        }

        return s;
    }

    /// <summary>
    /// Only ':'-separated segments that match CARD_REGEX are remapped. The other segments and the
    /// segment count stay the same.
    /// </summary>
    public string ToPublicNodeId(string nodeId)
    {
        var parts = nodeId.Split(':');
        var publicParts = new List<string>();

        foreach (var part in parts)
        {
            var s = part;

            if (PokerHelper.CARD_REGEX.IsMatch(part))
                s = ToPublicCards(part.AsSpan());

            publicParts.Add(s);
        }

        return string.Join(":", publicParts);
    }

    public string ToInternalNodeId(string nodeId)
    {
        var parts = nodeId.Split(':');
        var internalParts = new List<string>();

        foreach (var part in parts)
        {
            var s = part;

            if (PokerHelper.CARD_REGEX.IsMatch(part))
                s = ToInternalCards(part);

            internalParts.Add(s);
        }

        return string.Join(":", internalParts);
    }
}

/*
 * Translates suits between an internal flop and an equivalent public flop, so that cards and node
 * ids can move from one suit naming to the other. Generate brings both flops into a canonical
 * order and pairs their suits position by position. It then pairs the leftover suits to complete a
 * one-to-one map over all four suits. ToPublicCards and ToPublicNodeId apply the map forward, and
 * ToInternalCards and ToInternalNodeId apply its reverse; afterwards both re-sort the first three
 * cards so that the flop stays ordered.
 */
using Poker;

namespace Belrirel.Core.Solving;

public class SuitMask
{
    /// <summary>
    /// For a mask from Generate, this is true only when both canonical flops are identical and the
    /// map is the identity.
    /// </summary>
    public bool IsMaskNotNeeded { get; internal set; } = true;
    /// <summary>
    /// Maps internal suit to public suit; _internalMapping holds the same pairs reversed.
    /// </summary>
    private readonly Dictionary<char, char> _publicMapping = [];
    private readonly Dictionary<char, char> _internalMapping = [];
    private static readonly char[] _suits = ['c', 'd', 'h', 's'];
    private static readonly char[] _ranks = ['2', '3', '4', '5', '6', '7', '8', '9', 'T', 'J', 'Q', 'K', 'A'];

    public static SuitMask Generate(string internalFlop, string publicFlop)
    {

        // Only the lengths are compared; both strings must hold whole cards of two characters
        // each.
        if (internalFlop.Length != publicFlop.Length)
        {
            throw new ArgumentException("Flops must be of equal length");
        }

        var mask = new SuitMask();
        mask._publicMapping.Clear();
        mask._internalMapping.Clear();

        internalFlop = string.Join("", PokerHelper.SortCards(internalFlop));
        publicFlop = string.Join("", PokerHelper.SortCards(publicFlop));

        var intFlopCards = PokerHelper.GetCardsFromString(internalFlop);
        var pubFlopCards = PokerHelper.GetCardsFromString(publicFlop);

        // A paired, two-toned flop can be written in two suit orders. Fixing one order lets equal
        // boards compare equal and line up their suits at matching positions.
        internalFlop = OrderBySuitsIfPairedAndTwoToned(intFlopCards);
        publicFlop = OrderBySuitsIfPairedAndTwoToned(pubFlopCards);

        mask.IsMaskNotNeeded = false;
        if (internalFlop == publicFlop)
        {
            mask.IsMaskNotNeeded = true;
            // If the suits match, nothing to map
            mask.AddMapping('s', 's');
            mask.AddMapping('h', 'h');
            mask.AddMapping('d', 'd');
            mask.AddMapping('c', 'c');
        }

        // Odd offsets are the suit characters. A pair is added only if neither side is already
        // mapped, which keeps the map one-to-one. Example: internal 'AhKd7c' against public
        // 'AsKh7d' maps h to s, d to h and c to d.
        for (int i = 1; i < internalFlop.Length; i += 2)
        {
            char intSuit = internalFlop[i];
            char pubSuit = publicFlop[i];

            if (!mask._publicMapping.ContainsKey(intSuit) && !mask._internalMapping.ContainsKey(pubSuit))
            {
                mask.AddMapping(intSuit, pubSuit);
            }
        }

        // Completing the example, the unused source s meets the unused target c, so s maps to c.
        mask.InferRemainingSuits();

        return mask;
    }

    private static string OrderBySuitsIfPairedAndTwoToned(List<string> cards)
    {
        var ranks = cards.Select(c => c[0]).ToList();
        var suits = cards.Select(c => c[1]).ToList();

        bool isPaired = ranks.Count(r => r == ranks[0]) == 2 || ranks.Count(r => r == ranks[1]) == 2;
        bool isTwoToned = suits.Count(s => s == suits[0]) == 2 || suits.Count(s => s == suits[1]) == 2;

        if (!isPaired || !isTwoToned)
        {
            return string.Join("", cards);
        }

        // The paired card that shares the kicker's suit is moved next to the kicker. Examples: Kh
        // Kc Th becomes Kc Kh Th, and Ah Kc Kh becomes Ah Kh Kc.
        if (ranks[0] == ranks[1] && suits[1] != suits[2])
        {
            cards = [cards[1], cards[0], cards[2]];
        }
        else if (ranks[1] == ranks[2] && suits[0] != suits[1])
        {
            cards = [cards[0], cards[2], cards[1]];
        }

        return string.Join("", cards);
    }

    /// <summary>
    /// Writes both directions together so that MapSuit and ReverseMapSuit remain inverse lookups.
    /// </summary>
    private void AddMapping(char from, char to)
    {
        //mask from -> to
        _publicMapping[from] = to;
        _internalMapping[to] = from;
    }

    /// <summary>
    /// A suit with no entry is returned unchanged; the same holds for ReverseMapSuit.
    /// </summary>
    private char MapSuit(char suit)
    {
        return _publicMapping.GetValueOrDefault(suit, suit);
    }

    private char ReverseMapSuit(char suit)
    {
        return _internalMapping.GetValueOrDefault(suit, suit);
    }

    private void InferRemainingSuits()
    {
        // Lists suits not yet used as a source and suits not yet used as a target, each in c, d,
        // h, s order, then pairs them by position.
        var unmappedPublicSuits = _suits.Except(_publicMapping.Keys).ToList();
        var unmappedInternalSuits = _suits.Except(_publicMapping.Values).ToList();

        if (unmappedPublicSuits.Count != unmappedInternalSuits.Count)
        {
            throw new InvalidOperationException("Inconsistent number of unmapped suits");
        }

        for (int i = 0; i < unmappedPublicSuits.Count; i++)
        {
            AddMapping(unmappedPublicSuits[i], unmappedInternalSuits[i]);
        }
    }



    //internal to public
    public string ToPublicCards(IEnumerable<string> cards)
    {
        string joined = string.Join("", cards);
        return ToPublicCards(joined.AsSpan());
    }

    public string ToPublicCards(ReadOnlySpan<char> cards)
    {
        // Empty input comes back as an empty string.
        if (cards.Length == 0)
        {
            return cards.ToString();
        }

        char[] public_mapped = new char[cards.Length];

        for (int i = 0; i < cards.Length; i++)
        {
            // A character is treated as a suit only at an odd offset directly after a rank
            // character, so input must start on a card boundary; any other text passes through
            // unchanged.
            if (i % 2 == 1 && _ranks.Contains(cards[i - 1]))
            {
                public_mapped[i] = MapSuit(cards[i]);
            }
            else
            {
                public_mapped[i] = cards[i];
            }
        }

        string asString = new(public_mapped);

        // Mapping can change how the suits sort, so the first three cards are re-sorted by
        // PokerHelper and the later cards are left in place.
        if (asString.Length >= 6)
        {
            //preserve order in (maybe) flopboard (was unnecessarily rearranged due to card parsing)
            var cardsFrom = PokerHelper.GetCardsFromString(asString);

            var sortedFlop = PokerHelper.SortCards(cardsFrom.Take(3));

            cardsFrom[0] = sortedFlop[0];
            cardsFrom[1] = sortedFlop[1];
            cardsFrom[2] = sortedFlop[2];

            asString = string.Join("", cardsFrom);
        }

        return asString;
    }

    //public to internal
    public string ToInternalCards(IEnumerable<string> cards)
    {
        return ToInternalCards(string.Join("", cards));
    }

    public string ToInternalCards(string cards)
    {
        // Null or empty input is returned as given.
        if (string.IsNullOrEmpty(cards))
        {
            return cards;
        }

        char[] internalMapped = new char[cards.Length];

        for (int i = 0; i < cards.Length; i++)
        {
            if (i % 2 == 1 && _ranks.Contains(cards[i - 1]))
            {
                internalMapped[i] = ReverseMapSuit(cards[i]);
            }
            else
            {
                internalMapped[i] = cards[i];
            }
        }

        string asString = new(internalMapped);

        if (asString.Length >= 6)
        {
            //preserve order in (maybe) flopboard (was unnecessarily rearranged due to card parsing)
            var cardsFrom = PokerHelper.GetCardsFromString(asString);

            var sortedFlop = PokerHelper.SortCards(cardsFrom.Take(3));

            cardsFrom[0] = sortedFlop[0];
            cardsFrom[1] = sortedFlop[1];
            cardsFrom[2] = sortedFlop[2];

            asString = string.Join("", cardsFrom);
        }

        return asString;
    }

    public string ToPublicNodeId(string nodeId)
    {
        //Example 2 card flop id: KTKc:b1.5:b5.5:b11.5:c:c:c:b13.349:c:c
        //collect flops etc, replace suits
        string[] split = nodeId.Split(':');

        List<string> result = [];

        foreach (var entry in split)
        {
            string entry_local = entry;

            // Only tokens matching PokerHelper.CARD_REGEX are translated; action tokens such as
            // 'b1.5' or 'c' keep their text.
            if (PokerHelper.CARD_REGEX.IsMatch(entry))
            {
                entry_local = ToPublicCards(entry);
            }

            result.Add(entry_local);
        }

        return string.Join(':', result);
    }

    public string ToInternalNodeId(string nodeId)
    {
        //Example 2 card flop id: KTKc:b1.5:b5.5:b11.5:c:c:c:b13.349:c:c
        //collect flops etc, replace suits
        string[] split = nodeId.Split(':');

        List<string> result = [];

        foreach (var entry in split)
        {
            string entry_local = entry;

            // Walks the tokens the same way as ToPublicNodeId, but uses the reverse map.
            if (PokerHelper.CARD_REGEX.IsMatch(entry))
            {
                entry_local = ToInternalCards(entry);
            }

            result.Add(entry_local);
        }

        return string.Join(':', result);
    }
}

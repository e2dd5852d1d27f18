using Poker;
using Poker.Enums;

namespace Belrirel.Core.Utilities;

/// <summary>
/// Holds a two-way suit translation between a stored flop and the flop shown to the player, so one
/// stored solution can serve every suit variant of the same board.
/// </summary>
public class SuitMask
{
    // Maps internal suits to public suits
    private readonly Dictionary<char, char> _publicMapping = new();

    // Maps public suits to internal suits (reverse mapping)
    private readonly Dictionary<char, char> _internalMapping = new();
    public SuitMask()
    {
        
    }

    public bool IsMaskNotNeeded { get; internal set; } = false;



    /// <summary>
    /// Both flops must contain the same cards up to suits; the mapping pairs suits position by
    /// position after both are put into the same canonical order.
    /// </summary>
    public static SuitMask Generate(string internalFlop, string publicFlop)
    {
        // Equal length is the only shape check made here; flops of the same length but with
        // different ranks still produce a mapping.
        if (internalFlop.Length != publicFlop.Length)
        {
            throw new ArgumentException("Flops must be of equal length");
        }

        var mask = new SuitMask();
        mask._publicMapping.Clear(); // Initialize for this new mask instance
        mask._internalMapping.Clear(); // Initialize here

        // Sort both flops
        internalFlop = string.Join("", PokerHelper.SortCards(internalFlop));
        publicFlop = string.Join("", PokerHelper.SortCards(publicFlop));

        var internalFlopCards = PokerHelper.GetCardsFromString(internalFlop);
        var publicFlopCards = PokerHelper.GetCardsFromString(publicFlop);


        // Sorting alone can leave the paired card of a two-tone board in a different slot on each
        // side, which would pair the wrong suits.
        internalFlop = OrderBySuitsIfPairedAndTwoToned(internalFlopCards);
        publicFlop = OrderBySuitsIfPairedAndTwoToned(publicFlopCards);


        // check for identical
        if (internalFlop == publicFlop)
        {
            // Identity entries are added before the loop, so the loop's ContainsKey checks skip
            // every pair and the mask maps each suit to itself.
            mask.IsMaskNotNeeded = true;

            mask.AddMapping('s', 's');
            mask.AddMapping('h', 'h');
            mask.AddMapping('d', 'd');
            mask.AddMapping('c', 'c');
        }

        // Iterate through both flops to build the mapping
        for (int i = 1; i < internalFlop.Length; i += 2)
        {
            char internalSuit = internalFlop[i];
            char publicSuit = publicFlop[i];

            // A suit already mapped on either side is skipped, so a suit repeated on the flop
            // keeps its first pairing and the mapping stays one to one.
            if (!mask._publicMapping.ContainsKey(internalSuit) && !mask._internalMapping.ContainsKey(publicSuit))
            {
                // Add mapping for matched suits
                mask.AddMapping(internalSuit, publicSuit);
            }
        }

        // Complete the mapping with any remaining unmapped suits
        mask.InferRemainingSuits();

        return mask;
    }

    /// <summary>
    /// If the flop is paired and two tone, place the two cards of the same suit in the last postion.
    /// </summary>
    /// <param name="cards"></param>
    /// <returns></returns>
    private static string OrderBySuitsIfPairedAndTwoToned(List<string> cards)
    {
        // Expects exactly three two-character cards; indexes 0 to 2 are read directly.
        var ranks = cards.Select(c => c[0]).ToList();
        var suits = cards.Select(c => c[1]).ToList();

        // Checking cards 0 and 1 is enough for three cards: any pair includes one of them.
        bool isPaired = ranks.Count(r => r == ranks[0]) == 2 || ranks.Count(r => r == ranks[1]) == 2;
        bool isTwoTone = suits.Count(s => s == suits[0]) == 2 || suits.Count(s => s == suits[1]) == 2;

        if (!(isPaired && isTwoTone))
        {
            return string.Join("", cards); // Return unchanged for non-paired or rainbow flops
        }

        // Example: pair on cards 0 and 1 where cards 1 and 2 differ in suit, so card 0 shares a
        // suit with card 2; swapping cards 0 and 1 moves that matched-suit pair to the end.
        if (ranks[0] == ranks[1] && suits[1] != suits[2]) //move suitted pair to the last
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
    /// Writes both directions at once so MapSuit and ReverseMapSuit stay inverses of each other.
    /// </summary>
    private void AddMapping(char from, char to)
    {
        _publicMapping[from] = to;
        _internalMapping[to] = from;
    }

    /// <summary>
    /// Characters with no mapping pass through unchanged.
    /// </summary>
    private char MapSuit(char suit) => _publicMapping.GetValueOrDefault(suit, suit);

    private char ReverseMapSuit(char suit) => _internalMapping.GetValueOrDefault(suit, suit);

    /// <summary>
    /// Pairs leftover suits in c, d, h, s order. Example: with s→h and h→s mapped, c→c and d→d are
    /// added.
    /// </summary>
    private void InferRemainingSuits()
    {
        var unmappedSuits = _suits.Except(_publicMapping.Keys).ToList();
        var unmappedInternalSuits = _suits.Except(_publicMapping.Values).ToList();

        // The counts always match while mappings stay one to one; the check guards that invariant.
        if (unmappedSuits.Count != unmappedInternalSuits.Count)
        {
            throw new InvalidOperationException("Inconsistent number of unmapped suits");
        }

        for (int i = 0; i < unmappedSuits.Count; i++)
        {
            AddMapping(unmappedSuits[i], unmappedInternalSuits[i]);
        }
    }


    private static readonly char[] _suits = { 'c', 'd', 'h', 's' };

    private static readonly char[] _ranks = { '2', '3', '4', '5', '6', '7', '8', '9', 'T', 'J', 'Q', 'K', 'A' };

    public string ToPublicCards(IEnumerable<string> cards)
    {
        return ToPublicCards(string.Join("", cards));
    }

    public string ToPublicCards(ReadOnlySpan<char> cards)
    {
        if (cards.Length == 0)
            return cards.ToString();

        // Create new array of same length
        char[] result = new char[cards.Length];

        // Copy and modify chars at odd positions if they're suits
        for (int i = 0; i < cards.Length; i++)
        {
            // Check if this is a suit position (odd index) and previous char is a rank
            if (i % 2 == 1 && _ranks.Contains(cards[i - 1]))
            {
                result[i] = MapSuit(cards[i]);
            }
            else
            {
                result[i] = cards[i];
            }
        }

        var fullCardsString = new string(result);

        // ensure flops are properly ordered

        if (fullCardsString.Length >= 6)
        {
            var fullCards = PokerHelper.GetCardsFromString(fullCardsString);

            var flop = fullCards.Take(3);

            var sortedFlop = PokerHelper.SortCards(flop);

            fullCards[0] = sortedFlop[0];
            fullCards[1] = sortedFlop[1];
            fullCards[2] = sortedFlop[2];

            fullCardsString = string.Join("", fullCards);
        }

        return fullCardsString;
    }

    public string ToInternalCards(IEnumerable<string> cards)
    {
        return ToInternalCards(string.Join("", cards));
    }

    public string ToInternalCards(string cards)
    {
        if (string.IsNullOrEmpty(cards))
            return cards;   

        // Create new array of same length
        char[] result = new char[cards.Length];

        // Copy and modify chars at odd positions if they're suits
        for (int i = 0; i < cards.Length; i++)
        {
            // Check if this is a suit position (odd index) and previous char is a rank
            if (i % 2 == 1 && _ranks.Contains(cards[i - 1]))
            {
                result[i] = ReverseMapSuit(cards[i]);
            }
            else
            {
                result[i] = cards[i];
            }
        }

        var fullCardsString = new string(result);

        // ensure flops are properly ordered

        if(fullCardsString.Length >= 6)
        {
            var fullCards = PokerHelper.GetCardsFromString(fullCardsString);

            var flop = fullCards.Take(3);

            var sortedFlop = PokerHelper.SortCards(flop);

            fullCards[0] = sortedFlop[0];
            fullCards[1] = sortedFlop[1];
            fullCards[2] = sortedFlop[2];

            fullCardsString = string.Join("", fullCards);
        }

        return fullCardsString;
    }

    /// <summary>
    /// Only colon-separated parts that match the card pattern are translated; every other token is
    /// kept verbatim.
    /// </summary>
    public string ToPublicNodeId(string nodeId)
    {
        string[] split = nodeId.Split(':');

        var newList = new List<string>();

        foreach (string item in split)
        {
            string curitem = item;

            if (PokerHelper.CARD_REGEX.IsMatch(item))
            {
                curitem = ToPublicCards(item);
            }

            newList.Add(curitem);
        }

        string value = string.Join(":", newList);

        return value;
    }

    public string ToInternalNodeId(string nodeId)
    {
        string[] split = nodeId.Split(':');

        var newList = new List<string>();

        foreach (string item in split)
        {
            string curitem = item;

            if (PokerHelper.CARD_REGEX.IsMatch(item))
            {
                curitem = ToInternalCards(item);
            }

            newList.Add(curitem);
        }

        string value = string.Join(":", newList);

        return value;
    }
}

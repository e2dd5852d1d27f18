/*
 * Packs a two-character card such as "Ah" into one byte as rank times four plus suit, and unpacks
 * it for display. Example: 'A' is 12 and 'h' is 2, so Id = 12*4+2 = 50. ToString gives 50/4 = 12 →
 * 'A' and 50%4 = 2 → 'h'. Input may be either case; the output suit is lowercase.
 */
using System;
using System.Collections.Generic;

namespace Poker.HandEvaluation
{
    public class Card
    {

        private static readonly Dictionary<char, byte> _rankMap = new()
        {
            { '2', 0 }, { '3', 1 }, { '4', 2 }, { '5', 3 }, { '6', 4 }, { '7', 5 }, { '8', 6 }, { '9', 7 },
            { 'T', 8 }, { 'J', 9 }, { 'Q', 10 }, { 'K', 11 }, { 'A', 12 },
            { 't', 8 }, { 'j', 9 }, { 'q', 10 }, { 'k', 11 }, { 'a', 12 }
        };

        private static readonly Dictionary<char, byte> _suitMap = new()
        {
            { 'C', 0 }, { 'D', 1 }, { 'H', 2 }, { 'S', 3 },
            { 'c', 0 }, { 'd', 1 }, { 'h', 2 }, { 's', 3 }
        };

        private static readonly char[] _rankReverseArray = ['2', '3', '4', '5', '6', '7', '8', '9', 'T', 'J', 'Q', 'K', 'A'];
        private static readonly char[] _suitReverseArray = ['c', 'd', 'h', 's'];
        
        /// <summary>
        /// Ranges 0 to 51; the rank is Id / 4 and the suit is Id % 4.
        /// </summary>
        public readonly byte Id;

        public Card(string name)
        {
            Id = (byte)(_rankMap[name[0]] * 4 + _suitMap[name[1]]);
        }

        public Card(ReadOnlySpan<char> name)
        {
            Id = (byte)(_rankMap[name[0]] * 4 + _suitMap[name[1]]);
        }

        public static Card[] Cards(ReadOnlySpan<char> hand)
        {
            // Reads consecutive two-character pairs; a trailing odd character is ignored, matching
            // the array length hand.Length / 2.
            Card[] cards = new Card[hand.Length / 2];
            for (int i = 0; i + 1 < hand.Length; i += 2)
            {
                cards[i / 2] = new Card(hand.Slice(i, 2));
            }
            return cards;
        }

        private char DescribeRank()
        {
            return _rankReverseArray[Id / 4];
        }

        private char DescribeSuit()
        {
            return _suitReverseArray[Id % 4];
        }

        public override string ToString()
        {
            return new string([DescribeRank(), DescribeSuit()]);
        }
    }

}

/*
 * Classifies every two-card starting hand against one board into a made-hand value and a draw
 * value. GetHandValues evaluates the board once: its exact rank on the river, otherwise the
 * weakest rank any runout can reach. It also precomputes the board's rank order and single ranks,
 * then runs GetMadeHandValue and GetDrawHandValue for each combo in parallel. The made-hand result
 * feeds the draw check, which stops early once two pair or better is made. Every comparison here
 * treats a lower Eval rank value as a stronger hand.
 */
using Poker.Enums;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using static Poker.HandEvaluation.Rank;

namespace Poker.HandEvaluation
{
    /// <summary>
    /// Holds the per-combo results of BoardEvaluator.GetHandValues, keyed by hand string; combos
    /// that collide with the board are included too.
    /// </summary>
    public class HandValues
    {
        public HandValues(Dictionary<string, MadeHandValue> madeHandValues, Dictionary<string, DrawHandValue> drawHandValues)
        {
            MadeHandValues = madeHandValues;
            DrawHandValues = drawHandValues;
        }

        /// <summary>
        /// Dictionary with the value of the hand with the given board in each hole card combo.
        /// </summary>
        public Dictionary<string, MadeHandValue> MadeHandValues { get; init; }
        /// <summary>
        /// Draw classification per combo key; combos sharing a card with the board hold NotInRange.
        /// </summary>
        public Dictionary<string, DrawHandValue> DrawHandValues { get; init; }
    }

    public static class BoardEvaluator
    {
        /// <summary>
        /// Maps rank characters in either case to 0 (two) through 12 (ace), so ranks compare
        /// numerically.
        /// </summary>
        private static readonly Dictionary<char, byte> _rankMap = new() { { '2', 0 }, { '3', 1 }, { '4', 2 }, { '5', 3 }, { '6', 4 }, { '7', 5 }, { '8', 6 }, { '9', 7 }, { 'T', 8 }, { 'J', 9 }, { 'Q', 10 }, { 'K', 11 }, { 'A', 12 }, { 't', 8 }, { 'j', 9 }, { 'q', 10 }, { 'k', 11 }, { 'a', 12 } };

        /// <summary>
        /// Tries every unseen card, and a card counts as an out only if the new hand beats the
        /// board alone, improves on the current hand and is a Straight. Only straight outs are
        /// counted; flush draws come from HasFlushDraw. Example: an open-ended draw finds two ranks
        /// times four suits, 8 outs, giving StraightDraw8Outs. A count other than 4 or 8 falls back
        /// to NoDraw.
        /// </summary>
        private static DrawHandValue GetDrawHandValue(string board, List<string> boardCards, string handString, List<string> handCards, MadeHandValue oldMadeHandValue)
        {
            int boardLength = boardCards.Count;
            // A complete river board has no cards to come, so no draw exists.
            if (boardLength == PokerHelper.RIVER_BOARD_CARD_COUNT)
                return DrawHandValue.NoDraw;

            // Unseen cards are the full deck minus the board and both hole cards.
            HashSet<string> deck = [.. PokerHelper.GetNewDeck()];
            for(int i = 0;  i < boardLength; i++)
                deck.Remove(boardCards[i]);
            deck.Remove(handCards[0]);
            deck.Remove(handCards[1]);

            char[] handSuits = [handCards[0][1], handCards[1][1]];
            char[] boardSuits = new char[boardLength];
            for(int i = 0; i < boardLength; i++)
                boardSuits[i] = boardCards[i][1];

            bool hasFlushDraw = HasFlushDraw(handSuits, boardSuits);

            //check for two card combos
            int oldHandRankValue = Eval.EvalString(handString + board);
            // With two pair or better (at or beyond TwoPair in MadeHandValue order), straight outs
            // are not counted and only the flush-draw flag decides.
            if (oldMadeHandValue >= MadeHandValue.TwoPair)
            {
                //we know we have at least 1 flush out if we have a made two pair
                if (hasFlushDraw)
                    return DrawHandValue.FlushDraw;
                else
                    return DrawHandValue.NoDraw;
            }
            int outCards = 0;

            //store here so we don't create new object in loop
            StringBuilder boardBuilder = new(board);
            // Each loop turn appends one two-character card to both builders and trims it off
            // again, so they return to board and board+hand for the next card.
            StringBuilder fullBuilder = new(board + handString);

            foreach (string card in deck)
            {
                boardBuilder.Append(card);
                fullBuilder.Append(card);
                int runoutRankValue = int.MaxValue;
                // Board-only evaluation happens only when board plus card reaches five cards. On a
                // three-card board runoutRankValue stays at int.MaxValue, the weakest value, so
                // the next check never skips.
                if (boardLength >= 4)
                    runoutRankValue = Eval.EvalString(boardBuilder.ToString());
                int handRankValue = Eval.EvalString(fullBuilder.ToString());
                boardBuilder.Length -= 2;
                fullBuilder.Length -= 2;

                // Skips cards where the board alone is at least as strong as the hand, since the
                // hole cards would not play.
                if (runoutRankValue <= handRankValue)
                    continue;
                if (oldHandRankValue <= handRankValue)
                    continue;
                if (GetCategory(handRankValue) != Category.Straight)
                    continue;

                outCards++;
            }

            if (outCards == 0)
            {
                if (hasFlushDraw)
                    return DrawHandValue.FlushDraw;
                else
                    return DrawHandValue.NoDraw;
            }

            // Any straight outs together with a flush draw give ComboDraw, whatever the out count.
            if (hasFlushDraw)
                return DrawHandValue.ComboDraw;

            DrawHandValue drawHandValue = outCards switch
            {
                4 => DrawHandValue.StraightDraw4Outs,
                8 => DrawHandValue.StraightDraw8Outs,
                _ => DrawHandValue.NoDraw
            };
            return drawHandValue;
        }

        /// <summary>
        /// Suited hole cards need exactly two board cards of that suit, and offsuit cards need
        /// exactly three board cards of one hole card's suit. Example: Ah Kd with three hearts on
        /// board is true; with four hearts the count is not three, so it is false.
        /// </summary>
        private static bool HasFlushDraw(char[] handSuits, char[] boardSuits)
        {
            if (handSuits[0] == handSuits[1])
                return boardSuits.Count(s => s == handSuits[0]) == 2;
            return boardSuits.Count(s => s == handSuits[0]) == 3 || boardSuits.Count(s => s == handSuits[1]) == 3;
        }

        /// <summary>
        /// On the river boardRankValue is the board's own value; on flop or turn it is the weakest
        /// runout, so each hand is measured against the worst the board can be.
        /// </summary>
        public static HandValues GetHandValues(string board)
        {
            ConcurrentDictionary<string, MadeHandValue> madeHandValues = new();
            ConcurrentDictionary<string, DrawHandValue> drawHandValues = new();
            List<string> boardCards = PokerHelper.GetCardsFromString(board);
            IList<string> orderedBoardCards = PokerHelper.SortCards(boardCards);
            // Rank characters at the two ends of the SortCards order, used as the highest and
            // lowest board ranks.
            char highestBoardCard = orderedBoardCards[0][0];
            char lowestBoardCard = orderedBoardCards[^1][0];
            string boardRanks = GetSortedBoardRanks(boardCards);
            int boardRankValue = boardCards.Count == PokerHelper.RIVER_BOARD_CARD_COUNT ? Eval.Eval5String(board) : GetWorstRunoutRank(board);
            string boardRankDescription = DescribeRank(boardRankValue);
            // Ranks that appear once on the board, highest first, with null for missing positions.
            var (firstUniqueCard, secondUniqueCard, thirdUniqueCard, fourthUniqueCard, fifthUniqueCard) = GetUniqueCardsByRank(boardRanks);

            //for each hand (combos[hand]), check for hands
            _ = Parallel.For(0, PokerHelper.TWO_CARD_HANDS_COUNT, i =>
            {
                // Iterations run concurrently and write into the concurrent dictionaries, one key
                // per combo.
                string hand = PokerHelper.HandOrder[i];
                List<string> handCards = PokerHelper.GetCardsFromString(hand);

                // A combo sharing a card with the board cannot be dealt, so it is stored as
                // Nothing and NotInRange and skipped.
                if (handCards.Any(card => boardCards.Contains(card)))
                {
                    madeHandValues[hand] = MadeHandValue.Nothing;
                    drawHandValues[hand] = DrawHandValue.NotInRange;
                    return;
                }

                int boardWithHandRankValue = Eval.EvalString(hand + board);
                MadeHandValue madeHandValue = GetMadeHandValue(hand, boardWithHandRankValue, boardRankValue, boardRankDescription, boardRanks, highestBoardCard, lowestBoardCard, firstUniqueCard, secondUniqueCard, thirdUniqueCard, fourthUniqueCard, fifthUniqueCard);

                madeHandValues[hand] = madeHandValue;
                // The draw check receives the made value so it can stop early on two pair or
                // better.
                DrawHandValue drawHandValue = GetDrawHandValue(board, boardCards, hand, handCards, madeHandValue);
                drawHandValues[hand] = drawHandValue;
            });

            // Rebuilds the results in HandOrder sequence instead of the order the parallel
            // iterations finished.
            List<KeyValuePair<string, MadeHandValue>> sortedMadeHands = PokerHelper.HandOrder
                .Where(hand => madeHandValues.ContainsKey(hand))
                .Select(hand => new KeyValuePair<string, MadeHandValue>(hand, madeHandValues[hand]))
                .ToList();

            List<KeyValuePair<string, DrawHandValue>> sortedDrawHands = PokerHelper.HandOrder
                .Where(hand => drawHandValues.ContainsKey(hand))
                .Select(hand => new KeyValuePair<string, DrawHandValue>(hand, drawHandValues[hand]))
                .ToList();

            return new HandValues(sortedMadeHands.ToDictionary(kvp => kvp.Key, kvp => kvp.Value), sortedDrawHands.ToDictionary(kvp => kvp.Key, kvp => kvp.Value));
        }

        /// <summary>
        /// Orders board ranks by frequency, then by rank, both descending. Example: 7h Ac 7d has
        /// frequencies 7:2 and A:1, giving "77A". Kc 9d Kh 9s ties on frequency, so the higher rank
        /// leads: "KK99".
        /// </summary>
        private static string GetSortedBoardRanks(List<string> boardCards)
        {
            List<char> boardRanks = [.. boardCards.Select(c => c[0])];

            var frequencyMap = boardRanks.GroupBy(card => card).ToDictionary(group => group.Key, group => group.Count());

            boardRanks.Sort((card1, card2) =>
            {
                int freqComparison = frequencyMap[card1].CompareTo(frequencyMap[card2]);
                if (freqComparison != 0)
                    return -freqComparison;
                return _rankMap[card2].CompareTo(_rankMap[card1]);
            });

            return new string(boardRanks.ToArray());
        }

        /// <summary>
        /// Collects ranks occurring exactly once, sorts them high to low and returns the first
        /// five, padded with null. Example: "77A" yields (A, null, null, null, null) because the
        /// sevens are paired.
        /// </summary>
        private static (char?, char?, char?, char?, char?) GetUniqueCardsByRank(string boardRanks)
        {
            List<char> singleCards = new();
            Dictionary<char, int> rankFrequency = [];

            foreach (char rank in boardRanks)
            {
                if (rankFrequency.ContainsKey(rank))
                    rankFrequency[rank]++;
                else
                    rankFrequency[rank] = 1;
            }

            foreach (var entry in rankFrequency)
            {
                if (entry.Value == 1)
                    singleCards.Add(entry.Key);
            }

            singleCards.Sort((a, b) => _rankMap[b].CompareTo(_rankMap[a]));

            char? firstUniqueCard = singleCards.Count > 0 ? singleCards[0] : null;
            char? secondUniqueCard = singleCards.Count > 1 ? singleCards[1] : null;
            char? thirdUniqueCard = singleCards.Count > 2 ? singleCards[2] : null;
            char? fourthUniqueCard = singleCards.Count > 3 ? singleCards[3] : null;
            char? fifthUniqueCard = singleCards.Count > 4 ? singleCards[4] : null;

            return (firstUniqueCard, secondUniqueCard, thirdUniqueCard, fourthUniqueCard, fifthUniqueCard);
        }

        /// <summary>
        /// hand is a four-character combo such as "AhKd", so hand[0] and hand[2] are the two hole
        /// ranks throughout. Checks run from the strongest category down and the first match wins.
        /// That makes the order of the pair tests matter: overpair is tested before top pair, and
        /// under pair before second pair.
        /// </summary>
        private static MadeHandValue GetMadeHandValue(ReadOnlySpan<char> hand, int boardWithHandRankValue, int boardRankValue, string boardRankDescription, string boardRanks, char highestBoardCard, char lowestBoardCard, char? firstUniqueCard, char? secondUniqueCard, char? thirdUniqueCard, char? fourthUniqueCard, char? fifthUniqueCard)
        {
            //hand categories match, we need to check for edge cases
            if(boardWithHandRankValue == boardRankValue)
            {
                // Equal rank values mean the hole cards add nothing over the board.
                return MadeHandValue.Nothing;
            }

            string boardWithHandRankDescription = DescribeRank(boardWithHandRankValue);
            string boardShort = DescribeRankShort(boardRankValue);
            string boardWithHandShort = DescribeRankShort(boardWithHandRankValue);

            // Same description with a different value means the hand stays in the board's
            // category. It then earns AceHigh or KingHigh only if its short description gains an A
            // or K that the board's lacked.
            if (boardWithHandRankDescription == boardRankDescription)
            {
                //straight ace check
                if (boardShort.All(r => r != 'A') && boardWithHandShort.Any(r => r == 'A'))
                    return MadeHandValue.AceHigh;

                //straight king check
                if (boardShort.All(r => r != 'K') && boardWithHandShort.Any(r => r == 'K'))
                    return MadeHandValue.KingHigh;

                return MadeHandValue.Nothing;
            }

            Category categoryWithHand = GetCategory(boardWithHandRankValue);
            //flush or straight or better than trips for sure
            if (categoryWithHand <= Category.ThreeOfAKind)
            {
                // Example: Qs Jd on Qh Qc 4s gives Trips because the hole ranks differ, while 4h
                // 4d on Qh 7c 4s gives Set from the pocket pair.
                if(categoryWithHand == Category.ThreeOfAKind)
                {
                    if (hand[0] != hand[2])
                        return MadeHandValue.Trips;
                    else
                        return MadeHandValue.Set;
                }

                if (categoryWithHand == Category.Straight)
                    return MadeHandValue.Straight;

                if (categoryWithHand == Category.Flush)
                    return MadeHandValue.Flush;

                if (categoryWithHand == Category.FullHouse)
                    return MadeHandValue.FullHouse;

                if (categoryWithHand == Category.FourOfAKind)
                    return MadeHandValue.Quads;

                if (categoryWithHand == Category.StraightFlush)
                    return MadeHandValue.StraightFlush;
            }

            if (IsTwoPair(categoryWithHand, hand, boardWithHandShort, boardRanks))
                return MadeHandValue.TwoPair;

            if (IsOverPair(categoryWithHand, hand, highestBoardCard))
                return MadeHandValue.OverPair;

            if (IsTopPair(hand, highestBoardCard, firstUniqueCard))
                return MadeHandValue.TopPair;

            if (IsUnderPair(hand, highestBoardCard, lowestBoardCard))
                return MadeHandValue.UnderPair;

            // Pair positions below the top count every distinct board rank, paired or not.
            var (firstDistinctRank, secondDistinctRank, thirdDistinctRank, fourthDistinctRank, fifthDistinctRank) = GetUniqueCardsByRank(new string(boardRanks.Distinct().ToArray()));

            if (IsSecondPair(hand, highestBoardCard, firstDistinctRank, secondDistinctRank))
                return MadeHandValue.SecondPair;

            if (IsThirdPair(hand, highestBoardCard, firstDistinctRank, secondDistinctRank, thirdDistinctRank))
                return MadeHandValue.ThirdPair;

            if (IsLowPair(hand, lowestBoardCard, fourthDistinctRank, fifthDistinctRank))
                return MadeHandValue.LowPair;

            // Reached only when nothing paired; IsAceHigh and IsKingHigh look only at hand[0], the
            // first hole rank.
            if (IsAceHigh(categoryWithHand, hand))
                return MadeHandValue.AceHigh;

            if (IsKingHigh(categoryWithHand, hand))
                return MadeHandValue.KingHigh;

            return MadeHandValue.Nothing;
        }

        /// <summary>
        /// True only when the combined hand is high card and the first hole rank is K.
        /// </summary>
        private static bool IsKingHigh(Category handCat, ReadOnlySpan<char> hand)
        {
            if (handCat == Category.HighCard &&
                    hand[0] == 'K')
                return true;
            return false;
        }

        private static bool IsAceHigh(Category handCat, ReadOnlySpan<char> hand)
            => (handCat == Category.HighCard && hand[0] == 'A');

        /// <summary>
        /// A hole card matching the fourth or fifth distinct board rank counts, as does a pocket
        /// pair below the lowest board rank. Example: 2c 2d on K 9 5 has no fourth or fifth rank,
        /// and 2 &lt; 5 passes the last test.
        /// </summary>
        private static bool IsLowPair(ReadOnlySpan<char> hand, char lowestBoardCard, char? fourthUniqueCard, char? fifthUniqueCard)
        {
            if (fourthUniqueCard is not null && hand.Contains(fourthUniqueCard.Value))
                return true;

            if (fifthUniqueCard is not null && hand.Contains(fifthUniqueCard.Value))
                return true;

            if (hand[0] == hand[2] && _rankMap[hand[0]] < _rankMap[lowestBoardCard])
                return true;

            return false;
        }

        /// <summary>
        /// A pocket pair counts when it falls strictly between the first and second distinct ranks,
        /// if the first lies below highestBoardCard; otherwise it must fall between the second and
        /// third. An unpaired hand needs a hole card matching the second or the third rank, chosen
        /// by the same condition.
        /// </summary>
        private static bool IsThirdPair(ReadOnlySpan<char> hand, char highestBoardCard, char? firstUniqueCard, char? secondUniqueCard, char? thirdUniqueCard)
        {
            if (hand[0] == hand[2])
            {
                if (firstUniqueCard is not null && _rankMap[firstUniqueCard.Value] < _rankMap[highestBoardCard])
                {
                    if (secondUniqueCard is not null && _rankMap[hand[0]] < _rankMap[firstUniqueCard.Value] && _rankMap[hand[0]] > _rankMap[secondUniqueCard.Value])
                    {
                        return true;
                    }
                }
                else if (secondUniqueCard is not null && thirdUniqueCard is not null && _rankMap[hand[0]] < _rankMap[secondUniqueCard.Value] && _rankMap[hand[0]] > _rankMap[thirdUniqueCard.Value])
                {
                    return true;
                }
                return false;
            }
            else
            {
                if (firstUniqueCard is not null && _rankMap[firstUniqueCard.Value] < _rankMap[highestBoardCard])
                    return secondUniqueCard is not null && hand.Contains(secondUniqueCard.Value);
                return thirdUniqueCard is not null && hand.Contains(thirdUniqueCard.Value);
            }
        }

        /// <summary>
        /// Pocket pairs never count here. An unpaired hand needs a hole card matching the first
        /// distinct rank when that lies below highestBoardCard, otherwise the second.
        /// </summary>
        private static bool IsSecondPair(ReadOnlySpan<char> hand, char highestBoardCard, char? firstUniqueCard, char? secondUniqueCard)
        {
            if (hand[0] == hand[2])
                return false;

            if (firstUniqueCard is not null && _rankMap[firstUniqueCard.Value] < _rankMap[highestBoardCard])
                return hand.Contains(firstUniqueCard.Value);
            return secondUniqueCard is not null && hand.Contains(secondUniqueCard.Value);
        }

        /// <summary>
        /// Pocket pair strictly between the lowest and highest board ranks. Example: 8s 8d on K 5 3
        /// is true.
        /// </summary>
        private static bool IsUnderPair(ReadOnlySpan<char> hand, char highestBoardCard, char lowestBoardCard)
        {
            if (hand[0] != hand[2])
                return false;
            return _rankMap[hand[0]] < _rankMap[highestBoardCard] && _rankMap[hand[0]] > _rankMap[lowestBoardCard];
        }

        /// <summary>
        /// A paired top board rank is absent from the single-rank list, so it gives false;
        /// otherwise a hole card must match the top rank.
        /// </summary>
        private static bool IsTopPair(ReadOnlySpan<char> hand, char highestBoardCard, char? firstPairCard)
        {
            if (firstPairCard is null)
                return false;
            if (_rankMap[firstPairCard.Value] != _rankMap[highestBoardCard])
                return false;
            return hand.Contains(firstPairCard.Value);
        }

        /// <summary>
        /// Pocket pair above every board rank, limited to one- or two-pair categories; sets and
        /// better have already returned earlier.
        /// </summary>
        private static bool IsOverPair(Category handCat, ReadOnlySpan<char> hand, char highestBoardCard)
        {
            if (hand[0] != hand[2])
                return false;
            if (handCat != Category.OnePair && handCat != Category.TwoPair)
                return false;
            return _rankMap[hand[0]] > _rankMap[highestBoardCard];
        }

        /// <summary>
        /// Needs two pair from unpaired hole cards. Each hole rank must be one of the characters at
        /// indexes 0 and 2 of the short description and must also appear on the board. Example: Kd
        /// 9c on Ks 9h 4d passes.
        /// </summary>
        private static bool IsTwoPair(Category handCat, ReadOnlySpan<char> hand, ReadOnlySpan<char> handBoardRanks, ReadOnlySpan<char> boardRanks)
        {
            if (handCat != Category.TwoPair)
                return false;

            if (hand[0] == hand[2])
                return false;

            char firstRank = handBoardRanks[0];
            char secondRank = handBoardRanks[2];
            bool firstCardOnBoard = hand[0] == firstRank || hand[0] == secondRank;
            bool secondCardOnBoard = hand[2] == firstRank || hand[2] == secondRank;

            if (!firstCardOnBoard || !secondCardOnBoard)
                return false;

            if (hand[0] == hand[2])
                return false;

            bool drawToTwoPairOnSameRanks = hand[0] == firstRank && hand[2] == firstRank;
            bool drawToTwoPairOnDifferentRanks = hand[0] == secondRank && hand[2] == secondRank;
            if (drawToTwoPairOnSameRanks || drawToTwoPairOnDifferentRanks)
                return false;

            if (!boardRanks.Contains(hand[0]) || !boardRanks.Contains(hand[2]))
                return false;

            return true;
        }

        /// <summary>
        /// Returns the evaluated result from the worst possible hand. Does not evaluate the current runout.
        /// </summary>
        public static int GetWorstRunoutRank(string board)
        {
            // The deck without the board's cards is the pool of runout cards.
            List<string> possibleRunoutCards = PokerHelper.GetNewDeck();
            foreach (string card in PokerHelper.GetCardsFromString(board))
                possibleRunoutCards.Remove(card);

            // Keeps the maximum because larger rank values are weaker hands.
            int maxRunoutRank = 0;
            // An eight-character board is four cards, so one card completes five and 48 candidates
            // are tried. Otherwise each unordered pair with j > i is tried; a three-card board has
            // 49 choose 2 = 1176 runouts.
            if (board.Length == 8)
            {
                StringBuilder builder = new(board, board.Length + 2);
                foreach (string card in possibleRunoutCards)
                {
                    builder.Append(card);
                    int runoutRank = Eval.Eval5String(builder.ToString());
                    builder.Length -= 2;
                    if (runoutRank > maxRunoutRank)
                        maxRunoutRank = runoutRank;
                }
                return maxRunoutRank;
            }

            for (int i = 0; i < possibleRunoutCards.Count; i++)
            {
                StringBuilder builder = new(board, board.Length + 4);
                for (int j = i + 1; j < possibleRunoutCards.Count; j++)
                {
                    string firstCard = possibleRunoutCards[i];
                    string secondCard = possibleRunoutCards[j];
                    builder.Append(firstCard).Append(secondCard);
                    int runoutRank = Eval.Eval5String(builder.ToString());
                    builder.Length -= 4;
                    if (runoutRank > maxRunoutRank)
                        maxRunoutRank = runoutRank;
                }
            }
            return maxRunoutRank;
        }
    }
}

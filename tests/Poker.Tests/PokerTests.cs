using Poker.Enums;
using Poker.HandEvaluation;

namespace Poker.Tests;

public class PokerTests
{
    [Fact]
    public void EvaluatorRanksStrongerHandsLowerAndTiesEqual()
    {
        string[] strongestFirst =
        [
            "9h8h7h6h5h2c3d", // straight flush
            "KsKhKdKc2h",     // quads
            "QsQhQd2c2hAs",   // full house
            "Ah9h7h4h2hKdKs", // flush beats the pair of kings beside it
            "AsKdQhJcTs",     // broadway
            "Ac2d3h4s5c9d",   // wheel
            "7s7h7dAcKd",     // trips
            "AsAdKcKh7s7d",   // best two pair of three
            "AsAdKcQh9s",     // pair
            "AsKdQhJc9s",     // high card
        ];
        int[] ranks = [.. strongestFirst.Select(Eval.EvalString)];

        Assert.Equal(ranks.Order(), ranks);
        Assert.Equal(ranks.Length, ranks.Distinct().Count());
        Assert.Equal(Eval.EvalString("AsKdQhJcTs"), Eval.Eval5String("AcKhQsJdTh"));
        Assert.Equal(Category.Straight, Rank.GetCategory(ranks[5]));
        Assert.Equal("5432A", Rank.DescribeRankShort(ranks[5]));
        Assert.Equal("Aces and Kings", Rank.DescribeRank(ranks[7]));
    }

    [Fact]
    public void BoardEvaluatorClassifiesCombosOnFlopAndRiver()
    {
        HandValues flop = BoardEvaluator.GetHandValues("Kh7d2c");
        Assert.Equal(MadeHandValue.OverPair, flop.MadeHandValues["AsAd"]);
        Assert.Equal(MadeHandValue.TopPair, flop.MadeHandValues["KsQd"]);
        Assert.Equal(MadeHandValue.Set, flop.MadeHandValues["7s7h"]);
        Assert.Equal(MadeHandValue.TwoPair, flop.MadeHandValues["7s2s"]);
        Assert.Equal(MadeHandValue.AceHigh, flop.MadeHandValues["AdQc"]);
        Assert.Equal(DrawHandValue.NotInRange, flop.DrawHandValues["KsKh"]);

        HandValues draws = BoardEvaluator.GetHandValues("8h7d2h");
        Assert.Equal(DrawHandValue.StraightDraw8Outs, draws.DrawHandValues["6s5s"]);
        Assert.Equal(DrawHandValue.StraightDraw4Outs, draws.DrawHandValues["JsTh"]);
        Assert.Equal(DrawHandValue.ComboDraw, draws.DrawHandValues["6h5h"]);
        Assert.Equal(DrawHandValue.FlushDraw, draws.DrawHandValues["KhQh"]);

        HandValues river = BoardEvaluator.GetHandValues("Kh7d2c9s3h");
        Assert.Equal(MadeHandValue.LowPair, river.MadeHandValues["4s3s"]);
        Assert.Equal(DrawHandValue.NoDraw, river.DrawHandValues["JhTh"]);

        // The paired 7 still counts as a rank, so pairing the 2 is third pair.
        HandValues pairedMiddle = BoardEvaluator.GetHandValues("Kh7d7c2s");
        Assert.Equal(MadeHandValue.ThirdPair, pairedMiddle.MadeHandValues["3h2h"]);
    }

    [Fact]
    public void SimilarBoardKeepsTurnSuitOnPairedLowTwoToneFlop()
    {
        // The turn's diamond matches the lone suit of the flop, so it becomes the entry's lone spade.
        Assert.Equal("Kc5s5c2s", PokerHelper.GetSimilarBoardFromList(["Kh", "5h", "5d", "2d"], ["Kc5s5c"]));
    }

    [Fact]
    public void PositionsFollowStraddleAndPreflopOrder()
    {
        Assert.Equal(
            [AbsolutePosition.LJ, AbsolutePosition.HJ, AbsolutePosition.CO, AbsolutePosition.BTN, AbsolutePosition.SB, AbsolutePosition.BB],
            PokerHelper.GetAbsolutePositions(6));
        Assert.Equal(
            [AbsolutePosition.CO, AbsolutePosition.BTN, AbsolutePosition.SB, AbsolutePosition.BB, AbsolutePosition.LJ, AbsolutePosition.HJ],
            PokerHelper.GetAbsolutePositions(6, StraddleType.Double));

        // Seats below the dealer take the labels before the blinds; the seat after the dealer is SB.
        Dictionary<int, AbsolutePosition> seats = PokerHelper.GetAbsolutePositionsForSeats([1, 2, 3, 4, 5, 6], 3);
        Assert.Equal([AbsolutePosition.HJ, AbsolutePosition.CO, AbsolutePosition.BTN, AbsolutePosition.SB, AbsolutePosition.BB, AbsolutePosition.LJ],
            seats.OrderBy(s => s.Key).Select(s => s.Value));
        Assert.Equal(RelativePosition.OOP, PokerHelper.GetPlayerRelativePositionPostflop(AbsolutePosition.BB, [AbsolutePosition.SB, AbsolutePosition.BTN]));
    }
}

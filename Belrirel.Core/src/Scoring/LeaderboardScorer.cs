using System;
using System.Collections.Generic;
using System.Linq;
using Belrirel.Core.Extensions;
using Poker.Enums;

namespace Belrirel.Core.Scoring;

public record LeaderboardHandScore(double AccruedScore, double HandBonus, double VolumeMultiplier)
{
}

public record LeaderboardDecisionScore(double Score, DecisionRating Rating, bool HandStreakMet)
{
}

public static class LeaderboardScorer
{
	// Tune ---------------
	private const double _maxTimeToDecisionSeconds = 15;
	// ---------------

	private static bool _useTimeBonus = false;

	/// <summary>
	/// Maps player performance to a number that represents how impressive it is.
	///
	/// RatingMap[Player] = PerformanceScore
	///
	/// A player either got it right, or wrong.
	/// High performance streaks can be captured metrics algorithmically,
	/// if you get rated X in street 1, that's different than being rated X on the
	/// river.
	/// </summary>
	private static Dictionary<DecisionRating, double> _rngRatingMap = new Dictionary<DecisionRating, double>()
	{
		{ DecisionRating.Brilliant, 5.0 },
		{ DecisionRating.Best, 3.0 },
		{ DecisionRating.Good, 1.0 },
		{ DecisionRating.Inaccuracy, 0 },
		{ DecisionRating.Mistake, -1.0 },
		{ DecisionRating.Blunder, -2.0 },
		{ DecisionRating.Unrated, 0 },
	};

	private static Dictionary<DecisionRating, double> _rnglessRatingMap = new Dictionary<DecisionRating, double>()
	{
		{ DecisionRating.Excellent, 2.0 },
		{ DecisionRating.Good, 1.0 },
		{ DecisionRating.Inaccuracy, 0 },
		{ DecisionRating.Mistake, -1.0 },
		{ DecisionRating.Blunder, -2.0 },
		{ DecisionRating.Unrated, 0 },
	};

	/// <summary>
	/// Compute the overall score of a user given its accrued score after a session,
	/// and the count of hands played in that session.
	/// </summary>
	public static double ComputeOverallScore(LeaderboardHandScore score, int handsPlayed)
	{
		// handsPlayed is not used; volume is already folded into VolumeMultiplier.
		return score.AccruedScore * score.HandBonus * score.VolumeMultiplier;
	}

	/// <summary>
	/// Accrue a score for the player.
	///
	/// </summary>
	/// <param name="decisions">List of decisions that were made by the player during this hand</param>
	/// <param name="handsPlayed">How many hands they played total so far (volume multiplier decreases the more you play)</param>
	/// <returns>Returns the score for the hand</returns>
	public static LeaderboardHandScore ScoreHand(
		IEnumerable<SpotDecisionMetrics> decisions,
		int handsPlayed,
		double initialAccruedScore = 0)
	{
		var accruedScore = initialAccruedScore;
		var street = Street.Preflop;
		var handBonus = 1.0;
		var streakMet = true;

		foreach (var metric in decisions)
		{
			LeaderboardDecisionScore leaderboardScore;

			// A decision without a random number is rated on the rngless scale, which has no
			// Brilliant or Best entries.
			if (metric.RandomNumber is null)
			{
				leaderboardScore = ScoreDecisionWithoutRng(metric);
			}
			else
			{
				leaderboardScore = ScoreDecisionWithRng(metric);
			}

			var transformedCount = leaderboardScore.Score;
			var multiplier = 1.0;

			if (_useTimeBonus)
			{
				multiplier = CalculateTimeBonus(metric.TimeToDecision, TimeSpan.FromSeconds(_maxTimeToDecisionSeconds));
			}

			accruedScore += transformedCount * multiplier;
			street = metric.Street;
			// One decision that breaks the streak removes the bonus for the whole hand.
			streakMet = streakMet && leaderboardScore.HandStreakMet;
		}

		// Only the street of the last decision counts. With no decisions it stays Preflop, and an
		// empty streak still earns the 1.1 bonus.
		var topStreet = street switch
		{
			Street.Preflop => 1.0,
			Street.Flop => 2.0,
			Street.Turn => 3.0,
			Street.River => 5.0,
			_ => throw new InvalidOperationException("Invalid street encountered"),
		};

		if (streakMet)
		{
			// A hand whose every decision kept the streak gets 1.1 at preflop up to 1.5 on the
			// river.
			handBonus = 1 + (topStreet / 10.0);
		}

		var volumeMultiplier = CalculateVolumeMultiplier(handsPlayed);

		return new LeaderboardHandScore(
			AccruedScore: accruedScore,
			HandBonus: handBonus,
			VolumeMultiplier: volumeMultiplier);
	}

	public static LeaderboardDecisionScore ScoreDecisionWithRng(SpotDecisionMetrics metrics)
	{
		var rating = DecisionRater.Rate(metrics).Rating;

		var streakMet = rating is DecisionRating.Brilliant or DecisionRating.Best;

		// Throws if the rater returns a rating missing from the map, such as Excellent.
		return new LeaderboardDecisionScore(Score: _rngRatingMap[rating], Rating: rating, HandStreakMet: streakMet);
	}

	public static LeaderboardDecisionScore ScoreDecisionWithoutRng(SpotDecisionMetrics metrics)
	{
		var rating = DecisionRater.RateWithoutRng(metrics);

		// Good counts toward the streak only when the spot has neither a majority nor a minority
		// action.
		var streakMet =
			rating == DecisionRating.Excellent ||
			(
				metrics.HasMajorityAction == false &&
				metrics.HasMinorityAction == false &&
				rating == DecisionRating.Good
			);

		return new LeaderboardDecisionScore(Score: _rnglessRatingMap[rating], Rating: rating, HandStreakMet: streakMet);
	}

	private static double CalculateTimeBonus(TimeSpan timeToDecision, TimeSpan maxDecisionDuration)
	{
		// Deciding instantly gives a 1.1 multiplier, at or past the limit gives 1.0; at 6 of 15
		// seconds it is 1.06.
		var bonus = Math.Clamp((maxDecisionDuration - timeToDecision) / maxDecisionDuration, 0.0, 1.0);
		return 1.0 + (bonus / 10);
	}

	/// <summary>
	/// Logarithmic decay, at 100,000 hands played volume multiplier = 0.10
	/// </summary>
	/// <param name="handCount"></param>
	/// <returns></returns>
	private static double CalculateVolumeMultiplier(int handCount)
	{
		// Log of zero is negative infinity, so counts below one are raised to one, giving a
		// multiplier of exactly 1.0.
		handCount = Math.Max(handCount, 1);
		// Grows from 0 at one hand to 1 at 100,000 hands, so the multiplier falls from 1.0 to 0.1;
		// at 1,000 hands the fraction is 0.6^4 ≈ 0.13, giving about 0.88. Past 100,000 the result
		// keeps falling and reaches zero near 178,000 hands.
		var fraction = Math.Pow(Math.Log(handCount) / Math.Log(100_000), 4.0);
		return 1.0 - 0.9 * fraction;
	}
}

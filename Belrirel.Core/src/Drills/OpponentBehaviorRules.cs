/*
 * Adjusts an opponent's strategy, a list of weights that lines up by index with strategyOptions.
 * Apply first runs the selected preflop mode, then passes the result through
 * ApplyEnsureFirstHeroAction when EnsureFirstHeroAction is set. Each preflop rule acts only on
 * preflop nodes with exactly two active players and otherwise returns the input list as it is.
 * Masking zeroes the fold weight and rescales the rest to sum to 1. If no weight remains,
 * ForceMostPassiveNonFoldAction puts all weight on one check, call or smallest bet or raise.
 */
using Belrirel.Results;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;
using static Belrirel.Core.Drills.OpponentPreflopBehavior;

namespace Belrirel.Core.Drills;

public static partial class OpponentBehaviorRules
{
	// ========== Public entry ==========

	public static List<decimal> Apply(Node currentNode, List<PlayerActionOption> strategyOptions,
		List<decimal> overallStrategy, OpponentDrillBehavior behavior, OpponentBehaviorContext context)
	{
		// 1) preflop behavior mode
		overallStrategy = behavior.Preflop switch
		{
			Realistic => overallStrategy, // no-op: preflop remains realistic behavior preserved
			ReducedFolding => ApplyReducedFoldingDuringPreflop(currentNode, strategyOptions, overallStrategy,
				context.TableSize, context.StraddleType),
			ForcePreflopHeroDecision => ApplyForceHeroDecision(currentNode, strategyOptions, overallStrategy,
				context.TableSize, context.StraddleType),
			ForcePostflop => ApplyForcePostflop(currentNode, strategyOptions, overallStrategy,
				context.TableSize, context.StraddleType),
			_ => throw new ArgumentOutOfRangeException(nameof(behavior), behavior.Preflop,
				"Unhandled opponent preflop behavior rule")
		};

		// 2) first-hero-action enforcement
		if (behavior.EnsureFirstHeroAction)
		{
			// This runs on the list the preflop mode already changed, so it sees and builds on
			// that result.
			overallStrategy = ApplyEnsureFirstHeroAction(
				currentNode, strategyOptions, overallStrategy,
				context.TableSize, context.StraddleType, context.EndPoint, context.HeroActionsCount,
				context.PreflopSbInChips, context.PreflopBbInChips, context.Ante);
		}

		return overallStrategy;
	}

	public static List<decimal> ApplyForcePostflop(Node currentNode, List<PlayerActionOption> strategyOptions,
		List<decimal> overallStrategy, int tableSize, StraddleType straddleType)
	{
		var street = NodeId.GetStreet(currentNode.Id.AsSpan());
		if (street != Street.Preflop)
			return overallStrategy;

		var activePlayers = NodeId.GetActivePlayersAtNode(currentNode.Id, tableSize, straddleType);
		if (activePlayers.Count != 2)
			return overallStrategy;

		// In a heads-up preflop spot this removes folding. For example, fold 0.6, call 0.3 and
		// raise 0.1 become fold 0, call 0.75 and raise 0.25. A pure fold falls through to the
		// passive fallback.
		return MaskWithFallback(
			strategyOptions,
			overallStrategy,
			new[] { ActionType.Fold },
			ForceMostPassiveNonFoldAction);
	}

	public static List<decimal> ApplyForceHeroDecision(Node currentNode, List<PlayerActionOption> strategyOptions,
		List<decimal> overallStrategy, int tableSize, StraddleType straddleType)
	{
		var street = NodeId.GetStreet(currentNode.Id.AsSpan());
		if (street != Street.Preflop)
			return overallStrategy;

		var activePlayers = NodeId.GetActivePlayersAtNode(currentNode.Id, tableSize, straddleType);
		if (activePlayers.Count != 2)
			return overallStrategy;

		// A node with no acting position is left unchanged.
		if (currentNode.ActingPlayerPosition is not { } actingPlayer)
			return overallStrategy;

		var playersWithActions = NodeId.PlayersWithActions(currentNode.Id, tableSize, straddleType);
		// Once the acting player appears among players with actions, folding stays allowed; only a
		// first decision is masked.
		if (playersWithActions.Contains(actingPlayer))
			return overallStrategy;

		return MaskWithFallback(
			strategyOptions,
			overallStrategy,
			new[] { ActionType.Fold },
			ForceMostPassiveNonFoldAction);
	}

	public static List<decimal> ApplyReducedFoldingDuringPreflop(Node currentNode, List<PlayerActionOption> strategyOptions,
		List<decimal> overallStrategy, int tableSize, StraddleType straddleType)
	{
		// Keep behavior bounded and expected: reduce fold mass and reallocate non-fold.
		var street = NodeId.GetStreet(currentNode.Id.AsSpan());
		if (street != Street.Preflop)
			return overallStrategy;
		var activePlayers = NodeId.GetActivePlayersAtNode(currentNode.Id, tableSize, straddleType);
		if (activePlayers.Count != 2)
			return overallStrategy;

		var foldIndex = strategyOptions.FindIndex(o => o.PlayerAction.Type == ActionType.Fold);
		if (foldIndex == -1)
			return overallStrategy;

		// A fold weight of 0.05 or less is kept as it is.
		if (overallStrategy[foldIndex] <= 0.05m)
			return overallStrategy;

		// For example, fold 0.5, call 0.3 and raise 0.2 give foldReduction 0.45 and non-fold
		// weight 0.5. Call becomes 0.3+0.45*0.6=0.57, raise becomes 0.2+0.45*0.4=0.38, and fold
		// becomes 0.05, so the total is unchanged. keepFold is an absolute weight, not a share of
		// weightSum.
		var weightSum = overallStrategy.Sum();
		const decimal keepFold = 0.05m;
		var oldFold = overallStrategy[foldIndex];
		var foldReduction = oldFold - keepFold;
		var totalNonFoldWeight = weightSum - oldFold;
		// When fold holds all the weight, there is nothing to scale up, so a pure passive action
		// is forced instead.
		if (totalNonFoldWeight == 0)
			return ForceMostPassiveNonFoldAction(strategyOptions, overallStrategy);

		// Changes are made to a copy, so the caller's list is not modified.
		var updated = overallStrategy.ToList();
		updated[foldIndex] = keepFold;
		for (int i = 0; i < updated.Count; i++)
			if (i != foldIndex)
				updated[i] += foldReduction * (overallStrategy[i] / totalNonFoldWeight);
		return updated;
	}

	/// <summary>
	/// Takes the first check or call option. Failing that, it takes the bet or raise with the
	/// lowest amount, and on a tie OrderBy keeps the earliest. It returns a one-hot list, or the
	/// same original list when neither kind of option exists.
	/// </summary>
	public static List<decimal> ForceMostPassiveNonFoldAction(List<PlayerActionOption> strategyOptions, List<decimal> originalStrategy)
	{
		var idx = strategyOptions.FindIndex(o => o.PlayerAction.Type is ActionType.Check or ActionType.Call);
		if (idx == -1)
		{
			// Fallback: bet/raise sizing with lowest amount.
			idx = strategyOptions
				.Select((opt, i) => new { Option = opt, Index = i })
				.Where(x => x.Option.PlayerAction.Type is ActionType.Bet or ActionType.Raise)
				.OrderBy(x => x.Option.PlayerAction.Amount)
				.Select(x => x.Index)
				.DefaultIfEmpty(-1)
				.First();
		}

		if (idx == -1) return originalStrategy;

		var forced = new List<decimal>(originalStrategy.Count);

		for (int i = 0; i < originalStrategy.Count; i++)
			forced.Add(i == idx ? 1.0m : 0.0m);

		return forced;
	}

	/// <summary>
	/// FindIndex masks only the first option of each listed type. When none of the types is
	/// present, the same input instance is returned. The fallback receives the unmasked strategy.
	/// </summary>
	private static List<decimal> MaskWithFallback(
		List<PlayerActionOption> strategyOptions,
		List<decimal> overallStrategy,
		IReadOnlyList<ActionType> actionsToMask,
		Func<List<PlayerActionOption>, List<decimal>, List<decimal>> fallbackOnAllMasked)
	{
		List<decimal>? forcedMixed = null;
		foreach (var actionType in actionsToMask)
		{
			var index = strategyOptions.FindIndex(option => option.PlayerAction.Type == actionType);
			if (index == -1)
				continue;
			// The copy is made only when a masked option is found.
			forcedMixed ??= [.. overallStrategy];
			forcedMixed[index] = 0.0m;
		}

		if (forcedMixed == null)
			return overallStrategy;

		var sum = forcedMixed.Sum();
		// A zero sum means every remaining option had zero weight, so there is nothing to rescale.
		if (sum == 0.0m)
			return fallbackOnAllMasked(strategyOptions, overallStrategy);

		for (int i = 0; i < forcedMixed.Count; i++)
			forcedMixed[i] /= sum;

		return forcedMixed;
	}

	/// <summary>
	/// When allowZeroStrategy is true, a fully masked strategy becomes all zeros; otherwise the
	/// original weights are returned unchanged.
	/// </summary>
	internal static List<decimal> MaskActionsFromStrategy(
		List<PlayerActionOption> strategy, List<decimal> overallStrategy, List<ActionType> maskedActions,
		bool allowZeroStrategy)
		=> MaskWithFallback(strategy, overallStrategy, maskedActions,
			allowZeroStrategy
				? ((_, original) => Enumerable.Repeat(0.0m, original.Count).ToList())
				: ((_, original) => original));

	/// <summary>
	/// Returns true when NodeId.GetLastAction, given the blind, ante and straddle values, finds no
	/// last action for this node.
	/// </summary>
	private static bool IsFirstActionOnStreet(Node currentNode, int tableSize, StraddleType straddleType,
		float preflopSbInChips, float preflopBbInChips, float ante)
	{
		var lastAction = NodeId.GetLastAction(currentNode.Id.AsSpan(), tableSize, preflopSbInChips, preflopBbInChips, ante, straddleType);
		return lastAction == null;
	}
}

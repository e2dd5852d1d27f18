/*
 * Scores one drill submission against a solver strategy by reading the hero combo's EV and
 * frequency from each option, converting EVs to big blinds, and picking a reference option either
 * by random number or by highest frequency. It then derives accuracy and an EV gap and packs them
 * into SpotDecisionMetrics. DecisionRater rates these metrics, and the result is assembled into a
 * DrillGameActionEvaluation. The local lookup helpers throw when the hero combo is absent from any
 * option. SafeEvDiffBb absorbs decimal overflow and reports it through the optional callback.
 */
using Belrirel.Core.Drills;
using Belrirel.Core.Shared;
using Belrirel.Core.Solving;
using Belrirel.Ui.Features.Drills;
using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belrirel.Core.Scoring;

/// <summary>
/// Pure-compute scoring of one drill decision: given a solver strategy at the drill's current decision node and a (hero hand, ChosenOptionNodeId, RNG number) tuple, produce the full <see cref="DrillGameActionEvaluation"/> without instantiating a <see cref="DrillGame"/>.
/// </summary>
public static class DrillDecisionEvaluator
{
	/// <summary>
	/// Records emitted to <see cref="Evaluate"/>'s optional overflow callback when the EV-difference try/catch trips.
	/// </summary>
	public sealed record EvDiffOverflow(
		Exception Exception,
		string? NodeId,
		string ChosenActionLabel,
		float ChosenOptionFrequency,
		double Accuracy,
		float SolverEv,
		float ChosenEv);

	/// <summary>
	/// Evaluates one submission against a drill's solver strategy. Empty / hand-absent input throws.
	/// </summary>
	/// <param name="input">The drill's strategy + ChosenOptionNodeId + RandomNumber + RngMode + TimeToDecision + pot/stack context.</param>
	/// <param name="onEvDiffOverflow">Optional callback invoked when the EvDiff try/catch trips.</param>
	public static Output Evaluate(Input input, Action<EvDiffOverflow>? onEvDiffOverflow = null)
	{
		var heroHand = input.HeroHand;
		var nodeId = input.ChosenOptionNodeId;
		// Both modes draw on the random number; a mode without one would score by highest
		// frequency and leave accuracy null.
		var usesRng = input.RngMode is RngMode.LowerIsAggressive or RngMode.HigherIsAggressive;
		// Checked before any strategy work, so a missing random number fails fast with
		// ArgumentNullException instead of a null dereference at the later Value read.
		if (usesRng && input.RandomNumber is null)
		{
			throw new ArgumentNullException(nameof(input), $"RandomNumber is required when RngMode is {input.RngMode}.");
		}

		// The strategy is materialised once so that IndexOf gives stable positions. Every index
		// below (callIndex, playerChoice, perCombo[i]) refers to this list's order.
		var fullStrategy = input.Strategy.ToList();
		var betOptions = fullStrategy
			.Where(o => o.PlayerAction.Type is ActionType.Bet or ActionType.Raise)
			.ToList();

		// BetIndex is the option's position among bet/raise options only, and List.IndexOf yields
		// -1 for checks, calls and folds. ToList forces the combo lookups here, so an absent hero
		// combo throws at this point.
		var betSizeEvs = fullStrategy.Select((option, index) =>
		{
			var ev = GetEv(option);
			return new
			{
				Ev = ev == 0 ? 0 : ev / option.PlayerAction.BbInChips,
				Frequency = GetFrequency(option),
				Label = option.PlayerAction.ToString(option.PlayerAction.BbInChips),
				Action = option.PlayerAction,
				BetIndex = betOptions.IndexOf(option)
			};
		}).ToList();

		// Despite its name, this is the option the hero chose, of any action type. First throws
		// InvalidOperationException when no option carries the submitted NodeId.
		var callOption = fullStrategy.First(o => o.NodeId == nodeId);
		var callIndex = fullStrategy.IndexOf(callOption);
		var callOptionEv = GetEv(callOption);
		var callEv = callOptionEv == 0 ? 0 : callOptionEv / callOption.PlayerAction.BbInChips;
		// The clamp keeps the chosen option's frequency within 0..1 for the metrics and the
		// approval check.
		var chosenOptionFrequency = Math.Clamp(GetFrequency(callOption), 0f, 1f);
		var chosenActionLabel = callOption.PlayerAction.ToString(callOption.PlayerAction.BbInChips);

		var frequencies = betSizeEvs.Select(x => BelrirelSolver.FrequencyToDecimal(x.Frequency)).ToList();
		// A sum of zero means the hero combo is never played at this node; this is only reported
		// back through Output.
		var allFrequenciesZero = frequencies.Sum() == 0;
		var playerChoiceByFrequency = DrillGame.ChooseActionByHighestFrequency(frequencies);
		var byConsensus = DecisionRater.FindMajorityPlayIndex(frequencies);
		var minorityIndices = DecisionRater.FindMinorityPlayIndices(frequencies);
		var perCombo = fullStrategy.Select(GetFrequency).ToList();
		int playerChoice;
		double? accuracy = null;
		if (usesRng)
		{
			var randomNumber = input.RandomNumber!.Value;
			// The RNG choice uses the decimal frequencies, but accuracy uses the raw float
			// per-combo list together with the chosen index.
			playerChoice = DrillGame.ChooseActionByRng(frequencies, randomNumber, input.RngMode);
			accuracy = BelrirelSolver.CalcRngAccuracy(perCombo, callIndex, randomNumber, input.RngMode, 0.005m);
		}
		else
		{
			playerChoice = playerChoiceByFrequency;
		}

		var chosenAction = betSizeEvs[playerChoice].Action;
		var chosenEv = betSizeEvs[playerChoice].Ev;
		var solverActionLabel = betSizeEvs[playerChoice].Label;
		// The highest-frequency pick is compared regardless of mode, so IsMainAction is meaningful
		// even when scoring by RNG. IsRngAction is always false without RNG.
		var isMainAction = playerChoiceByFrequency == callIndex;
		var isRngAction = usesRng && playerChoice == callIndex;
		var isMajorityAction = byConsensus == callIndex;
		var isMinorityAction = minorityIndices.Contains(callIndex);
		var hasMajorityAction = byConsensus is not null;
		var hasMinorityAction = minorityIndices.Count > 0;

		var handStack = input.HandStackSizeBb;
		// The decision stack arrives in chips and is converted here, while the hand stack is
		// already in big blinds.
		var decisionStack = input.DecisionStackChips / input.BbInChips;
		var actionCount = fullStrategy.Count;
		var (heroMadeHand, heroDrawHand) = SpotMetricsHelpers.EvaluateHeroHandClasses(heroHand, input.Board);
		var (nonLosingOptionCount, bestVsSecondBestEvDiffBb) = SpotMetricsHelpers.SummarizeOptionEvs(betSizeEvs.Select(x => x.Ev).ToList());

		// Without RNG, the gap is measured from the best option's EV. With RNG, it is measured
		// from the EV of the option the random number selected.
		var primaryEv = !usesRng
			? betSizeEvs.Max(h => h.Ev)
			: chosenEv;

		// Without RNG, accuracy is all-or-nothing from solver approval. For example, with EVs 1.2
		// and 0.8 and the 0.8 option chosen but not approved, accuracy is 0 and the gap is 0.4 bb.
		var accuracyResolved = accuracy ?? (BelrirelSolver.IsSolverApproved(chosenOptionFrequency) ? 1d : 0d);

		var evDiffBb = SafeEvDiffBb(primaryEv, callEv, accuracyResolved, input.ChosenOptionNodeId, chosenOptionFrequency, callOption.PlayerAction.ToString(callOption.PlayerAction.BbInChips), onEvDiffOverflow);

		// Accuracy and RandomNumber stay null here in non-RNG mode; only the evaluation below
		// substitutes 1 for accuracy.
		var baseline = new SpotDecisionMetrics
		{
			Street = NodeId.GetStreet(nodeId),
			PotSizeBb = input.TotalPotChips / input.BbInChips,
			Accuracy = accuracy,
			EvDiffBb = evDiffBb,
			SolverFrequency = chosenOptionFrequency,
			HandStackSizeBb = handStack,
			DecisionStackSizeBb = decisionStack,
			IsMainAction = isMainAction,
			IsRngAction = isRngAction,
			IsMajorityAction = isMajorityAction,
			IsMinorityAction = isMinorityAction,
			ActionCount = actionCount,
			HasMajorityAction = hasMajorityAction,
			HasMinorityAction = hasMinorityAction,
			RandomNumber = usesRng ? input.RandomNumber : null,
			TimeToDecision = input.TimeToDecision,
			ChosenActionType = callOption.PlayerAction.Type,
			HeroMadeHandValue = heroMadeHand,
			HeroDrawHandValue = heroDrawHand,
			NonLosingOptionCount = nonLosingOptionCount,
			BestVsSecondBestEvDiffBb = bestVsSecondBestEvDiffBb
		};

		DecisionRating rating;
		IReadOnlyList<BrilliancyRule> primaryMatches;
		// The SortedSet removes duplicate rules that several options match and returns them in the
		// set's sort order.
		var brilliantOpportunities = new SortedSet<BrilliancyRule>();
		if (usesRng)
		{
			var rngRating = DecisionRater.Rate(baseline);
			rating = rngRating.Rating;
			primaryMatches = rngRating.BrilliantMatches;
			// Each option is rated as if it had been chosen, by swapping its action type and
			// frequency into a copy of the metrics. This collects every brilliancy rule reachable
			// at this spot.
			foreach (var hb in betSizeEvs)
			{
				var variant = baseline with { ChosenActionType = hb.Action.Type, SolverFrequency = hb.Frequency };
				foreach (var rule in DecisionRater.FindBrilliantMatches(variant))
				{
					brilliantOpportunities.Add(rule);
				}
			}
		}
		else
		{
			// Non-RNG scoring never produces brilliancy matches or opportunities.
			rating = DecisionRater.RateWithoutRng(baseline);
			primaryMatches = Array.Empty<BrilliancyRule>();
		}

		// For non-bet options the bet index passed here is -1, matching BetIndex above.
		var evalOption = DrillGame.ToStrategyOption(callOption.PlayerAction, callOption.NodeId, betOptions.IndexOf(callOption));
		var solverOption = DrillGame.ToStrategyOption(chosenAction, fullStrategy[playerChoice].NodeId, betSizeEvs[playerChoice].BetIndex);
		var comboStrategyOptions = DrillGame.BuildOptions(fullStrategy);
		var heroPerCombo = new List<DrillHeroStrategyOption>(comboStrategyOptions.Count);
		// Pairs BuildOptions' entries with perCombo by position, so BuildOptions must return one
		// option per strategy entry in the same order, or perCombo[i] goes out of range.
		for (var i = 0; i < comboStrategyOptions.Count; i++)
		{
			heroPerCombo.Add(new DrillHeroStrategyOption(comboStrategyOptions[i], Math.Clamp(perCombo[i], 0f, 1f)));
		}

		var evaluation = new DrillGameActionEvaluation
		{
			ChosenActionLabel = chosenActionLabel,
			ChosenActionFrequency = BelrirelSolver.FrequencyToDecimal(chosenOptionFrequency),
			SolverActionLabel = solverActionLabel,
			ChosenOption = evalOption,
			SolverOption = solverOption,
			Accuracy = (decimal)(accuracy ?? 1),
			EvBbDiff = evDiffBb,
			DecisionRating = rating,
			BrilliantMatches = primaryMatches,
			BrilliantOpportunities = brilliantOpportunities.ToList(),
			HeroStrategy = heroPerCombo,
			DecisionMetrics = baseline,
			RngMode = input.RngMode
		};

		return new Output(evaluation, allFrequenciesZero);

		// The lookup helpers capture heroHand and input, and they turn a missing combo into a
		// diagnostic exception instead of a bare KeyNotFoundException.
		float GetEv(PlayerActionOption opt)
		{
			if (!opt.ComboEvs.TryGetValue(heroHand, out var ev))
			{
				throw CreateHeroComboAbsent("ComboEvs", opt.NodeId);
			}

			return ev;
		}

		float GetFrequency(PlayerActionOption opt)
		{
			if (!opt.ComboFrequencies.TryGetValue(heroHand, out var freq))
			{
				throw CreateHeroComboAbsent("ComboFrequencies", opt.NodeId);
			}

			return freq;
		}

		InvalidOperationException CreateHeroComboAbsent(string source, string? optionNodeId)
		{
			// PokerSimId is appended to the message only when present.
			var ctx = input.PokerSimId is { } id
				? $"Hero combo '{heroHand}' missing from {source} at NodeId={optionNodeId}, PokerSimId={id}."
				: $"Hero combo '{heroHand}' missing from {source} at NodeId={optionNodeId}.";
			return new InvalidOperationException(ctx);
		}
	}

	/// <summary>
	/// Computes the EV difference in big blinds; a non-finite EV or a positive accuracy yields 0. An <see cref="OverflowException"/> is reported through <paramref name="onEvDiffOverflow"/> and also yields 0.
	/// </summary>
	private static decimal SafeEvDiffBb(
		float solverEv,
		float chosenEv,
		double accuracy,
		string? nodeId,
		float chosenOptionFrequency,
		string chosenActionLabel,
		Action<EvDiffOverflow>? onEvDiffOverflow)
	{
		try
		{
			var finite = float.IsFinite(solverEv) && float.IsFinite(chosenEv);
			// Any positive accuracy, even a partial one, yields a zero gap, as does a NaN or
			// infinite EV. Casting a float beyond decimal's range throws OverflowException, which
			// is caught below.
			return accuracy > 0 || !finite ? 0m : Math.Abs((decimal)solverEv - (decimal)chosenEv);
		}
		catch (OverflowException ex)
		{
			// The callback receives every input of the failed computation, and scoring continues
			// with a zero gap.
			onEvDiffOverflow?.Invoke(new EvDiffOverflow(ex, nodeId, chosenActionLabel, chosenOptionFrequency, accuracy, solverEv, chosenEv));
			return 0m;
		}
	}

	/// <summary>
	/// Strongly-typed input surface. Captures every value the scoring math needs, so the same input can be replayed without instantiating a <c>DrillGame</c>.
	/// <para><c>PokerSimId</c> is forwarded only to the hero-combo-absent diagnostic. Omitting it yields a slightly shorter message.</para></summary>
	public sealed record Input(
		IReadOnlyList<PlayerActionOption> Strategy,
		string HeroHand,
		string ChosenOptionNodeId,
		int? RandomNumber,
		RngMode RngMode,
		TimeSpan TimeToDecision,
		float TotalPotChips,
		float BbInChips,
		float HandStackSizeBb,
		float DecisionStackChips,
		IReadOnlyList<string>? Board,
		Guid? PokerSimId = null);

	/// <summary>
	/// AllFrequenciesZero is passed alongside the evaluation so callers can tell a node where the
	/// hero combo has no played frequency.
	/// </summary>
	public sealed record Output(DrillGameActionEvaluation Evaluation, bool AllFrequenciesZero);
}

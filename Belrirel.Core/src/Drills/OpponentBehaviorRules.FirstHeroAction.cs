using Poker.Enums;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.Core.Drills;

public static partial class OpponentBehaviorRules
{
	/// <summary>
	/// Until the hero has acted, an opponent may not fold when only two players are left, since
	/// that fold would end the hand before the hero's first decision. Once the hero has acted, or
	/// when only folding is possible, the strategy is kept.
	/// </summary>
	public static List<decimal> ApplyEnsureFirstHeroAction(Node currentNode, List<PlayerActionOption> strategyOptions,
		List<decimal> overallStrategy, int tableSize, StraddleType straddleType, DrillEndPoint endPoint, int heroActionsCount,
		float preflopSbInChips, float preflopBbInChips, float ante)
	{
		if (heroActionsCount > 0)
			return overallStrategy;

		var activePlayers = NodeId.GetActivePlayersAtNode(currentNode.Id, tableSize, straddleType);
		if (activePlayers.Count != 2)
			return overallStrategy;

		return MaskActionsFromStrategy(strategyOptions, overallStrategy, [ActionType.Fold], allowZeroStrategy: false);
	}
}

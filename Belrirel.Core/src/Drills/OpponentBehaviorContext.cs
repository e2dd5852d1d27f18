/*
 * Bundles the table, straddle, end point, hero action count, blind and ante values that
 * OpponentBehaviorRules.Apply reads.
 */
using Poker.Enums;

namespace Belrirel.Core.Drills;

public readonly record struct OpponentBehaviorContext(
	int TableSize,
	StraddleType StraddleType,
	DrillEndPoint EndPoint,
	int HeroActionsCount,
	float PreflopSbInChips,
	float PreflopBbInChips,
	float Ante);

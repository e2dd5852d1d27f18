using Poker.Enums;

namespace Belrirel.Core.Drills;

/// <summary>
/// UI-oriented strategy option used by drills (no dependency on WPF DependencyObject).
/// </summary>
public sealed record DrillStrategyOption(
	string Text,
	float Amount,
	float BbInChips,
	float PercentOfPot,
	ActionType ActionType,
	string NodeId,
	bool IsAllin,
	int BetSizeIndex);

/*
 * States of the leaderboard widget's call-to-action, covering loading, readiness, cooldown and
 * error.
 */
namespace Belrirel.Ui.Features.HomeWidgets;

public enum LeaderboardWidgetCtaState
{
	Initializing,
	Refreshing,
	ZeroHandsPlayed,
	DrillReady,
	FreeUsageCooldown,
	Error
}

/*
 * Call-to-action states of the Teltetec widget, covering today's play and streak recovery or
 * expiry.
 */
namespace Belrirel.Ui.Features.HomeWidgets;

public enum TeltetecWidgetCtaState
{
	Initializing,
	Refreshing,
	PlayToday,
	TodayCompleted,
	RecoverStreak,
	StreakExpired,
	Error
}

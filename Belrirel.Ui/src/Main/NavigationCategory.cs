/*
 * Top-level navigation destinations of the main shell, from Home through Account.
 */
namespace Belrirel.Ui.Features.Main;

public enum NavigationCategory
{
	Home,
	Drills,
	LeaderboardDrills,
	SimBrowser,
	Teltetec,
	Settings,
	Account
}

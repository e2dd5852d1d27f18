/*
 * Sections of the settings page, from the root through the internal options.
 */
namespace Belrirel.Ui.Features.Settings;

public enum SettingCategory
{
	Root,
	Account,
	Game,
	SimBrowser,
	LookAndFeel,
	PlayerInsights,
	Internal,
}

/*
 * Kinds of activity whose time the duration tracker records.
 */
namespace Belrirel.Ui.Shared.Analytics;

public enum ActivityType
{
    Drills,
    Teltetec,
    SimBrowser
}

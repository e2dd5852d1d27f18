/*
 * Kinds of activity whose duration can be tracked and reported.
 */
namespace Belrirel.Ui.Shared.Analytics;

public enum ActivityType
{
    Drills,
    Teltetec,
    SimBrowser
}

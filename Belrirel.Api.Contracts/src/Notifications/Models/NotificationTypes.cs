/*
 * Enums for notification level, scope and tag; members take implicit sequential values, so
 * reordering them changes their numbers.
 */
using System.Diagnostics.CodeAnalysis;

namespace Belrirel.Api.Contracts.Notifications.Models;

[SuppressMessage("Design", "CA1027:Mark enums with FlagsAttribute", Justification = "")]
public enum NotificationLevel
{
    Neutral = 0,
    Info,
    Success,
    Warning,
    Danger,
    BrandEvent,
}

[SuppressMessage("Design", "CA1027:Mark enums with FlagsAttribute", Justification = "")]
public enum NotificationScope
{
    Global = 0,
    MainWindow,
    Tag,
}

[SuppressMessage("Design", "CA1027:Mark enums with FlagsAttribute", Justification = "")]
public enum NotificationTag
{
    /// <summary>
    /// Drills is the first member and so zero, the default when unset.
    /// </summary>
    Drills,
    SimBrowser,
    Teltetec,
    Settings,
    AggregatedReport,
    Update,
}

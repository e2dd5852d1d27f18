using System.Text.Json.Serialization;

namespace Belrirel.Api.Contracts.Notifications.Models;

/// <summary>Severity used by UI clients when rendering Notification Center rows.</summary>
public enum NotificationLevel
{
    /// <summary>
    /// Members have no explicit values, so appending keeps existing numbers while inserting shifts
    /// them.
    /// </summary>
    Neutral,
    Info,
    Success,
    Warning,
    Danger,
    BrandEvent,
}

/// <summary>Clients that are allowed to consume a notification message.</summary>
public enum NotificationPlatform
{
    Windows,
    MacOs,
    Linux,
    Ios,
    Android,
    Browser,
}

/// <summary>Delivery scope of a notification message.</summary>
public enum NotificationScope
{
    Global,
    MainWindow,
    Tag,
}

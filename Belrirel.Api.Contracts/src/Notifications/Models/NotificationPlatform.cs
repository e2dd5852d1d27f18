/*
 * Enumerates the client platforms a notification can be aimed at.
 */
namespace Belrirel.Api.Contracts.Notifications.Models;

public enum NotificationPlatform
{
    Windows,
    MacOs,
    Linux,
    Ios,
    Android,
    Browser,
}

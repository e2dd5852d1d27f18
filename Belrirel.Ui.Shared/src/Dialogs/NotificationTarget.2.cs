/*
 * Where PushNotification delivers a notification; Local is the default.
 */
namespace Belrirel.Ui.Shared.Dialogs;

public enum NotificationTarget
{
    Local,
    Any,
    ActiveWindow
}

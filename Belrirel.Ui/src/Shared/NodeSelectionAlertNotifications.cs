/*
 * Turns a node navigation selection alert into a global notification with the given tag. The
 * alert's kind picks the message and severity, and kinds with no mapping give null.
 */
using Belrirel.AvaloniaControls;
using Belrirel.Api.Contracts.Notifications.Models;

namespace Belrirel.Ui.Features.Shared;

public static class NodeSelectionAlertNotifications
{
    public static Notification? ToNotification(
        this NodeNavigationSelectionAlert alert,
        NotificationTag tag)
    {
        // The switch gives a nullable tuple, so unmapped kinds become null. The deconstructing "is
        // not var" pattern then fails on null and returns null instead of a notification. For
        // RarelyTaken, a Frequency of 0.00125 formats under P3 as 0.125 percent, with
        // culture-dependent symbol placement.
        return (alert switch
        {
            { Kind: NodeNavigationSelectionAlertKind.NeverReached } => ("No solution has been calculated past this node.", NotificationLevel.Info),
            { Kind: NodeNavigationSelectionAlertKind.EndsHand } => ("This action ends the hand.", NotificationLevel.Danger),
            { Kind: NodeNavigationSelectionAlertKind.NeverTaken } => ("This action is never taken by the solver.", NotificationLevel.Danger),
            { Kind: NodeNavigationSelectionAlertKind.RarelyTaken } => alert.Frequency is { } frequency
                ? ($"This action is taken only {frequency:P3} of the time.", NotificationLevel.Warning)
                : ("This action is rarely taken by the solver.", NotificationLevel.Warning),
            _ => ((string, NotificationLevel)?)null,
        }) is not var (message, level)
            ? null
            : new Notification
            {
                Message = message,
                Level = level,
                Scope = NotificationScope.Global,
                Tag = tag,
            };
    }
}

namespace Belrirel.Ui.Features.Shared.Messages;

/// <summary>
/// Signals that a background sync has written new data to the local database.
/// Subscribers should reload whichever collections correspond to the published flags.
/// </summary>
public sealed record CloudSyncCompletedMessage(
    bool DrillHandsChanged,
    bool DrillConfigurationsChanged);

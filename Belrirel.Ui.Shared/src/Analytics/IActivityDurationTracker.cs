namespace Belrirel.Ui.Shared.Analytics;

/// <summary>
/// Tracks time spent in specific activities.
/// </summary>
public interface IActivityDurationTracker
{
    /// <summary>
    /// Returns the session id that must later be passed to EndActivity.
    /// </summary>
    Guid StartActivity(ActivityMetadata metadata);

    void EndActivity(Guid sessionId);
}

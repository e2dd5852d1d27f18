/*
 * Starts a timed activity session and returns its id, which EndActivity takes to close that
 * session.
 */
namespace Belrirel.Ui.Shared.Analytics;

public interface IActivityDurationTracker
{
    Guid StartActivity(ActivityMetadata metadata);

    void EndActivity(Guid sessionId);
}

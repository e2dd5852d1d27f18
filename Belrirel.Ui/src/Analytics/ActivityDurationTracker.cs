/*
 * Measures how long each activity runs and reports its start and end to the analytics reporter.
 * StartActivity stores the metadata and a TimeProvider timestamp under a new Guid, and the caller
 * must pass that Guid back to EndActivity. EndActivity removes the entry, computes whole elapsed
 * seconds and reports the end event. The concurrent dictionary is the only state the two calls
 * share. Dispose ends whatever is still open, and after that both calls do nothing.
 */
using System.Collections.Concurrent;
using Belrirel.Ui.Shared.Analytics;

namespace Belrirel.Ui.Features.Analytics;

/// <summary>
/// Implementation of activity duration tracking service.
/// Uses TimeProvider for consistent time handling.
/// </summary>
public class ActivityDurationTracker : IActivityDurationTracker, IDisposable
{
    private readonly IAnalyticsReporter _analyticsReporter;
    private readonly TimeProvider _timeProvider;
    private readonly ConcurrentDictionary<Guid, ActiveSession> _activeSessions = new();
    private bool _disposed;

    public ActivityDurationTracker(IAnalyticsReporter analyticsReporter, TimeProvider? timeProvider = null)
    {
        _analyticsReporter = analyticsReporter;
        // The same provider supplies both the start timestamp and the elapsed reading, so a
        // substituted TimeProvider controls every measured duration.
        _timeProvider = timeProvider ?? TimeProvider.System;
    }

    public Guid StartActivity(ActivityMetadata metadata)
    {
        if (_disposed)
        {
            // Guid.Empty is never stored, so passing it to EndActivity finds no session and
            // reports nothing.
            return Guid.Empty;
        }

        var sessionId = Guid.NewGuid();
        var activeSession = new ActiveSession(metadata, _timeProvider.GetTimestamp());

        _activeSessions.TryAdd(sessionId, activeSession);

        // Convert enum to string for analytics
        var activityType = ConvertActivityTypeToString(metadata.ActivityType);

        // Report start event
        _analyticsReporter.ReportActivityStarted(
            sessionId,
            activityType,
            simPackId: metadata.SimPackId,
            drillType: metadata.DrillType,
            teltetecId: metadata.TeltetecId,
            properties: null);

        return sessionId;
    }

    public void EndActivity(Guid sessionId)
    {
        if (_disposed)
        {
            return;
        }

        // TryRemove makes ending idempotent: a repeated EndActivity for the same id, or one racing
        // with Dispose, produces at most one end event.
        if (!_activeSessions.TryRemove(sessionId, out var session))
        {
            return; // Session not found or already ended
        }

        var duration = _timeProvider.GetElapsedTime(session.StartTimestamp);
        // The cast truncates toward zero, so an activity of 59.9 seconds reports 59, and one
        // shorter than a second reports 0.
        var durationSeconds = (int)duration.TotalSeconds;

        var activityType = ConvertActivityTypeToString(session.Metadata.ActivityType);

        // Report end event with duration
        _analyticsReporter.ReportActivityEnded(
            sessionId,
            activityType,
            durationSeconds,
            simPackId: session.Metadata.SimPackId,
            drillType: session.Metadata.DrillType,
            teltetecId: session.Metadata.TeltetecId,
            properties: null);
    }

    public void Dispose()
    {
        if (_disposed)
        {
            return;
        }

        // End all active sessions
        foreach (var sessionId in _activeSessions.Keys.ToList())
        {
            EndActivity(sessionId);
        }

        _disposed = true;
        _activeSessions.Clear();
    }

    private static string ConvertActivityTypeToString(ActivityType activityType)
    {
        // Listed members get fixed snake_case names. Any other member falls back to its lowercased
        // name, so a multi-word member comes out without an underscore.
        return activityType switch
        {
            ActivityType.Drills => "drills",
            ActivityType.Teltetec => "teltetec",
            ActivityType.SimBrowser => "sim_browser",
            _ => activityType.ToString().ToLowerInvariant()
        };
    }
}

internal record ActiveSession(ActivityMetadata Metadata, long StartTimestamp);

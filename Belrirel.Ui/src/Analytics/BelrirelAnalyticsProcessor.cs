/*
 * Stamps every span with session, user, subscription and platform tags as it starts. OnStart first
 * rotates the session id if more than 30 minutes passed since the previous span started, then
 * reads the current user state from the session manager and sets the tags. Each lookup catches and
 * logs its own exceptions and returns a fallback, so a failing lookup does not propagate into the
 * code that started the span.
 */
using System.Diagnostics;
using Belrirel.Api.Contracts.Account.Models;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Utilities;
using Microsoft.Extensions.Logging;
using OpenTelemetry;
using Belrirel.Ui.Utilities.UserSessions;

namespace Belrirel.Ui.Features.Analytics;

public class BelrirelAnalyticsProcessor : BaseProcessor<Activity>
{
    /// <summary>
    /// This id is replaced by UpdateSessionIdAfterMinutes and read on whatever thread starts a
    /// span, which is why changes go through Interlocked.
    /// </summary>
    private string _sessionId = Guid.NewGuid().ToString();
    private long _lastActivityTime = Stopwatch.GetTimestamp();
    private readonly UserSessionManager _userSessionManager;
    private readonly ILogger<BelrirelAnalyticsProcessor> _logger;
    /// <summary>
    /// The machine id is read once at construction, so user.id stays the same for the processor's
    /// lifetime regardless of who is signed in.
    /// </summary>
    private readonly string _userMachineId;

    public BelrirelAnalyticsProcessor(
        UserSessionManager userSessionManager,
        ILogger<BelrirelAnalyticsProcessor> logger)
    {
        _userSessionManager = userSessionManager;
        _logger = logger;
        _userMachineId = MachineIdProvider.LoadOrCreate(_logger);
    }

    public override void OnStart(Activity data)
    {
        UpdateSessionIdAfterMinutes(30);

        var authUserIdParam = GetAuthUserId();
        var subscriptionStatusParam = GetSubscriptionStatus();
        var plan = GetPlanKey();

        data.SetTag("session.id", _sessionId);
        data.SetTag("user.id", _userMachineId);
        // SetTag with a null value adds no tag, so failed lookups, and sessions that are not
        // signed-in accounts, leave their tags off.
        data.SetTag("auth_user_id", authUserIdParam);
        data.SetTag("subscription_status", subscriptionStatusParam);
        data.SetTag("plan", plan);
        data.SetTag("platform", GetPlatform());
        data.SetTag("platform_version", GetPlatformVersion());
        data.SetTag("app_version", GlobalValues.SemanticVersion);
    }

    private string GetPlatform()
    {
        try
        {
            return "linux";
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Failed to get platform info");
            return "unknown";
        }
    }

    private string GetPlatformVersion()
    {
        try
        {
            return PlatformInfo.GetPlatformVersionString();
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Failed to get platform version");
            return "unknown";
        }
    }


    private void UpdateSessionIdAfterMinutes(int sessionTimeoutMinutes)
    {
        try
        {
            var lastActivityTime = Interlocked.Read(ref _lastActivityTime);
            // The gap is measured between span starts. Spans at 0 and 31 minutes get different
            // ids, while spans every 10 minutes keep one id indefinitely.
            if (Stopwatch.GetElapsedTime(lastActivityTime).TotalMinutes > sessionTimeoutMinutes)
            {
                var oldSessionId = _sessionId;
                var newSessionId = Guid.NewGuid().ToString();
                // CompareExchange replaces the id only if it still holds the value read above. Two
                // threads that both see a timeout therefore produce one new id, not two.
                Interlocked.CompareExchange(ref _sessionId, newSessionId, oldSessionId);
            }

            // Every call refreshes the timestamp, including a call that just rotated the id.
            Interlocked.Exchange(ref _lastActivityTime, Stopwatch.GetTimestamp());
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Failed to update session ID");
        }
    }

    private string? GetAuthUserId()
    {
        try
        {
            // Returns an id only for a logged-in, non-anonymous session; otherwise it returns
            // null.
            return _userSessionManager is { IsLoggedIn: true, IsAnonymous: false }
                ? _userSessionManager.GetUserId()
                : null;
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Failed to get authenticated user ID");
            return null;
        }
    }

    private string? GetPlanKey()
    {
        try
        {
            return _userSessionManager.GetPlanKey();
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Failed to get plan");
            return null;
        }
    }

    private SubscriptionStatus? GetSubscriptionStatus()
    {
        try
        {
            return _userSessionManager.GetSubscriptionStatus();
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Failed to get subscription status");
            return null;
        }

    }

}

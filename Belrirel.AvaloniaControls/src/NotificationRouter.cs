/*
 * Routes notifications into registered Toaster controls and runs a background poll that pulls
 * unseen remote notifications from a service and reports back which ones were shown. Each push
 * tries the caller's owner-scoped toasters first, then every other toaster, and queues the
 * notification when no active toaster claims it. Queued notifications are drained when a toaster
 * registers while active or later becomes active. Shown remote notifications collect in a set of
 * IDs that the poll loop flushes to the service on each cycle. A set of already-pushed remote IDs
 * keeps later polls from pushing the same one again. Start, Stop and DisposeAsync are serialized
 * by a semaphore, while the toaster and notification collections are guarded by a lock.
 */
using System.Collections.Concurrent;
using System.Net;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Threading;
using Belrirel.Api.Contracts.Notifications.Models;
using Belrirel.Results;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.FeatureFlags;
using Belrirel.Ui.Shared.Notifications;
using Microsoft.Extensions.Logging;
using Polly.Timeout;

namespace Belrirel.AvaloniaControls;

public class NotificationRouter : IAsyncDisposable
{
    private readonly INotificationService _notificationService;
    private readonly FeatureFlagService _featureFlags;
    private readonly ILogger<NotificationRouter> _logger;

    private CancellationTokenSource? _feedCts;
    private Task? _feedTask;
    /// <summary>
    /// This delay is applied after each cycle's work finishes, so the time from one fetch to the
    /// next is the work time plus 60 seconds.
    /// </summary>
    private readonly TimeSpan _feedInterval = TimeSpan.FromSeconds(60);
    // Serializes Start/Stop, in particular the dispose/re-create of _feedCts & _feedTask.
    // Without this gate concurrent callers race and one may dispose a CTS the other is still using.
    private readonly SemaphoreSlim _feedGate = new(1, 1);

    /// <summary>
    /// Guards _toasters, _toasterOwners, _pendingNotifications, _pendingMarkIds and
    /// _knownRemoteIds; _toasterSubscriptions is concurrent and is touched outside the lock.
    /// </summary>
    private readonly Lock _lock = new();
    private readonly List<Toaster> _toasters = [];
    /// <summary>
    /// A null value marks a toaster registered without an owner scope, and OwnerMatches never
    /// matches such a toaster against a scope.
    /// </summary>
    private readonly Dictionary<Toaster, IPresentationScope?> _toasterOwners = new();
    private readonly ConcurrentDictionary<Toaster, IDisposable> _toasterSubscriptions = new();

    /// <summary>
    /// Holds notifications that no toaster accepted at push time, together with the scope they were
    /// aimed at, until a toaster becomes available.
    /// </summary>
    private readonly List<(Notification Notification, bool IsLocal, IPresentationScope? PreferredOwnerScope)> _pendingNotifications = [];
    /// <summary>
    /// IDs of remote notifications that have been shown but not yet confirmed as seen by the
    /// service; FlushSeenNotificationsAsync empties this set.
    /// </summary>
    private readonly HashSet<Guid> _pendingMarkIds = new();
    // Remote notifications already pushed this session, so the 60s poll can't re-push one
    // that's still unseen after a failed mark-seen.
    private readonly HashSet<Guid> _knownRemoteIds = new();

    private bool _disposed;

    public NotificationRouter(
        INotificationService notificationService,
        FeatureFlagService featureFlags,
        ILogger<NotificationRouter> logger)
    {
        _notificationService = notificationService;
        _featureFlags = featureFlags;
        _logger = logger;
    }

    public bool PushNotification(Notification notification, bool isLocal = true) =>
        PushNotification(notification, preferredOwnerScope: null, isLocal);

    public bool PushNotification(
        Notification notification,
        IPresentationScope? preferredOwnerScope,
        bool isLocal = true)
    {
        // A notification that expires exactly now counts as expired; it returns false and is not
        // queued either.
        if (notification.ExpiresAtUtc.HasValue && notification.ExpiresAtUtc.Value <= DateTimeOffset.UtcNow)
            return false;

        bool pushed;
        using (_lock.EnterScope())
        {
            // When the caller names an owner scope (a window), try its toasters first so a
            // scoped notification lands in the window it came from before spilling behind it.
            if (preferredOwnerScope is not null)
            {
                // Higher Scope values are tried first; for example, with an owned toaster of Scope
                // 2 and one of Scope 1, the Scope 2 toaster gets the first chance to claim.
                foreach (var toaster in _toasters.Where(t => OwnerMatches(t, preferredOwnerScope)).OrderByDescending(t => t.Scope))
                {
                    if (TryDeliver(toaster, notification, isLocal))
                        return true;
                }
            }

            foreach (var toaster in _toasters.OrderByDescending(t => t.Scope))
            {
                // Skips the owner's toasters here because the first pass already tried them.
                if (preferredOwnerScope is not null && OwnerMatches(toaster, preferredOwnerScope))
                    continue;

                if (TryDeliver(toaster, notification, isLocal))
                    return true;
            }

            // Returns false even though the notification is kept and may still be shown later by
            // DrainPendingNotifications.
            _pendingNotifications.Add((notification, isLocal, preferredOwnerScope));
        }

        return false;
    }

    /// <summary>
    /// Claims the notification from <paramref name="toaster"/> and shows it there. Returns
    /// <see langword="false"/> when the toaster is inactive or declines the claim so
    /// the router can fall through to the next candidate.
    /// </summary>
    private bool TryDeliver(Toaster toaster, Notification notification, bool isLocal)
    {
        if (!toaster.IsActive)
            return false;

        // The toaster can decline, and a successful claim supplies the action callback that is
        // wired into the toast.
        var claim = toaster.Claim(notification);
        if (!claim.Claimed)
            return false;

        var toast = NotificationMapper.ToToast(notification, claim.OnAction);

        if (toast.Pinned)
            toaster.AddPinnedToast(toast);
        else
            toaster.AddToToasterStack(toast);

        // Only remote notifications are reported to the service; local ones are just flagged as
        // seen in memory.
        notification.Seen = true;

        if (!isLocal)
            _pendingMarkIds.Add(notification.Id);

        return true;
    }

    private bool OwnerMatches(Toaster toaster, IPresentationScope scope) =>
        _toasterOwners.TryGetValue(toaster, out var owner) && ReferenceEquals(owner, scope);

    public bool PushNotificationToActiveWindow(Notification notification, bool isLocal = true) =>
        PushNotification(notification, FindActiveWindowOwner(), isLocal);

    /// <summary>
    /// The presentation scope whose window is currently active, or <see langword="null"/> when no
    /// owned window is active. Used by window-sensitive notification paths to scope themselves to
    /// what the user is actually looking at instead of flashing on another window's toaster.
    /// </summary>
    public IPresentationScope? FindActiveWindowOwner()
    {
        List<IPresentationScope> owners;
        using (_lock.EnterScope())
        {
            // Takes a snapshot under the lock and runs the Avalonia window checks outside it;
            // Distinct collapses a scope that owns several toasters.
            owners = _toasterOwners.Values.Where(s => s is not null).Cast<IPresentationScope>().Distinct().ToList();
        }

        foreach (var scope in owners)
        {
            if (scope.Owner is null)
                continue;

            // Only a Window counts, so a scope whose top level is some other kind of control is
            // never reported as active.
            if (TopLevel.GetTopLevel(scope.Owner) is Window { IsActive: true })
                return scope;
        }

        return null;
    }

    public void RegisterToaster(Toaster toaster, IPresentationScope? ownerScope = null)
    {
        using (_lock.EnterScope())
        {
            _toasters.Add(toaster);
            _toasterOwners[toaster] = ownerScope;

            // An already-active toaster drains the queue right away; an inactive one waits for the
            // activation callback below.
            if (toaster.IsActive)
                DrainPendingNotifications(toaster);
        }

        // Avalonia property observables also emit the current value on subscribe, so an active
        // toaster goes through the drain path here too; the callback takes the lock itself because
        // it runs outside this method's locked block.
        var subscription = toaster.GetObservable(Toaster.IsActiveProperty).Subscribe(isActive =>
        {
            if (!isActive)
                return;

            using (_lock.EnterScope())
            {
                DrainPendingNotifications(toaster);
            }
        });

        // Kept so that UnregisterToaster and DisposeAsync can end the activation callback.
        _toasterSubscriptions[toaster] = subscription;
    }

    public void UnregisterToaster(Toaster toaster)
    {
        using (_lock.EnterScope())
        {
            _toasters.Remove(toaster);
            _toasterOwners.Remove(toaster);
        }

        if (_toasterSubscriptions.Remove(toaster, out var subscription))
        {
            subscription.Dispose();
        }
    }

    public async Task StartNotificationFeedAsync(CancellationToken cancellationToken = default)
    {
        // The flag is checked before the gate, so a disabled feed never waits on the semaphore.
        if (!_featureFlags.IsEnabled("notifications.remote"))
        {
            _logger.LogInformation("Remote notification feed is disabled by feature flag — not starting.");
            return;
        }

        await _feedGate.WaitAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            // A loop that is still running is left alone, so repeated starts never create a second
            // poll loop.
            if (_feedTask is { IsCompleted: false })
                return;

            _feedCts?.Dispose();
            // Linking means that either the caller's token or StopFeedCoreAsync cancelling this
            // source ends the loop.
            _feedCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            // The task is stored without being awaited; StopFeedCoreAsync awaits it later.
            _feedTask = PollNotificationsAsync(_feedCts.Token);
        }
        finally
        {
            _feedGate.Release();
        }
    }

    public async Task StopNotificationFeedAsync(bool resetSessionState = false)
    {
        await _feedGate.WaitAsync().ConfigureAwait(false);
        try
        {
            await StopFeedCoreAsync().ConfigureAwait(false);

            // State is cleared only after the loop has stopped, so a poll in progress cannot add
            // IDs back in the middle of the reset.
            if (resetSessionState)
                ResetRemoteSessionState();
        }
        finally
        {
            _feedGate.Release();
        }
    }

    /// <summary>
    /// Clears the current user's polled/pending remote state before a different user signs in.
    /// Local app notifications are process-scoped and are intentionally retained.
    /// </summary>
    private void ResetRemoteSessionState()
    {
        using (_lock.EnterScope())
        {
            _knownRemoteIds.Clear();
            _pendingMarkIds.Clear();
            // Queued local notifications survive the reset; only remote ones are dropped.
            _pendingNotifications.RemoveAll(pending => !pending.IsLocal);
        }
    }

    private async Task PollNotificationsAsync(CancellationToken cancellationToken)
    {
        while (!cancellationToken.IsCancellationRequested)
        {
            try
            {
                // Each cycle asks only for page 0 of unseen notifications.
                var request = new GetNotificationsRequest
                {
                    Seen = false,
                    Page = 0,
                };

                var result = await _notificationService.GetNotificationsAsync(request, cancellationToken).ConfigureAwait(false);

                if (result.IsError)
                {
                    // Network, server, 401 and Polly timeout failures are logged as warnings
                    // because the next cycle retries; any other failure is logged as an error.
                    var errorLevel = IsTransientFeedFailure(result.Error)
                        ? LogLevel.Warning
                        : LogLevel.Error;
                    _logger.Log(errorLevel, "Failed to fetch notifications: {ErrorMessage}", result.Error);
                }
                else
                {
                    // The unseen and expiry filters are repeated on the client so that only
                    // unseen, unexpired notifications are pushed, even if the server returns
                    // others.
                    var newNotifications = result.Value.Notifications
                        .Where(n => !n.Seen)
                        // Backstop: never surface a remote notification past its expiry,
                        // even if the server returns one (e.g. clock skew).
                        .Where(n => !n.ExpiresAtUtc.HasValue || DateTimeOffset.UtcNow <= n.ExpiresAtUtc.Value)
                        .OrderBy(n => n.CreatedAtUtc)
                        .ToList();

                    foreach (var notification in newNotifications)
                    {
                        // Skip ones we've already pushed (e.g. re-fetched after a failed mark-seen).
                        using (_lock.EnterScope())
                        {
                            // HashSet.Add returns false for an ID that is already known, which
                            // skips a repeat even when the earlier push only went into the queue.
                            if (!_knownRemoteIds.Add(notification.Id))
                                continue;
                        }

                        // PushNotification touches toasters and Avalonia state, so it runs on the
                        // UI thread; from the pool the loop awaits each push before moving to the
                        // next.
                        if (Dispatcher.UIThread.CheckAccess())
                            PushNotification(notification, isLocal: false);
                        else
                            await Dispatcher.UIThread.InvokeAsync(() => PushNotification(notification, isLocal: false));
                    }
                }

                // Runs even after a failed fetch, so IDs from earlier failed flushes are retried
                // every cycle.
                await FlushSeenNotificationsAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                break;
            }
            catch (Exception ex)
            {
                // Any other exception is logged and the loop goes on to the delay and the next
                // cycle.
                _logger.LogError(ex, "Unhandled exception while polling notifications");
            }

            try
            {
                await Task.Delay(_feedInterval, cancellationToken).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                break;
            }
        }
    }

    private static bool IsTransientFeedFailure(ApiError error) =>
        error.Kind is ApiErrorKind.Network or ApiErrorKind.Server ||
        error is { Kind: ApiErrorKind.Authentication, StatusCode: HttpStatusCode.Unauthorized } ||
        error.Exception is TimeoutRejectedException;

    private async Task FlushSeenNotificationsAsync(CancellationToken cancellationToken = default)
    {
        List<Guid> idsToMark;
        using (_lock.EnterScope())
        {
            if (_pendingMarkIds.Count == 0)
                return;

            // The set is copied and cleared before the await, so IDs added during the service call
            // land in the fresh set and are not lost.
            idsToMark = _pendingMarkIds.ToList();
            _pendingMarkIds.Clear();
        }

        var result = await _notificationService.MarkNotificationsSeenAsync(idsToMark, cancellationToken).ConfigureAwait(false);

        if (result.IsError)
        {
            _logger.LogWarning("Failed to mark {Count} notifications as seen: {Error}", idsToMark.Count, result.Error);

            using (_lock.EnterScope())
            {
                // UnionWith merges the failed batch with any IDs added in the meantime, and the
                // next cycle retries them.
                _pendingMarkIds.UnionWith(idsToMark);
            }
        }
        else
        {
            // Confirmed seen — drop from the dedup set (it should never re-appear from the
            // server now that it's marked seen, and keeping it would grow unbounded).
            using (_lock.EnterScope())
            {
                // Once the service confirms a batch, its IDs leave the dedup set, which keeps that
                // set from growing for the whole session.
                foreach (var id in idsToMark)
                    _knownRemoteIds.Remove(id);
            }
        }
    }

    private async Task StopFeedCoreAsync()
    {
        if (_feedTask is not null && !_feedTask.IsCompleted)
        {
            // Cancelling is skipped when the linked token has already fired, for example from the
            // caller's token.
            if (_feedCts?.IsCancellationRequested == false)
                await _feedCts.CancelAsync();

            try
            {
                // The loop exits normally on cancellation; this catch only covers a cancellation
                // that escapes it.
                await _feedTask.ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
            }
        }

        // The source and task are always released, even when the loop had already finished, so the
        // next Start creates a new pair.
        _feedCts?.Dispose();
        _feedCts = null;
        _feedTask = null;
    }

    private void DrainPendingNotifications(Toaster toaster)
    {
        _toasterOwners.TryGetValue(toaster, out var toasterOwner);

        var toRemove = new List<int>();
        for (var i = 0; i < _pendingNotifications.Count; i++)
        {
            var (notification, isLocal, preferredOwnerScope) = _pendingNotifications[i];

            if (notification.ExpiresAtUtc.HasValue && notification.ExpiresAtUtc.Value <= DateTimeOffset.UtcNow)
            {
                toRemove.Add(i);
                continue;
            }

            // A queued notification aimed at a scope drains only into a toaster owned by that same
            // instance, with no spill-over to others; unscoped ones can go to any toaster.
            if (preferredOwnerScope is not null && !ReferenceEquals(preferredOwnerScope, toasterOwner))
                continue;

            var claim = toaster.Claim(notification);
            // A declined notification stays queued for the next drain.
            if (!claim.Claimed)
                continue;

            var toast = NotificationMapper.ToToast(notification, claim.OnAction);

            if (toast.Pinned)
                toaster.AddPinnedToast(toast);
            else
                toaster.AddToToasterStack(toast);

            notification.Seen = true;

            // Indices are added in ascending order, including the expired ones added above.
            toRemove.Add(i);
            if (!isLocal)
                _pendingMarkIds.Add(notification.Id);
        }

        // Removing from the end keeps the earlier indices valid; for toRemove [1, 3], index 3 is
        // removed before index 1, so index 1 still points at the intended entry.
        for (var i = toRemove.Count - 1; i >= 0; i--)
        {
            _pendingNotifications.RemoveAt(toRemove[i]);
        }
    }

    public async ValueTask DisposeAsync()
    {
        if (_disposed)
            return;

        // Waiting on the gate means no Start or Stop call is running during teardown.
        await _feedGate.WaitAsync().ConfigureAwait(false);

        // Subscriptions are ended first so that toaster activation no longer triggers drains while
        // the router is torn down.
        foreach (var (_, subscription) in _toasterSubscriptions)
        {
            subscription.Dispose();
        }

        _toasterSubscriptions.Clear();

        try
        {
            await StopFeedCoreAsync().ConfigureAwait(false);
            // A final flush with no token reports notifications shown since the last cycle.
            await FlushSeenNotificationsAsync().ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Failed to stop feed or flush seen notifications during dispose");
        }
        finally
        {
            // The semaphore is released before it is disposed; no later call can use it, because
            // _disposed is set right after.
            _feedGate.Release();
            _feedGate.Dispose();
            _feedCts?.Dispose();
            _disposed = true;
        }
    }
}

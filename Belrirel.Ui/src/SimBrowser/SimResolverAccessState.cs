/*
 * Keeps the Sim Resolver access level for the current account and decides whether a solve may be
 * acquired. Every read gets a version, and only the newest read for a still-valid operation
 * publishes Access, which drives IsLocked. An owner epoch and a shared cancellation source void
 * earlier work when the owner changes, auth changes, the feature is disabled, or Release is
 * called. TryAcquireAsync chains a read, an optional paywall, a second read and a token catch-up,
 * and it rechecks validity after each await.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.Api.Contracts.Account.Plans;
using Belrirel.Ui.Shared.Paywall;
using Microsoft.Extensions.Logging;
using Supabase.Gotrue.Constants;

namespace Belrirel.Ui.Features.SimBrowser;

/// <summary>
/// Tracks the Sim Resolver scenario limit for the signed-in account.
/// </summary>
internal sealed partial class SimResolverAccessState : ObservableObject
{
    private readonly Func<CancellationToken, Task<CapabilityRead>> _readAccess;
    private readonly Func<CancellationToken, Task<bool>> _showPaywall;
    private readonly Func<GetAccountPlanResponse, CancellationToken, Task<bool>> _catchUpToken;
    private readonly Func<(string UserId, Uri ServerUrl)> _currentOwner;
    private readonly Func<bool> _isEnabled;
    private readonly ILogger _logger;
    private bool _released;
    private bool _presented;
    /// <summary>
    /// _ownerEpoch changes whenever the owner is replaced, so an Operation that carries an older
    /// epoch fails Valid.
    /// </summary>
    private (string UserId, Uri ServerUrl) _owner;
    private int _ownerEpoch;
    /// <summary>
    /// Bumped by every new read and every invalidation. A read publishes only while its version is
    /// still the latest.
    /// </summary>
    private int _readVersion;
    /// <summary>
    /// Holds the newest read task, so a caller whose own read was superseded can await the newer
    /// one.
    /// </summary>
    private Task<PublishedRead>? _latestRead;
    /// <summary>
    /// Shared by all operations begun since the last cancellation. It is null after cancelling, so
    /// Begin then creates a fresh source.
    /// </summary>
    private CancellationTokenSource? _source;

    public SimResolverAccessState(
        Func<CancellationToken, Task<CapabilityRead>> readAccess,
        Func<CancellationToken, Task<bool>> showPaywall,
        Func<GetAccountPlanResponse, CancellationToken, Task<bool>> catchUpToken,
        Func<(string UserId, Uri ServerUrl)> currentOwner,
        Func<bool> isEnabled,
        ILogger logger)
    {
        _readAccess = readAccess;
        _showPaywall = showPaywall;
        _catchUpToken = catchUpToken;
        _currentOwner = currentOwner;
        _isEnabled = isEnabled;
        _logger = logger;
        _owner = currentOwner();
    }

    /// <summary>
    /// Gets a value indicating whether the resolver is scenario-limited.
    /// </summary>
    public bool IsLocked => Access == CapabilityAccess.Excluded;

    /// <summary>
    /// Refreshes once the owning view first appears.
    /// </summary>
    public void OnFirstPresented()
    {
        // Runs at most once; later reads come from auth changes or from acquisition.
        if (_released || _presented)
        {
            return;
        }

        _presented = true;
        SyncOwner();
        if (!_isEnabled())
        {
            Invalidate();
            return;
        }

        _ = ReadAsync(Begin());
    }

    /// <summary>
    /// Applies an authentication-state change.
    /// </summary>
    public void OnAuthChanged(AuthState state)
    {
        if (_released)
        {
            return;
        }

        // Sign-in, sign-out and shutdown always start a new owner epoch, even when user and server
        // are unchanged. Other states only make pending reads stale and replace the owner if it
        // differs.
        if (state is AuthState.SignedIn
            or AuthState.SignedOut
            or AuthState.Shutdown)
        {
            NewOwner();
        }
        else
        {
            _readVersion++;
            SyncOwner();
        }

        if (!_isEnabled())
        {
            Invalidate();
            return;
        }

        // No read follows sign-out or shutdown, so Access stays Unknown until a later auth change
        // or acquisition reads again.
        if (_presented && state is not AuthState.SignedOut and not AuthState.Shutdown)
        {
            _ = ReadAsync(Begin());
        }
    }

    /// <summary>
    /// Determines whether the consumer may acquire a solve.
    /// </summary>
    public async Task<bool> TryAcquireAsync()
    {
        if (_released || !_isEnabled())
        {
            return false;
        }

        SyncOwner();
        var operation = Begin();
        // A result other than Excluded allows the solve without the paywall. When the result is
        // Excluded, the paywall's answer only decides whether to try again, and access is granted
        // only if a fresh read no longer reports Excluded.
        var read = await FollowLatestAsync(operation, ReadAsync(operation));
        if (!Valid(operation) || !read.Accepted)
        {
            return false;
        }

        if (read.Access != CapabilityAccess.Excluded)
        {
            return await CatchUpAsync(operation, read);
        }

        bool below;
        try
        {
            below = await _showPaywall(operation.Token);
        }
        catch (OperationCanceledException) when (operation.Token.IsCancellationRequested)
        {
            return false;
        }
        catch (Exception exception)
        {
            _logger.LogWarning(exception, "The Sim Resolver paywall failed");
            return false;
        }

        if (!Valid(operation) || !below)
        {
            return false;
        }

        var next = await FollowLatestAsync(operation, ReadAsync(operation));
        if (!Valid(operation) || !next.Accepted || next.Access == CapabilityAccess.Excluded)
        {
            return false;
        }

        return await CatchUpAsync(operation, next);
    }

    private async Task<bool> CatchUpAsync(Operation operation, PublishedRead read)
    {
        // A null plan means there is nothing to catch up. A failing catch-up is logged and treated
        // as done, while a cancellation refuses. In both cases the operation must still be valid.
        var accountPlan = read.AccountPlan;
        if (accountPlan is null)
        {
            return true;
        }

        bool caughtUp;
        try
        {
            caughtUp = await _catchUpToken(accountPlan, operation.Token);
        }
        catch (OperationCanceledException) when (operation.Token.IsCancellationRequested)
        {
            return false;
        }
        catch (Exception exception)
        {
            _logger.LogWarning(
                exception,
                "Could not bring the session up to date for the Sim Resolver");
            caughtUp = true;
        }

        return caughtUp && Valid(operation);
    }

    /// <summary>
    /// Stops publishing for a parent being discarded.
    /// </summary>
    public void Release()
    {
        if (_released)
        {
            return;
        }

        // The flag makes every later call and every Valid check fail. The version bump and the
        // cancellation void any reads still in flight.
        _released = true;
        _readVersion++;
        CancelSource();
    }

    private Operation Begin()
    {
        // Reuses the live source, so the next CancelSource cancels all concurrent operations
        // together.
        _source ??= new CancellationTokenSource();
        return new Operation(_ownerEpoch, _source.Token);
    }

    private Task<PublishedRead> ReadAsync(Operation operation)
    {
        // Two reads started back to back get versions n+1 and n+2, and only n+2 may publish.
        var version = ++_readVersion;
        return _latestRead = ReadCoreAsync(operation, version);
    }

    private async Task<PublishedRead> ReadCoreAsync(Operation operation, int version)
    {
        CapabilityRead read;
        try
        {
            read = await _readAccess(operation.Token);
        }
        catch (OperationCanceledException) when (operation.Token.IsCancellationRequested)
        {
            return PublishedRead.Discarded;
        }
        catch (Exception exception)
        {
            // A failed read is still published, as Unknown, so Access does not keep a stale value.
            // Only a cancelled read is discarded.
            _logger.LogWarning(exception, "Could not read the Sim Resolver access");
            read = new CapabilityRead(CapabilityAccess.Unknown, null);
        }

        if (!Valid(operation) || version != _readVersion)
        {
            return PublishedRead.Discarded;
        }

        Access = read.Access;
        return new PublishedRead(true, read.Access, read.AccountPlan);
    }

    private async Task<PublishedRead> FollowLatestAsync(Operation operation, Task<PublishedRead> started)
    {
        var current = started;
        var read = await current;
        // Suppose an acquisition's read v3 is superseded when an auth change bumps the version and
        // starts v5. Read v3 comes back discarded, so the loop awaits v5's task instead. The loop
        // stops on acceptance, when no newer read exists, or when the operation becomes invalid.
        while (!read.Accepted && Valid(operation))
        {
            var latest = _latestRead;
            if (latest is null || ReferenceEquals(latest, current))
            {
                break;
            }

            current = latest;
            read = await current;
        }

        return read;
    }

    /// <summary>
    /// Valid has side effects: it may replace the owner or, when the feature is off, invalidate
    /// everything. A check after an await therefore also applies changes that arrived in the
    /// meantime.
    /// </summary>
    private bool Valid(Operation operation)
    {
        if (_released)
        {
            return false;
        }

        SyncOwner();
        if (!_isEnabled())
        {
            Invalidate();
            return false;
        }

        return operation.Epoch == _ownerEpoch && !operation.Token.IsCancellationRequested;
    }

    private void SyncOwner()
    {
        var owner = _currentOwner();
        if (owner != _owner)
        {
            NewOwner();
        }
    }

    private void NewOwner()
    {
        _owner = _currentOwner();
        _ownerEpoch++;
        _readVersion++;
        CancelSource();
        Access = CapabilityAccess.Unknown;
    }

    private void Invalidate()
    {
        _readVersion++;
        CancelSource();
        Access = CapabilityAccess.Unknown;
    }

    private void CancelSource()
    {
        var source = _source;
        if (source is null)
        {
            return;
        }

        // Cleared before cancelling, so any cancellation callback that calls Begin gets a new,
        // uncancelled source.
        _source = null;
        source.Cancel();
        source.Dispose();
    }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsLocked))]
    public partial CapabilityAccess Access { get; set; }

    private readonly record struct Operation(int Epoch, CancellationToken Token);

    private readonly record struct PublishedRead(
        bool Accepted,
        CapabilityAccess Access,
        GetAccountPlanResponse? AccountPlan)
    {
        /// <summary>
        /// The default value has Accepted set to false, so followers treat it as superseded.
        /// </summary>
        public static PublishedRead Discarded => default;
    }
}

using Avalonia.Threading;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.Api.Contracts.Account.Claims;
using Belrirel.Api.Contracts.Account.Plans;
using Belrirel.Api.Contracts.StripePayments;
using Belrirel.Ui.Features.Paywall;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.FeatureFlags;
using Belrirel.Ui.Shared.Paywall;
using Belrirel.Ui.Utilities;
using Belrirel.Ui.Utilities.UserSessions;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.Shared.Services.Plans;

/// <summary>
/// Applies the plans flag, session and catalogue to a snapshot. The catalogue is re-read once it
/// is an hour old; switching servers discards it.
/// </summary>
public sealed class PlanAccessService : IPlanAccess, IInvalidatableCache
{
    // How often to re-read the catalogue once one has succeeded: prices drift and must not stay
    // frozen through a whole session, but not on every page load either.
    internal static readonly TimeSpan CatalogLifetime = TimeSpan.FromHours(1);

    // How long after a failed read to hold off asking again, so that a caller on every page load
    // cannot turn an outage into request after request.
    internal static readonly TimeSpan FailedLoadBackoff = TimeSpan.FromSeconds(30);

    private readonly UserSessionManager _userSessionManager;
    private readonly ISalesApiClient _salesApiClient;
    private readonly FeatureFlagService _featureFlagService;
    private readonly TimeProvider _timeProvider;
    private readonly ILogger<PlanAccessService> _logger;

    /// <summary>
    /// Guards every mutable field below, including _observedPlan. Callers that need to start a read
    /// and hand it out do both under one hold.
    /// </summary>
    private readonly Lock _gate = new();
    private PlanCatalog? _catalog;
    private Uri? _catalogApi;
    private DateTimeOffset _catalogReadAt;
    private Task<PlanCatalog?>? _load;
    private Uri? _loadApi;

    // Bumped whenever what we hold stops describing the server we are talking to: switching
    // servers, or signing out. A read that may be picking up the previous server's answer while
    // that is happening must not be able to publish it afterwards.
    private int _generation;

    // Nothing is attempted before this, so that a failed read is not repeated on every page load.
    private DateTimeOffset _retryAfter = DateTimeOffset.MinValue;

    // The plan the API last told us about, and the access token it was told with. Switching
    // accounts changes the token but says nothing about the new person's plan until the next
    // /auth/verify, and comparing tokens is the only way to notice that the old plan is gone and
    // the new one not here yet.
    private ObservedPlan? _observedPlan;
    private sealed record ObservedPlan(string AccessToken, string PlanKey, bool GrantsAccess);

    public PlanAccessService(
        UserSessionManager userSessionManager,
        ISalesApiClient salesApiClient,
        FeatureFlagService featureFlagService,
        TimeProvider timeProvider,
        ILogger<PlanAccessService> logger)
    {
        _userSessionManager = userSessionManager;
        _salesApiClient = salesApiClient;
        _featureFlagService = featureFlagService;
        _timeProvider = timeProvider;
        _logger = logger;

        // Static handlers get the service as the recipient argument, so they capture nothing. A
        // sign-in or sign-out can turn PlansEnabled on or off and changes which plan CurrentPlan
        // reports, so both a read and a Changed are wanted.
        WeakReferenceMessenger.Default.Register<PlanAccessService, UserAuthChangedMessage>(this, static (recipient, _) =>
        {
            recipient.EnsureCatalogue();
            recipient.RaiseChanged();
        });
        WeakReferenceMessenger.Default.Register<PlanAccessService, PlanCatalogReadMessage>(this, static (recipient, message) =>
            recipient.AcceptCatalog(message.Api, message.Catalog));
        WeakReferenceMessenger.Default.Register<PlanAccessService, AccountPlanReadMessage>(this, static (recipient, message) =>
            recipient.ObservePlan(message.Plan));

        // Does nothing until plans are enabled and someone is signed in. The auth-changed message
        // retries it then.
        EnsureCatalogue();
    }

    public event EventHandler? Changed;

    public PlanAccessSnapshot Current
    {
        get
        {
            PlanCatalog? catalog;
            // A catalogue held for any other server reads as none, even before Invalidate has run
            // for the switch.
            lock (_gate) catalog = _catalogApi == GlobalValues.ActiveApiUri ? _catalog : null;
            var (planKey, grantsAccess) = CurrentPlan();
            return new PlanAccessSnapshot(planKey, grantsAccess, catalog, PlansEnabled);
        }
    }

    /// <summary>
    /// Starts a read if one is wanted and this device can be read for. Calling it repeatedly
    /// while a read is in flight, or soon after one failed, does nothing.
    /// </summary>
    public void EnsureCatalogue()
    {
        if (!PlansEnabled)
        {
            return;
        }

        lock (_gate)
        {
            // Only this path honours the failure back-off. GetCatalogAsync can start a read during
            // it.
            if (_timeProvider.GetUtcNow() >= _retryAfter)
            {
                // Not awaited: the read is shared, and callers that want its answer wait on it
                // through GetCatalogAsync.
#pragma warning disable VSTHRD110
                HeldCatalogStartingLoad(GlobalValues.ActiveApiUri, out _);
#pragma warning restore VSTHRD110
            }
        }
    }

    /// <summary>
    /// Whatever is already held if it is still fresh, otherwise waits for a read — which is
    /// started here if none is in flight and is wanted now. Nothing held and no read wanted
    /// (plans off, signed out, or no platform) gives null.
    /// </summary>
    public async Task<PlanCatalog?> GetCatalogAsync(CancellationToken cancellationToken)
    {
        Task<PlanCatalog?>? load;
        PlanCatalog? catalog;
        lock (_gate) catalog = HeldCatalogStartingLoad(GlobalValues.ActiveApiUri, out load);

        // A stale catalogue for this server is still returned at once. HeldCatalogStartingLoad has
        // already started its refresh in the background.
        if (catalog is not null)
        {
            return catalog;
        }

        // WaitAsync lets this caller stop waiting without cancelling the read that every other
        // caller shares.
        return load is null ? null : await load.WaitAsync(cancellationToken);
    }

    public void Invalidate()
    {
        lock (_gate)
        {
            // The bump makes any read still in flight discard its result instead of storing it.
            // Resetting _retryAfter lets the next server be read straight away, without inheriting
            // the old one's back-off.
            _generation++;
            _catalog = null;
            _catalogApi = null;
            _load = null;
            _loadApi = null;
            _retryAfter = DateTimeOffset.MinValue;
            _observedPlan = null;
        }
    }

    private void AcceptCatalog(Uri api, PlanCatalog catalog)
    {
        lock (_gate)
        {
            // Bumping the generation stops a read already in flight from overwriting this
            // catalogue. That read stays in _load, so no new read starts until it ends. It then
            // goes to its waiters but is not stored.
            if (api != GlobalValues.ActiveApiUri) return;   // a view from the server being left
            _generation++;
            _catalog = catalog;
            _catalogApi = api;
            _catalogReadAt = _timeProvider.GetUtcNow();
            _retryAfter = DateTimeOffset.MinValue;
        }
        RaiseChanged();
    }

    private void ObservePlan(GetAccountPlanResponse plan)
    {
        var token = _userSessionManager.Jwt;
        // Signed out: with no token there is no session to tie the plan to.
        if (token.Length == 0) return;

        // Compared as value tuples, so listeners hear only of a real change to key or access.
        var before = CurrentPlan();
        lock (_gate) _observedPlan = new ObservedPlan(token, plan.Plan.Key, BelrirelAppMetadata.GrantsAccess(plan.SubscriptionStatus));
        if (CurrentPlan() != before) RaiseChanged();
    }

    private (string PlanKey, bool GrantsAccess) CurrentPlan()
    {
        ObservedPlan? observed;
        lock (_gate) observed = _observedPlan;

        // A plan observed under another token belongs to a previous account. The session's own
        // claims are used until the new account's plan arrives.
        if (observed is not null &&
            string.Equals(observed.AccessToken, _userSessionManager.Jwt, StringComparison.Ordinal))
        {
            return (observed.PlanKey, observed.GrantsAccess);
        }

        return (_userSessionManager.GetPlanKey(), _userSessionManager.HasValidSubscription());
    }

    /// <summary>
    /// Starts a catalogue read if nothing held is fresh and none is already in flight for this
    /// server, and hands out both what is held and the read. Callers hold the gate, so deciding
    /// to start a read and handing it out happen together.
    /// </summary>
    private PlanCatalog? HeldCatalogStartingLoad(Uri api, out Task<PlanCatalog?>? load)
    {
        var catalog = _catalogApi == api ? _catalog : null;
        var fresh = catalog is not null && _timeProvider.GetUtcNow() - _catalogReadAt < CatalogLifetime;
        // A read still running for a previous server does not count, so it cannot block a read for
        // this one.
        var inFlight = _load is { IsCompleted: false } && _loadApi == api;

        // With these fixed arguments DevicePlatform is always Stripe, so this check never prevents
        // a read.
        if (!fresh && !inFlight && DevicePlatform is { } devicePlatform)
        {
            // Deliberately not given any caller's CancellationToken: this read is shared by every
            // caller waiting on it.
            _load = LoadAsync(devicePlatform, api, _generation);
            _loadApi = api;
        }

        // Handed out only if it belongs to this server. It may already have completed.
        load = _loadApi == api ? _load : null;
        return catalog;
    }

    private async Task<PlanCatalog?> LoadAsync(PaymentPlatform platform, Uri api, int generation)
    {
        PlanCatalog? catalog = null;
        try
        {
            // Refreshed: a comparison that can be out of date by a months-old cached response is
            // worse than one that was never there, because it acts.
            var result = await _salesApiClient.GetSubscriptionPlansAsync(platform, includePlans: true, CancellationToken.None);
            // An unsuccessful result and an exception both leave catalog null, which starts the
            // back-off below.
            if (result.IsSuccess)
            {
                catalog = PlanCatalog.From(result.Value.Plans);
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Could not read the plan catalogue");
        }

        lock (_gate)
        {
            if (generation != _generation)
            {
                // Nothing this page is comparing against any more: return it, rather than
                // publishing it into a cache already emptied by whatever invalidated it here.
                return catalog;
            }
            if (catalog is null)
            {
                // A failure at 12:00:00 makes EnsureCatalogue do nothing until 12:00:30.
                _retryAfter = _timeProvider.GetUtcNow() + FailedLoadBackoff;
                return null;
            }
            // Restarts the hour. A read at 09:00 is fresh until just before 10:00, because the
            // comparison is strict.
            _catalog = catalog;
            _catalogApi = api;
            _catalogReadAt = _timeProvider.GetUtcNow();
            _retryAfter = DateTimeOffset.MinValue;
        }

        // Raised outside the gate, so handlers can read Current.
        RaiseChanged();
        return catalog;
    }

    private void RaiseChanged()
    {
        // With no listener, nothing is posted to the UI thread.
        if (Changed is null)
        {
            return;
        }
        if (Dispatcher.UIThread.CheckAccess())
        {
            Changed?.Invoke(this, EventArgs.Empty);
            return;
        }
        // Listeners always run on the UI thread. The handler list is re-read when the posted call
        // runs, not when it is queued.
        Dispatcher.UIThread.Post(() => Changed?.Invoke(this!, EventArgs.Empty));
    }

    /// <summary>
    /// Signing out makes EnsureCatalogue a no-op but leaves any held catalogue in place until
    /// Invalidate.
    /// </summary>
    private bool PlansEnabled => _featureFlagService.IsEnabled("payments.pricing-plans") && _userSessionManager.IsLoggedIn;

    private static PaymentPlatform? DevicePlatform
        => PlanManagement.DevicePlatform(isIos: false, isAndroid: false, isStripePlatform: true);
}

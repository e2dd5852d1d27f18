using System.Net.Http;
using Belrirel.Api.Contracts.Account.Plans;
using Belrirel.Api.Contracts.StripePayments;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.FeatureFlags;
using Belrirel.Ui.Utilities.UserSessions;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.Shared.Services.Plans;

/// <summary>
/// Drives a plan change end to end: the re-sent mutation, its reconciliation against the account plan,
/// and the session refresh that follows.
/// </summary>
/// <remarks>
/// <para>
/// Only one submission runs per account and API environment at a time. A mutation that may have reached
/// the API stays pending under its operation id, so asking for the same change again resends it rather
/// than submitting a new one.
/// </para>
/// <para>
/// Asking for a different change first settles the pending one: a change that never left the machine is
/// dropped, a change that confirmed a charge is decided by what the account plan shows once the charge
/// confirmation horizon has passed, and any other change is resent and reconciled.
/// </para>
/// </remarks>
public sealed class SubscriptionMutationCoordinator
{
    /// <summary>
    /// How long after an earlier charge-confirmed change last ended before the account plan is read to
    /// decide it; until then the page is reported busy.
    /// </summary>
    private static readonly TimeSpan ChargeConfirmationHorizon = TimeSpan.FromSeconds(180);
    private static readonly TimeSpan[] RetryDelays = [TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(4)];
    /// <summary>
    /// Applies to each attempt separately and is measured on the injected clock.
    /// </summary>
    private static readonly TimeSpan RequestTimeout = TimeSpan.FromSeconds(60);

    private readonly ISubscriptionMutationsClient _client;
    private readonly IAccountPlanService _accountPlans;
    private readonly UserSessionManager _userSessionManager;
    private readonly FeatureFlagService _featureFlags;
    private readonly TimeProvider _timeProvider;
    private readonly ILogger<SubscriptionMutationCoordinator> _logger;
    private readonly Lock _gate = new();
    /// <summary>
    /// At most one pending operation per environment and user. A different intent replaces it only
    /// after it is settled.
    /// </summary>
    private readonly Dictionary<(Uri Environment, string UserId), PendingOperation> _pending = [];
    /// <summary>
    /// Keys with a submission currently inside SubmitAsync. These are distinct from pending, which
    /// outlives a call.
    /// </summary>
    private readonly HashSet<(Uri Environment, string UserId)> _running = [];

    /// <param name="client">The endpoint carrying the mutations and their re-sends.</param>
    /// <param name="accountPlans">The account plan, read to reconcile a change and to decide undecided ones.</param>
    /// <param name="userSessionManager">The signed-in account and its session refresh.</param>
    /// <param name="featureFlags">Gates submitting a new change.</param>
    /// <param name="timeProvider">Clock for the request timeout and the retry delays between attempts.</param>
    public SubscriptionMutationCoordinator(
        ISubscriptionMutationsClient client,
        IAccountPlanService accountPlans,
        UserSessionManager userSessionManager,
        FeatureFlagService featureFlags,
        TimeProvider timeProvider,
        ILogger<SubscriptionMutationCoordinator> logger)
    {
        _client = client;
        _accountPlans = accountPlans;
        _userSessionManager = userSessionManager;
        _featureFlags = featureFlags;
        _timeProvider = timeProvider;
        _logger = logger;
    }

    /// <summary>
    /// True while the account has a mutation in flight or one whose outcome is still undecided, so
    /// every plan control can stay disabled meanwhile.
    /// </summary>
    public bool HasUnresolvedOperation
    {
        get
        {
            var userId = _userSessionManager.GetUserId();
            if (userId is null) return false;

            var key = (GlobalValues.ActiveApiUri, userId);
            // Keyed by the API environment active now, so switching environments shows a different
            // account's state.
            lock (_gate) return _running.Contains(key) || _pending.ContainsKey(key);
        }
    }

    /// <summary>
    /// Submits a plan change, a cancellation or a resumption. Re-calling with the same change resends it
    /// under the same operation id; asking for a different change first settles the one still pending.
    /// </summary>
    /// <remarks>
    /// <paramref name="sent"/> is invoked exactly once: after the request has been sent, or earlier when
    /// the call ends without sending anything.
    /// </remarks>
    public async Task<PlanChangeOutcome> SubmitAsync(
        PlanAction action,
        string targetTierId,
        CancellationToken observation,
        Action? sent = null,
        bool confirmedChargeNow = false)
    {
        // Only a plan change can confirm a charge.
        confirmedChargeNow = action is PlanAction.ChangePlan && confirmedChargeNow;

        // Latched with Interlocked so the caller is told once, whichever exit is taken.
        var notified = 0;
        void NotifyIfSent()
        {
            // Exchange returns the previous value, so only the first caller sees 0 and invokes
            // sent.
            if (Interlocked.Exchange(ref notified, 1) == 0) sent?.Invoke();
        }

        var userId = _userSessionManager.GetUserId();
        if (userId is null)
        {
            NotifyIfSent();
            return new PlanChangeOutcome.Invalid();
        }

        var key = (GlobalValues.ActiveApiUri, userId);
        PendingOperation? operation = null;
        PendingOperation? undecided = null;
        var undecidedMayHaveReachedApi = false;
        DateTimeOffset? undecidedLastAttemptEndedAt = null;

        lock (_gate)
        {
            // Another submission for this account and environment is running. Nothing pending is
            // touched.
            if (_running.Add(key) is false)
            {
                NotifyIfSent();
                return new PlanChangeOutcome.Busy();
            }

            if (_pending.TryGetValue(key, out var earlier))
            {
                // The same intent reuses the pending operation and its id, so the API sees a
                // resend rather than a second mutation.
                if (earlier.IsSameIntent(action, targetTierId, confirmedChargeNow)) operation = earlier;
                else
                {
                    undecided = earlier;

                    // Read under the lock, since each attempt records these under the same lock.
                    undecidedMayHaveReachedApi = earlier.MayHaveReachedApi;
                    undecidedLastAttemptEndedAt = earlier.LastAttemptEndedAt;
                }
            }
        }

        try
        {
            if (undecided is not null)
            {
                if (undecidedMayHaveReachedApi is false)
                {
                    // Nothing of the earlier change left the machine, so it can simply be dropped.
                    _logger.LogInformation("An unsent subscription {Action} was dropped for a different change", undecided.Action);
                    Resolve(undecided);
                }
                else if (undecided.ConfirmedChargeNow)
                {
                    // A change that confirmed a charge is not sent again; the account plan decides it.
                    var decider = await ReadDecidingPlanAsync(undecided, undecidedLastAttemptEndedAt, observation).ConfigureAwait(false);
                    // The earlier change stays pending, either inside the horizon or because the
                    // plan could not be read.
                    if (decider is null)
                    {
                        NotifyIfSent();
                        return new PlanChangeOutcome.Busy();
                    }

                    if (ShownOutcomeOf(decider, undecided.TargetTierId) is { } shown)
                    {
                        NotifyIfSent();
                        // The caller is told before this check, since nothing more will be sent on
                        // either path.
                        if (BelongsToActiveAccount(undecided) is false || observation.IsCancellationRequested)
                        {
                            return new PlanChangeOutcome.Busy();
                        }

                        // The earlier change is settled before the session refresh, so a failed
                        // refresh cannot leave it pending.
                        Resolve(undecided);
                        var shownOutcome = await RefreshSessionAsync(decider, shown).ConfigureAwait(false);
                        return new PlanChangeOutcome.EarlierChangeAccepted(undecided.Action, undecided.TargetTierId, shownOutcome)
                        {
                            ConfirmedChargeNow = undecided.ConfirmedChargeNow
                        };
                    }

                    _logger.LogInformation(
                        "An undecided subscription {Action} that confirmed a charge was dropped for a different change: the account does not show it",
                        undecided.Action);
                    Resolve(undecided);
                }
                else
                {
                    var response = await SendWithRetriesAsync(undecided, observation).ConfigureAwait(false);
                    // The earlier change is still undecided and stays pending, so the new change
                    // is not started.
                    if (response is SubscriptionMutationResult.Undecided)
                    {
                        NotifyIfSent();
                        return new PlanChangeOutcome.Busy();
                    }

                    // The earlier change wins. The new change is not submitted, and the caller has
                    // to ask for it again.
                    if (response is SubscriptionMutationResult.Accepted accepted)
                    {
                        NotifyIfSent();
                        var earlierOutcome = await ReconcileAsync(undecided, accepted.Response, observation).ConfigureAwait(false);
                        return new PlanChangeOutcome.EarlierChangeAccepted(undecided.Action, undecided.TargetTierId, earlierOutcome)
                        {
                            ConfirmedChargeNow = undecided.ConfirmedChargeNow
                        };
                    }

                    // The earlier change was refused, found no subscription or was invalid, so it
                    // is settled and the new change goes ahead.
                    Resolve(undecided);
                }

                // The account was switched or the caller stopped waiting while the earlier change was settled.
                if (BelongsToActiveAccount(undecided) is false || observation.IsCancellationRequested)
                {
                    NotifyIfSent();
                    return new PlanChangeOutcome.Undecided();
                }
            }

            if (operation is null)
            {
                // The flag gates only new operations. A resend of the same pending intent skips
                // this check.
                if (_featureFlags.IsEnabled("payments.pricing-plans") is false)
                {
                    NotifyIfSent();
                    return new PlanChangeOutcome.Disabled();
                }

                // A fresh operation id is issued only for a new intent.
                operation = new PendingOperation(key.Item1, userId, action, targetTierId, Guid.NewGuid(), confirmedChargeNow);
                // Stored before the first attempt, so an attempt that times out or throws leaves
                // the operation pending for a later call to resend under the same id.
                lock (_gate) _pending[key] = operation;
            }

            return await RunAsync(operation, observation, NotifyIfSent).ConfigureAwait(false);
        }
        finally
        {
            // Every exit frees the account key, and the latched notification guarantees sent fires
            // exactly once.
            lock (_gate) _running.Remove(key);
            NotifyIfSent();
        }
    }

    private async Task<PlanChangeOutcome> RunAsync(
        PendingOperation operation,
        CancellationToken observation,
        Action sent)
    {
        // The caller is told once the send has ended, whatever its outcome.
        SubscriptionMutationResult response;
        try
        {
            response = await SendWithRetriesAsync(operation, observation).ConfigureAwait(false);
        }
        finally
        {
            // Runs in finally so the caller is told even when sending throws. The latch in
            // SubmitAsync keeps the later call there from repeating it.
            sent?.Invoke();
        }

        switch (response)
        {
            case SubscriptionMutationResult.Accepted accepted:
                return await ReconcileAsync(operation, accepted.Response, observation).ConfigureAwait(false);
            case SubscriptionMutationResult.Refused refused:
                Resolve(operation);
                return new PlanChangeOutcome.Refused(refused.Code, refused.Message);
            case SubscriptionMutationResult.NoSubscription:
                Resolve(operation);
                return new PlanChangeOutcome.NoSubscription();
            case SubscriptionMutationResult.Invalid:
                Resolve(operation);
                return new PlanChangeOutcome.Invalid();
        }

        // Undecided: still pending for a later call to resend.
        return new PlanChangeOutcome.Undecided();
    }

    /// <summary>
    /// Re-sends until anything other than <see cref="SubscriptionMutationResult.Undecided"/> arrives or
    /// the retry delays are used up.
    /// </summary>
    private async Task<SubscriptionMutationResult> SendWithRetriesAsync(
        PendingOperation operation,
        CancellationToken observation)
    {
        for (var wait = 0; ; wait++)
        {
            // The account is checked before each attempt, so a sign-out or account switch stops the re-sends.
            if (BelongsToActiveAccount(operation) is false)
            {
                // A switched account ends the loop without sending or recording an attempt, and
                // the operation stays pending.
                return new SubscriptionMutationResult.Undecided(null, true);
            }

            // One timeout per attempt rather than one around the whole retry loop.
            using var attempt = new CancellationTokenSource(RequestTimeout, _timeProvider);
            SubscriptionMutationResult response;
            var mayHaveReachedApi = true;
            try
            {
                response = await SendAsync(operation, attempt.Token).ConfigureAwait(false);
                // Only an Undecided that explicitly reports not reaching the API clears the flag.
                // Any other result, or an exception, leaves it true.
                mayHaveReachedApi = response is not SubscriptionMutationResult.Undecided { MayHaveReachedApi: false };
            }
            finally
            {
                // An attempt that ended in an exception may still have reached the API.
                RecordAttemptEnded(operation, mayHaveReachedApi);
            }

            // With two delays, attempts run with wait = 0, 1 and 2, and the third returns whatever
            // it got. The worst case is three 60-second timeouts plus 2 + 4 seconds between them,
            // about 186 seconds.
            if (response is not SubscriptionMutationResult.Undecided || wait == RetryDelays.Length) return response;

            try
            {
                // Only this wait between attempts watches the caller's token. An attempt already
                // sent runs until it answers or its own 60-second timeout, so a caller that stops
                // waiting never aborts a request that may be reaching the API.
                await Task.Delay(RetryDelays[wait], _timeProvider, observation).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // The caller stopped waiting between attempts. The last Undecided is returned, and
                // the operation stays pending.
                return response;
            }
        }
    }

    private Task<SubscriptionMutationResult> SendAsync(PendingOperation operation, CancellationToken token) =>
        operation.Action switch
        {
            PlanAction.ChangePlan => _client.ChangePlanAsync(operation.TargetTierId!, operation.OperationId, operation.UserId, operation.ConfirmedChargeNow, token),
            PlanAction.Cancel => _client.CancelAsync(operation.OperationId, operation.UserId, token),
            PlanAction.Resume => _client.ResumeAsync(operation.OperationId, operation.UserId, token),
            _ => Task.FromResult<SubscriptionMutationResult>(new SubscriptionMutationResult.Invalid(null))
        };

    private async Task<PlanChangeOutcome> ReconcileAsync(
        PendingOperation operation,
        SubscriptionMutationResponse response,
        CancellationToken observation)
    {
        // An accepted mutation is settled before the account is polled, so a later call never
        // resends it even when the wait below ends without seeing the change.
        Resolve(operation);

        var expectation = PlanChangeExpectation.For(operation.Action, response, operation.TargetTierId);

        GetAccountPlanResponse? plan;
        try
        {
            // The account is rechecked on every sample, so a sign-out or account switch ends the wait.
            plan = await _accountPlans.WaitForAsync(
                result => BelongsToActiveAccount(operation) && expectation(result),
                observation).ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            // Cancellation by the caller is treated like a plan that never showed the change.
            plan = null;
        }

        // The change was accepted but the account did not show it in time, or the account was switched.
        if (plan is null || BelongsToActiveAccount(operation) is false)
        {
            // The change is already settled, so this result is final for it even though the
            // account has not shown it yet.
            return new PlanChangeOutcome.AcceptedPending(response);
        }

        return await RefreshSessionAsync(plan, response.Outcome).ConfigureAwait(false);
    }

    /// <summary>
    /// Refreshes the session after a plan change; a failed refresh still reports the change, as pending
    /// a refresh.
    /// </summary>
    private async Task<PlanChangeOutcome> RefreshSessionAsync(
        GetAccountPlanResponse plan,
        SubscriptionMutationOutcome outcome)
    {
        var refresh = await _userSessionManager.RefreshToken().ConfigureAwait(false);
        if (refresh.IsError)
        {
            _logger.LogWarning(refresh.Error.Exception, "The plan changed but the session could not be refreshed: {Details}", refresh.Error.Details);
            return new PlanChangeOutcome.RefreshPending(plan, outcome);
        }

        return new PlanChangeOutcome.Confirmed(plan, outcome);
    }

    /// <summary>
    /// Records that an attempt has ended and whether it may have reached the API, so a later call knows
    /// whether it is resending a mutation.
    /// </summary>
    private void RecordAttemptEnded(PendingOperation operation, bool mayHaveReachedApi)
    {
        lock (_gate)
        {
            // This timestamp starts the charge confirmation horizon for a later, different
            // request.
            operation.LastAttemptEndedAt = _timeProvider.GetUtcNow();
            // Sticky OR: one attempt that may have reached the API keeps the operation from ever
            // being silently dropped as unsent.
            operation.MayHaveReachedApi |= mayHaveReachedApi;
        }
    }

    /// <summary>
    /// Reads the account plan that decides an earlier charge-confirmed mutation, or returns
    /// <see langword="null"/> while that mutation's last attempt ended less than the charge confirmation
    /// horizon ago, when the account was switched, or when the plan could not be read.
    /// </summary>
    private async Task<GetAccountPlanResponse?> ReadDecidingPlanAsync(
        PendingOperation earlier,
        DateTimeOffset? lastAttemptEndedAt,
        CancellationToken observation)
    {
        // A charge-confirmed change with no recorded attempt, or one whose last attempt ended less
        // than 180 seconds ago, is not read. If it ended at t, the plan is read only from t + 180s
        // onward, and until then the caller gets Busy.
        if (lastAttemptEndedAt is not { } ended ||
            _timeProvider.GetUtcNow() - ended < ChargeConfirmationHorizon)
            return null;

        // Rechecked before the read, because the account may have switched while the horizon was
        // checked.
        if (BelongsToActiveAccount(earlier) is false || observation.IsCancellationRequested) return null;

        AccountPlanResult result;
        try
        {
            result = await _accountPlans.GetAsync(observation).ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            return null;
        }
        catch (Exception exception)
        {
            _logger.LogWarning(exception, "The account plan that decides an earlier subscription {Action} could not be read", earlier.Action);
            return null;
        }

        // Withdrawn during the read, so the plan is not taken as the verdict for another account.
        return
            result is AccountPlanResult.Available from &&
            BelongsToActiveAccount(earlier) &&
            observation.IsCancellationRequested is false
                ? from.Plan
                : null;
    }

    /// <summary>
    /// The outcome the account already shows for <paramref name="tierId"/>, when it is the current plan
    /// or the change waiting to take effect, or <see langword="null"/> where it shows neither.
    /// </summary>
    private static SubscriptionMutationOutcome? ShownOutcomeOf(GetAccountPlanResponse plan, string? tierId)
    {
        // With no target tier, nothing can be shown, so a charge-confirmed change without a tier
        // is always dropped.
        if (tierId is null) return null;

        // The current tier means the change already took effect. A matching pending change means
        // it is scheduled for billing.
        if (string.Equals(plan.CurrentTierId, tierId, StringComparison.Ordinal)) return SubscriptionMutationOutcome.Changed;

        return string.Equals(plan.PendingChange?.TierId, tierId, StringComparison.Ordinal)
            ? SubscriptionMutationOutcome.Scheduled
            : null;
    }

    private bool BelongsToActiveAccount(PendingOperation operation)
    {
        var userId = _userSessionManager.GetUserId();
        return userId is not null && operation.BelongsTo(GlobalValues.ActiveApiUri, userId);
    }

    private void Resolve(PendingOperation operation)
    {
        lock (_gate)
        {
            // Compares by reference so that settling a stale operation never removes a newer one
            // stored under the same account key.
            if (_pending.TryGetValue(operation.Key, out var current) && ReferenceEquals(current, operation)) _pending.Remove(operation.Key);
        }
    }

    private sealed record PendingOperation(
        Uri Environment,
        string UserId,
        PlanAction Action,
        string? TargetTierId,
        Guid OperationId,
        // Part of the intent's identity: the same tier asked for with and without a charge now are
        // different requests.
        bool ConfirmedChargeNow)
    {
        public (Uri Environment, string UserId) Key => (Environment, UserId);

        /// <summary>
        /// Whether any attempt of this operation may have reached the API; once set it stays set.
        /// </summary>
        public bool MayHaveReachedApi { get; set; }

        /// <summary>
        /// When the most recent attempt of this operation ended.
        /// </summary>
        public DateTimeOffset? LastAttemptEndedAt { get; set; }

        public bool BelongsTo(Uri environment, string userId) =>
            Environment == environment && string.Equals(UserId, userId, StringComparison.Ordinal);

        public bool IsSameIntent(PlanAction action, string? targetTierId, bool confirmedChargeNow) =>
            Action == action &&
            string.Equals(TargetTierId, targetTierId, StringComparison.Ordinal) &&
            ConfirmedChargeNow == confirmedChargeNow;
    }
}

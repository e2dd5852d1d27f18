using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

using Belrirel.Results;
using Belrirel.Ui.Shared.AppStore.Errors;
using Belrirel.Ui.Shared.PlayStore.Errors;

using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Shared.AppStore;

/// <summary>
/// Moves App Store purchases between the StoreKit queue and the account. It refuses an overlapping
/// purchase before StoreKit is asked, and it runs purchase links and recovery one at a time. A
/// successful link finishes the covered transactions. A refused link leaves them queued for a
/// later one. The exception is a final refusal (see
/// <see cref="IosLinkSubscriptionError.SettlesPurchase"/>), which finishes them too.
/// </summary>
public sealed class IosTransactionCoordinator
{
    /// <summary>
    /// How long a background recovery may run, including waiting for the link gate and for an
    /// account, before it is cancelled.
    /// </summary>
    private static readonly TimeSpan RecoveryTimeout = TimeSpan.FromMinutes(2);

    private readonly IStoreKitQueue _queue;
    private readonly IosPurchaseAttemptSlot _slot;
    private readonly IIosLinkAccount _account;
    private readonly IHttpClientFactory _httpClientFactory;
    private readonly string _httpClientName;
    private readonly string _linkEndpoint;
    private readonly ILogger _logger;
    private readonly IosLinkFaults? _linkFaults;
    /// <summary>
    /// Serialises user links and background recoveries, so two POSTs never snapshot and finish the
    /// same transactions at once.
    /// </summary>
    private readonly SemaphoreSlim _linkGate = new(1, 1);

    /// <summary>
    /// 1 while a background recovery is queued but not yet running; 0 otherwise. Changed only
    /// through Interlocked/Volatile, because requests come from any thread.
    /// </summary>
    private int _recoveryQueued;

    /// <summary>
    /// <paramref name="httpClientName"/> names the client the factory creates for each link request.
    /// <paramref name="linkEndpoint"/> is the address the receipt is posted to.
    /// </summary>
    public IosTransactionCoordinator(
        IStoreKitQueue queue,
        IosPurchaseAttemptSlot slot,
        IIosLinkAccount account,
        IHttpClientFactory httpClientFactory,
        string httpClientName,
        string linkEndpoint,
        ILogger logger,
        IosLinkFaults? linkFaults = null)
    {
        _queue = queue;
        _slot = slot;
        _account = account;
        _httpClientFactory = httpClientFactory;
        _httpClientName = httpClientName;
        _linkEndpoint = linkEndpoint;
        _logger = logger;
        _linkFaults = linkFaults;
    }

    /// <summary>
    /// The account stamp for a purchase: the user id as a hyphenated GUID. Null when the id is not a
    /// GUID, which leaves the purchase unstamped.
    /// </summary>
    public static string? ApplicationUsernameFor(string userId)
    {
        // Format "D" gives one lowercase hyphenated form for any accepted input. For example,
        // "{3F2504E0-4F89-11D3-9A0C-0305E82C3301}" becomes "3f2504e0-4f89-11d3-9a0c-0305e82c3301",
        // so stamps compare equal whatever form they were written in.
        return Guid.TryParse(userId, out var guid) ? guid.ToString("D") : null;
    }

    /// <summary>
    /// Buys <paramref name="productId"/> on the signed-in account and waits for the attempt's answer.
    /// Only one purchase is taken at a time. A second call while one is outstanding fails with
    /// <see cref="IosPurchaseErrorKind.PurchaseInProgress"/> before StoreKit is asked.
    /// </summary>
    public Task<Result<IosPurchaseError>> Purchase(string productId, CancellationToken token = default)
    {
        if (!_queue.CanMakePayments)
        {
            return Task.FromResult((Result<IosPurchaseError>)IosPurchaseError.PaymentsNotAvailable());
        }

        // The slot is taken before the unfinished check, so every exit below must abandon it or
        // hand it to the waiting call.
        if (!_slot.TryBegin(productId, out var attempt))
        {
            return Task.FromResult((Result<IosPurchaseError>)RefuseWhileAnAttemptIsOutstanding(productId));
        }

        // An unfinished, not retired transaction of this product blocks a new payment for it.
        var blocked = UnfinishedPurchaseOf(productId);
        if (blocked is not null)
        {
            _slot.Abandon(attempt);
            return Task.FromResult((Result<IosPurchaseError>)blocked);
        }

        // If AddPayment throws, the slot is abandoned before rethrowing; otherwise it would stay
        // held and refuse every later purchase.
        try
        {
            _logger.LogInformation("StoreKit purchase of {ProductId} submitted", productId);
            _queue.AddPayment(productId, ApplicationUsernameFor(_account.CurrentUserId));
        }
        catch
        {
            _slot.Abandon(attempt);
            throw;
        }

        // The answer arrives through the slot, not from AddPayment.
        return _slot.WaitForAnswerAsync(attempt, token);
    }

    /// <summary>
    /// The refusal for a purchase that StoreKit is not asked about because an attempt is still
    /// outstanding. When the outstanding attempt has already been answered and waits for a link, a
    /// recovery is requested.
    /// </summary>
    public IosPurchaseError RefuseWhileAnAttemptIsOutstanding(string productId)
    {
        var heldForALink = _slot.IsHeldByAnsweredAttempt();
        _logger.LogInformation(
            "StoreKit purchase of {ProductId} refused: an attempt is outstanding ({Attempt}); waits for a link: {HeldForALink}",
            productId,
            _slot.DescribeActive(),
            heldForALink);
        if (heldForALink)
        {
            RequestRecovery("purchase blocked by an unlinked attempt");
        }

        return IosPurchaseError.PurchaseInProgress();
    }

    /// <summary>
    /// The refusal for a new purchase of <paramref name="productId"/> while unfinished, not retired
    /// transactions of that product are still queued. Null when there are none. When it refuses, it
    /// also requests a recovery.
    /// </summary>
    public IosPurchaseError? UnfinishedPurchaseOf(string productId)
    {
        // Product ids match ordinally. Retired transactions no longer block a new payment even
        // while StoreKit still lists them.
        var open = _queue.UnfinishedPaidTransactions()
            .Where(t => string.Equals(t.ProductId, productId, StringComparison.Ordinal)
                && !_slot.IsTransactionRetired(t.TransactionIdentifier))
            .ToList();

        if (open.Count == 0)
        {
            return null;
        }

        _logger.LogInformation(
            "StoreKit purchase of {ProductId} not submitted: {Count} unfinished transaction(s) of it wait for a link ({Transactions})",
            productId,
            open.Count,
            string.Join(", ", open.Select(t => $"{t.TransactionIdentifier}@{t.Handle}")));
        RequestRecovery("purchase blocked by an unfinished transaction");
        return IosPurchaseError.PurchaseInProgress();
    }

    /// <summary>
    /// Posts the local receipt with <paramref name="authToken"/> to link the settleable transactions
    /// to the account. A 2xx response finishes them. A refusal that does not settle the purchase
    /// keeps them queued and requests a recovery.
    /// </summary>
    public async Task<Result<IosLinkSubscriptionError>> LinkAsync(string authToken, CancellationToken token)
    {
        var result = await LinkUnderGateAsync(authToken, token).ConfigureAwait(false);
        // A final refusal has already finished its transactions in Settle, so only a non-final
        // refusal needs another recovery.
        if (result.IsError && !result.Error.SettlesPurchase)
        {
            // A refusal leaves transactions queued for a later link: ask for one without waiting for
            // the next unrelated trigger.
            RequestRecovery($"link failed: {result.Error.Kind}");
        }

        return result;
    }

    private async Task<Result<IosLinkSubscriptionError>> LinkUnderGateAsync(string authToken, CancellationToken token)
    {
        try
        {
            // The wait sits outside the try/finally: a cancelled wait never held the gate and must
            // not release it. Cancellation here becomes an error result rather than an exception.
            await _linkGate.WaitAsync(token).ConfigureAwait(false);
        }
        catch (OperationCanceledException exc)
        {
            return (Result<IosLinkSubscriptionError>)IosLinkSubscriptionError.Cancelled(exc);
        }

        try
        {
            // Snapshot taken under the gate before posting. Only these are finished, even if the
            // receipt read later covers transactions that arrived meanwhile; those wait for a
            // recovery.
            var covered = SettleableTransactions();
            var result = await PostLinkAsync(authToken, token).ConfigureAwait(false);
            LogLinkOutcome("link", covered, result);
            Settle(covered, result);
            return result;
        }
        finally
        {
            _linkGate.Release();
        }
    }

    /// <summary>
    /// Starts one background recovery on the thread pool, limited by <see cref="RecoveryTimeout"/>.
    /// A request made while one is already queued is ignored. The queued marker is cleared as soon
    /// as the recovery run starts, or when it fails.
    /// </summary>
    public void RequestRecovery(string trigger)
    {
        // Exchange returns the previous value, so of several concurrent requests only the one that
        // saw 0 starts a run.
        if (Interlocked.Exchange(ref _recoveryQueued, 1) == 1)
        {
            return;
        }

        // Fire-and-forget: every exception is caught inside, so none goes unobserved.
        _ = Task.Run(async () =>
        {
            try
            {
                // The timeout starts before the gate wait, so time spent queued behind a link
                // counts against the two minutes.
                using var timeout = new CancellationTokenSource(RecoveryTimeout);
                // The marker is cleared once the gate is held, not when the run ends. A request
                // arriving mid-run therefore queues one more run, which picks up transactions
                // missed by this run's snapshot.
                await RecoverAsync(trigger, () => Volatile.Write(ref _recoveryQueued, 0), timeout.Token).ConfigureAwait(false);
            }
            catch (Exception exc)
            {
                // Covers failures before onStarted ran, such as the timeout expiring during the
                // gate wait. Without this the marker would stay 1 and no recovery could ever be
                // queued again.
                Volatile.Write(ref _recoveryQueued, 0);
                _logger.LogWarning(exc, "Recovering unfinished App Store purchases failed ({Trigger})", trigger);
            }
        });
    }

    /// <summary>
    /// Links the settleable transactions left in the queue to the account that
    /// <see cref="IIosLinkAccount"/> supplies. Transactions stamped for another user are left queued.
    /// The remaining ones are linked with one POST. Success finishes them and refreshes the session
    /// in the background. A final refusal (<see cref="IosLinkSubscriptionError.SettlesPurchase"/>)
    /// also finishes them. Any other refusal keeps them queued.
    /// </summary>
    public Task<IosRecoveryResult> RecoverAsync(string trigger, CancellationToken token)
    {
        return RecoverAsync(trigger, onStarted: null, token);
    }

    /// <summary>
    /// Recovery that calls <paramref name="onStarted"/> once it holds the link gate.
    /// </summary>
    private async Task<IosRecoveryResult> RecoverAsync(string trigger, Action? onStarted, CancellationToken token)
    {
        // Unlike LinkUnderGateAsync, cancellation here throws OperationCanceledException to the
        // caller. The wait stays outside the try so an unheld gate is never released.
        await _linkGate.WaitAsync(token).ConfigureAwait(false);
        try
        {
            onStarted?.Invoke();

            var waiting = SettleableTransactions();
            if (waiting.Count == 0)
            {
                return new IosRecoveryResult(IosRecoveryOutcome.NothingToLink, null);
            }

            // Waiting for credentials runs under the gate and the caller's token, so a slow
            // sign-in holds off links.
            var account = await _account.GetCredentialsAsync(token).ConfigureAwait(false);
            if (account is null)
            {
                _logger.LogInformation(
                    "{Count} unfinished App Store purchase(s) wait for a sign-in ({Trigger})",
                    waiting.Count,
                    trigger);
                return new IosRecoveryResult(IosRecoveryOutcome.NoAccount, null);
            }

            // Null when the account id is not a GUID. Then every GUID-stamped transaction counts
            // as another user's and is left queued.
            var stampedFor = ApplicationUsernameFor(account.UserId);
            var covered = new List<IosQueuedTransaction>();
            foreach (var transaction in waiting)
            {
                if (IsStampedForAnotherUser(transaction, stampedFor))
                {
                    _slot.ReleaseLeftTransaction(transaction.Handle);
                }
                else
                {
                    covered.Add(transaction);
                }
            }

            if (covered.Count == 0)
            {
                _logger.LogInformation(
                    "{Count} unfinished App Store purchase(s) belong to another Belrirel account; leaving them ({Trigger})",
                    waiting.Count,
                    trigger);
                return new IosRecoveryResult(IosRecoveryOutcome.NothingToLink, null);
            }

            // One receipt covers all queued purchases, so a single POST stands for every covered
            // transaction.
            var result = await PostLinkAsync(account.AccessToken, token).ConfigureAwait(false);
            LogLinkOutcome($"recovery ({trigger})", covered, result);
            // Settle runs before any outcome is returned, so finishing does not depend on which
            // branch logs.
            Settle(covered, result);
            if (result.IsSuccess)
            {
                _logger.LogInformation(
                    "Linked {Count} unfinished App Store purchase(s) to the signed-in account ({Trigger})",
                    covered.Count,
                    trigger);
                _account.RefreshSessionInBackground();
                return new IosRecoveryResult(IosRecoveryOutcome.Linked, null);
            }

            var error = result.Error;
            _logger.LogInformation(
                "Linking {Count} unfinished App Store purchase(s) failed: {Kind} {Status} ({Trigger})",
                covered.Count,
                error.Kind,
                error.HttpStatus,
                trigger);
            return new IosRecoveryResult(
                error.SettlesPurchase
                    ? IosRecoveryOutcome.LinkRejectedFinal
                    : IosRecoveryOutcome.LinkFailed,
                error);
        }
        finally
        {
            _linkGate.Release();
        }
    }

    /// <summary>
    /// Every queued, unfinished paid transaction that no attempt is awaiting a verdict for and that
    /// has not been retired.
    /// </summary>
    private List<IosQueuedTransaction> SettleableTransactions()
    {
        // Transactions an attempt still awaits a verdict for are left to that attempt.
        return _queue.UnfinishedPaidTransactions()
            .Where(t => !_slot.IsAwaitingVerdict(t.Handle)
                && !_slot.IsTransactionRetired(t.TransactionIdentifier))
            .ToList();
    }

    /// <summary>
    /// True when the transaction carries a GUID stamp that differs from <paramref name="userId"/>.
    /// Unstamped transactions, and transactions whose stamp is not a GUID, count as the current
    /// user's.
    /// </summary>
    private static bool IsStampedForAnotherUser(IosQueuedTransaction transaction, string? userId)
    {
        // Normalised like the account stamp. A stamp that is not a GUID yields null and so counts
        // as the current user's, as does a missing stamp.
        var stamped = ApplicationUsernameFor(transaction.ApplicationUsername);
        // Compares normalised forms, so a stamp in a different case or brace style still matches
        // the same user.
        return stamped is not null && stamped != userId;
    }

    private void LogLinkOutcome(
        string caller,
        IReadOnlyList<IosQueuedTransaction> covered,
        Result<IosLinkSubscriptionError> result)
    {
        var transactions = string.Join(
            ", ",
            covered.Select(t => $"{t.ProductId}:{t.TransactionIdentifier}@{t.Handle}"));
        if (result.IsSuccess)
        {
            _logger.LogInformation(
                "StoreKit {Caller} linked; finishing [{Transactions}]; attempt {Attempt}",
                caller,
                transactions,
                _slot.DescribeActive());
            return;
        }

        var error = result.Error;
        _logger.LogInformation(
            "StoreKit {Caller} refused: {Kind} {Status}; {Action} [{Transactions}]; attempt {Attempt}",
            caller,
            error.Kind,
            error.HttpStatus,
            error.SettlesPurchase ? "finishing" : "keeping",
            transactions,
            _slot.DescribeActive());
    }

    private void Settle(IReadOnlyList<IosQueuedTransaction> covered, Result<IosLinkSubscriptionError> result)
    {
        // Only success or a final refusal finishes the covered transactions; any other refusal
        // keeps them queued for a later link.
        if (result.IsError && !result.Error.SettlesPurchase)
        {
            return;
        }

        foreach (var transaction in covered)
        {
            // Each finish is tried separately, so one failing transaction does not stop the rest.
            try
            {
                _queue.Finish(transaction);
            }
            catch (Exception exc)
            {
                // Left queued: the next recovery retries the settlement.
                _logger.LogWarning(
                    exc,
                    "Finishing App Store transaction {TransactionId} failed",
                    transaction.TransactionIdentifier);
                _slot.ReleaseLeftTransaction(transaction.Handle);
                continue;
            }

            // Marked settled in the slot only after StoreKit accepted the finish.
            _slot.Settle(transaction.Handle, transaction.TransactionIdentifier);
        }
    }

    /// <summary>
    /// Posts the receipt to the link endpoint. A success status is a success. Any other status,
    /// transport failure, cancellation or unexpected exception becomes an error.
    /// </summary>
    private async Task<Result<IosLinkSubscriptionError>> PostLinkAsync(string authToken, CancellationToken token)
    {
        try
        {
            // The receipt is read again for every attempt.
            var receipt = _queue.ReadReceiptJson();
            if (string.IsNullOrEmpty(receipt))
            {
                return (Result<IosLinkSubscriptionError>)IosLinkSubscriptionError.NoReceiptFound();
            }

            // Comparing with true also covers a null _linkFaults, where the conditional call
            // yields null.
            if (_linkFaults?.TryConsume() == true)
            {
                // Developer test tool: nothing is sent, and the fake network failure keeps queued
                // transactions queued.
                _logger.LogWarning("Developer test tool failed an App Store link without sending it");
                return (Result<IosLinkSubscriptionError>)IosLinkSubscriptionError.NetworkError(
                    new HttpRequestException("Simulated network failure (developer test tool); nothing was sent."));
            }

            using var request = new HttpRequestMessage(HttpMethod.Post, _linkEndpoint);
            request.Content = new StringContent(receipt, System.Text.Encoding.UTF8, "application/json");
            request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", authToken);

            using var httpClient = _httpClientFactory.CreateClient(_httpClientName);
            using var response = await httpClient.SendAsync(request, token).ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                return Result<IosLinkSubscriptionError>.Success();
            }

            // A failed body read is only logged; the refusal is still built from the status code.
            var body = await LinkResponseBody.ReadAsync(response.Content, token, ex =>
                _logger.LogWarning(ex, "Reading a refused App Store link response failed"))
                .ConfigureAwait(false);
            return (Result<IosLinkSubscriptionError>)IosLinkSubscriptionError.FromHttpResponse(response.StatusCode, body);
        }
        catch (HttpRequestException exc)
        {
            return (Result<IosLinkSubscriptionError>)IosLinkSubscriptionError.NetworkError(exc);
        }
        catch (OperationCanceledException exc)
        {
            return (Result<IosLinkSubscriptionError>)IosLinkSubscriptionError.Cancelled(exc);
        }
        catch (Exception exc)
        {
            return (Result<IosLinkSubscriptionError>)IosLinkSubscriptionError.Unknown(exc.Message, exc);
        }
    }
}

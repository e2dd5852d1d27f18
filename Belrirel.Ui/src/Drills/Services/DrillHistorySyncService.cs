/*
 * Keeps drill hand history in step between the local store and the cloud, in both directions.
 * Hands are saved locally first and then sent to the cloud, either one at a time or by draining
 * every unsynced row in batches of UploadBatchSize. The server's per-hand outcome decides whether
 * each local row is marked synced, deleted or left for a later try. Pulling walks the server's
 * change feed page by page from a stored cursor, merging each page locally and committing the
 * cursor after every page. Each direction checks the sync gate first and stops if the signed-in
 * account changes during a pass.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Belrirel.Api.Contracts.Drills;
using Belrirel.Api.Contracts.Drills.Models;
using Belrirel.Api.Contracts.Sync;
using Belrirel.Core.Drills;
using Belrirel.Ui.Features.Shared.Services;
using Belrirel.Results;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.Drills.Services;

/// <summary>Keeps drill hand history in step between the local store and the cloud.</summary>
public class DrillHistorySyncService : IDrillHistorySyncService
{
    /// <summary>
    /// Number of changes asked for per page when pulling from the server's change feed.
    /// </summary>
    public const int ChangesPageSize = 100;
    /// <summary>
    /// Also decides when the upload loop ends: a batch shorter than this means the local store had
    /// no more unsynced hands.
    /// </summary>
    public const int UploadBatchSize = 100;
    /// <summary>
    /// With 100 hands per batch, this caps one upload pass at 500,000 hands.
    /// </summary>
    public const int MaxUploadBatchesPerPass = 5000;

    /// <summary>
    /// Wall-clock ceiling on one pull. Free Micro is about two and a half seconds a page, so a
    /// first pull through a large local backlog can take many minutes; this keeps one sync inside
    /// the background treadmill's budget. The cursor is committed after every page, so the next
    /// sync resumes where this one stopped and cannot loop.
    /// </summary>
    public static readonly TimeSpan MaxPullDuration = TimeSpan.FromMinutes(10);

    private readonly IDrillHistoryLocalService _localService;
    private readonly ICloudDrillHistoryService _cloudService;
    /// <summary>
    /// Uploads and downloads are checked separately, so a user can allow one direction without the
    /// other.
    /// </summary>
    private readonly ICloudSyncGate _syncGate;
    /// <summary>
    /// UserId is read once when a pass starts and compared again after each fetch.
    /// </summary>
    private readonly ICurrentUserIdProvider _currentUser;
    private readonly ILogger<DrillHistorySyncService> _logger;

    public DrillHistorySyncService(
        IDrillHistoryLocalService localService,
        ICloudDrillHistoryService cloudService,
        ICloudSyncGate syncGate,
        ICurrentUserIdProvider currentUser,
        ILogger<DrillHistorySyncService> logger)
    {
        _localService = localService;
        _cloudService = cloudService;
        _syncGate = syncGate;
        _currentUser = currentUser;
        _logger = logger;
    }

    /// <summary>
    /// Maps and saves the hand with no gate check, so the local copy is stored even when cloud sync
    /// is off. The returned entity can be handed to SyncHandToCloudAsync.
    /// </summary>
    public async Task<DrillHandHistory> SaveHandLocallyAsync(DrillGameHistory history)
    {
        var entity = DrillHandHistoryMapper.ToLocalEntity(history);
        await _localService.SaveHandAsync(entity).ConfigureAwait(false);
        return entity;
    }

    /// <summary>
    /// Submits one hand as a batch of one. Failures are logged and never thrown, and the local row
    /// stays as it was.
    /// </summary>
    public async Task SyncHandToCloudAsync(DrillHandHistory entity, CancellationToken ct = default)
    {
        if (!_syncGate.CanUpload(CloudSyncFeature.DrillHandHistory))
        {
            _logger.LogInformation("Skipping drill hand cloud sync: uploads are disabled.");
            return;
        }

        try
        {
            var request = DrillHandHistoryMapper.ToApiRequest(entity);
            var batch = new SubmitDrillHandsRequest { Hands = [request] };
            var result = await _cloudService.SubmitHandsAsync(batch, ct).ConfigureAwait(false);
            if (result.IsError)
            {
                _logger.LogError("Failed to sync drill hand to server: {Error}", result.Error.Details);
                return;
            }

            // The counts are discarded here; only the local marking or deleting matters.
            await ApplySubmitOutcomesAsync([entity], result.Value).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            // This catch also absorbs OperationCanceledException, so cancelling never reaches the
            // caller.
            _logger.LogError(ex, "Error syncing drill hand to cloud");
        }
    }

    /// <summary>
    /// Drains unsynced hands batch by batch. It stops when the store is empty, a batch is short,
    /// nothing in a batch was resolved, the account changes, or the cap is hit. The tally gathered
    /// so far is returned even after cancellation or an error.
    /// </summary>
    public async Task<DrillHandUploadResult> UploadPendingHandsAsync(CancellationToken ct = default)
    {
        if (!_syncGate.CanUpload(CloudSyncFeature.DrillHandHistory))
        {
            _logger.LogInformation("Skipping pending drill hand upload: uploads are disabled.");
            return DrillHandUploadResult.Empty;
        }

        var tally = DrillHandUploadResult.Empty;
        var pending = 0;
        var batches = 0;
        var account = _currentUser.UserId;

        try
        {
            for (var batch = 0; ; batch++)
            {
                ct.ThrowIfCancellationRequested();

                if (batch >= MaxUploadBatchesPerPass)
                {
                    _logger.LogWarning(
                        "Stopping drill hand upload after {Batches} batches ({Count} hands); the rest goes with the next sync.",
                        MaxUploadBatchesPerPass, tally.Uploaded);
                    break;
                }

                // There is no offset: the loop relies on resolved hands being marked synced or
                // deleted, so the next call returns different rows.
                var unsyncedHands = await _localService.GetUnsyncedHandsAsync(UploadBatchSize).ConfigureAwait(false);
                if (unsyncedHands.Count == 0)
                    break;

                // Compared after the local fetch and before the submit, so a changed account stops
                // the pass before its batch is sent.
                if (_currentUser.UserId != account)
                {
                    _logger.LogWarning(
                        "Stopping drill hand upload after {Batches} batch(es): the signed-in account changed mid-pass.",
                        batches);
                    break;
                }

                // Pending counts only hands from batches that were actually submitted, not the
                // whole backlog.
                pending += unsyncedHands.Count;
                batches++;
                var batchResult = await UploadBatchAsync(unsyncedHands, ct).ConfigureAwait(false);
                tally += batchResult;

                // If nothing in a batch was resolved, the same rows would be fetched again and
                // resubmitted forever. For example, 100 hands all unanswered stops here. A batch
                // of 37 is under 100, so the store is drained.
                if (batchResult.Resolved == 0 || unsyncedHands.Count < UploadBatchSize)
                    break;
            }

            _logger.LogInformation(
                "Drill hand upload complete: uploaded {Uploaded} of {Pending} pending across {Batches} batch(es); {AlreadyOnServer} already on the server, {DeletedOnServer} deleted on the server, {Failed} failed.",
                tally.Uploaded, pending, batches, tally.AlreadyOnServer, tally.DeletedOnServer, tally.Failed);
        }
        catch (OperationCanceledException)
        {
            _logger.LogInformation(
                "Drill hand upload cancelled: uploaded {Uploaded} of {Pending} pending; {AlreadyOnServer} already on the server, {DeletedOnServer} deleted on the server, {Failed} failed.",
                tally.Uploaded, pending, tally.AlreadyOnServer, tally.DeletedOnServer, tally.Failed);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex,
                "Error uploading pending drill hands after uploading {Uploaded} of {Pending} pending.",
                tally.Uploaded, pending);
        }

        return tally;
    }

    /// <summary>
    /// Maps and submits one batch. A transport error counts every hand as failed and changes
    /// nothing locally.
    /// </summary>
    private async Task<DrillHandUploadResult> UploadBatchAsync(List<DrillHandHistory> hands, CancellationToken ct)
    {
        var apiRequests = hands.Select(h => DrillHandHistoryMapper.ToApiRequest(h)).ToList();
        var batch = new SubmitDrillHandsRequest { Hands = apiRequests };
        var result = await _cloudService.SubmitHandsAsync(batch, ct).ConfigureAwait(false);
        if (result.IsError)
        {
            _logger.LogError("Failed to sync {Count} pending hands: {Error}", apiRequests.Count, result.Error.Details);
            // Positions are stored, already on server, deleted on server, failed, in the same
            // order as at the end of ApplySubmitOutcomesAsync.
            return new DrillHandUploadResult(0, 0, 0, apiRequests.Count);
        }

        return await ApplySubmitOutcomesAsync(hands, result.Value).ConfigureAwait(false);
    }

    /// <summary>
    /// Matches server outcomes to submitted hands by client hand id, then marks or deletes local
    /// rows. A null Hands list counts every hand as unanswered. For example, three hands answered
    /// Stored, AlreadyDeleted and nothing give (1, 0, 1, 1).
    /// </summary>
    private async Task<DrillHandUploadResult> ApplySubmitOutcomesAsync(
        IReadOnlyList<DrillHandHistory> submitted, SubmitDrillHandsResponse response)
    {
        var outcomes = response.Hands ?? new List<SubmittedDrillHand>();
        // With duplicate ClientHandId entries, the indexer lets the last outcome win.
        var byClientId = new Dictionary<Guid, SubmittedDrillHand>(outcomes.Count);
        foreach (var outcome in outcomes)
            byClientId[outcome.ClientHandId] = outcome;

        // Pairs of local hand id and server hand id, needed to mark rows synced.
        var synced = new List<(Guid, Guid)>();
        var deletedServerSide = new List<Guid>();
        var stored = 0;
        var alreadyOnServer = 0;
        var unanswered = 0;

        foreach (var hand in submitted)
        {
            // A hand the server did not answer is left unsynced.
            if (!byClientId.TryGetValue(hand.Id, out var outcome))
            {
                unanswered++;
                continue;
            }

            switch (outcome.Outcome)
            {
                case DrillHandSubmitOutcome.Stored:
                    synced.Add((hand.Id, outcome.ServerHandId));
                    stored++;
                    break;
                case DrillHandSubmitOutcome.AlreadyStored:
                    synced.Add((hand.Id, outcome.ServerHandId));
                    alreadyOnServer++;
                    break;
                // The server already deleted this hand, so the local copy is removed rather than
                // marked synced.
                case DrillHandSubmitOutcome.AlreadyDeleted:
                    deletedServerSide.Add(hand.Id);
                    break;
                // Any outcome value not handled above counts as unanswered, so the hand stays
                // unsynced.
                default:
                    unanswered++;
                    break;
            }
        }

        // Local writes happen only after every hand is classified, and are skipped when their
        // lists are empty.
        if (synced.Count > 0)
            await _localService.MarkHandsSyncedAsync(synced).ConfigureAwait(false);

        if (deletedServerSide.Count > 0)
            await _localService.DeleteHandsAsync(deletedServerSide).ConfigureAwait(false);

        if (unanswered > 0)
        {
            _logger.LogWarning(
                "The server reported no outcome for {Count} submitted drill hands; they stay unsynced and are retried.",
                unanswered);
        }

        return new DrillHandUploadResult(stored, alreadyOnServer, deletedServerSide.Count, unanswered);
    }

    /// <summary>
    /// Reports NotMirrored whenever downloads are disabled, whatever the local store holds.
    /// </summary>
    public async Task<DrillHistoryCoverage> GetHistoryCoverageAsync()
    {
        if (!_syncGate.CanDownload(CloudSyncFeature.DrillHandHistory))
            return DrillHistoryCoverage.NotMirrored;

        return await _localService.GetHistoryCoverageAsync().ConfigureAwait(false);
    }

    /// <summary>
    /// Reads the cached server total; a missing stats row or a total of zero or less becomes null,
    /// meaning unknown.
    /// </summary>
    private async Task<int?> CachedTotalHandsAsync()
    {
        var stats = await _localService.GetLocalStatsAsync().ConfigureAwait(false);
        return stats is null || stats.TotalHands <= 0 ? null : stats.TotalHands;
    }

    /// <summary>
    /// Asks the server for its total and refreshes the cached stats. Any error gives null, so
    /// progress is reported without a total. Cancellation is rethrown so the pull's own cancel
    /// handler logs it.
    /// </summary>
    private async Task<int?> FetchTotalHandsAsync(CancellationToken ct)
    {
        try
        {
            var result = await _cloudService.GetStatsAsync(ct).ConfigureAwait(false);
            if (result.IsError)
            {
                _logger.LogInformation(
                    "No drill hand total available, so the pull reports progress without one: {Error}",
                    result.Error.Details);
                return null;
            }

            var stats = result.Value.Stats;
            await _localService.UpdateLocalStatsAsync(stats).ConfigureAwait(false);
            return stats.TotalHands <= 0 ? null : stats.TotalHands;
        }
        catch (OperationCanceledException)
        {
            throw;
        }
        catch (Exception ex)
        {
            _logger.LogInformation(ex, "No drill hand total available, so the pull reports progress without one.");
            return null;
        }
    }

    /// <summary>
    /// Walks the change feed from the stored cursor, merging each page and committing the cursor
    /// before the next request. The walk ends on the time limit, a feed error, an account change, a
    /// last page, or a cursor that does not move. Coverage is recorded only for a walk that reached
    /// the end.
    /// </summary>
    public async Task<DrillHandPullResult> PullServerHandsAsync(
        IProgress<DrillHandSyncProgress>? progress = null, CancellationToken ct = default)
    {
        if (!_syncGate.CanDownload(CloudSyncFeature.DrillHandHistory))
        {
            _logger.LogInformation("Skipping server drill hand pull: downloads are disabled.");
            return DrillHandPullResult.Empty;
        }

        var merged = DrillHandMergeResult.Empty;
        var seen = 0;
        var pages = 0;
        var account = _currentUser.UserId;

        try
        {
            // A null cursor means the walk starts from the beginning of history.
            var cursor = await _localService.GetHandChangesCursorAsync().ConfigureAwait(false);
            var startedFrom = cursor;
            var startedAt = Stopwatch.GetTimestamp();
            DateTime? syncedThrough = null;
            var caughtUp = false;
            // A running count of local hands for progress reports, adjusted per page by inserts
            // minus deletes. For example, 500 held plus 80 inserted minus 5 deleted gives 575.
            var handsHeld = await _localService.GetHandCountAsync().ConfigureAwait(false);
            // The cached total is used first; the server is asked at most once, and only when more
            // pages remain.
            var totalOnServer = await CachedTotalHandsAsync().ConfigureAwait(false);
            var askedForTotal = false;

            while (true)
            {
                ct.ThrowIfCancellationRequested();

                var elapsed = Stopwatch.GetElapsedTime(startedAt);
                if (elapsed >= MaxPullDuration)
                {
                    _logger.LogWarning(
                        "Stopping drill hand pull after {ElapsedSeconds:F0}s ({Pages} pages, {Seen} changes); the rest resumes from the stored cursor on the next sync.",
                        elapsed.TotalSeconds, pages, seen);
                    break;
                }

                var result = await _cloudService.GetHandChangesAsync(cursor, ChangesPageSize, ct).ConfigureAwait(false);
                if (result.IsError)
                {
                    _logger.LogError("Failed to pull drill hand changes at page {Page}: {Error}", pages, result.Error.Details);
                    break;
                }

                // Checked after the fetch and before the merge, so a page fetched under the
                // previous account is never applied.
                if (_currentUser.UserId != account)
                {
                    _logger.LogWarning(
                        "Stopping drill hand pull at page {Page}: the signed-in account changed mid-walk.",
                        pages);
                    break;
                }

                ChangesPage<DrillHandHistory> page = result.Value;
                pages++;
                seen += page.Items.Count;

                var pageMerge = await _localService.ApplyHandChangesAsync(page.Items).ConfigureAwait(false);
                merged += pageMerge;
                handsHeld += pageMerge.Inserted - pageMerge.Deleted;

                var advanced = false;
                var next = page.NextCursor;
                // The cursor is stored only when it is non-empty and new. It is saved before the
                // next request, so a stopped walk resumes after this page.
                if (!string.IsNullOrEmpty(next) && next != cursor)
                {
                    await _localService.SetHandChangesCursorAsync(next).ConfigureAwait(false);
                    cursor = next;
                    advanced = true;
                }

                // Keeps the latest non-null watermark; a page without one keeps the earlier value.
                syncedThrough = page.SyncedThrough ?? syncedThrough;

                if (!totalOnServer.HasValue && !askedForTotal && page.HasMore)
                {
                    askedForTotal = true;
                    totalOnServer = await FetchTotalHandsAsync(ct).ConfigureAwait(false);
                }

                progress?.Report(new DrillHandSyncProgress(handsHeld, totalOnServer));

                // Checked before the cursor check, so a last page with no new cursor still counts
                // as caught up.
                if (!page.HasMore)
                {
                    caughtUp = true;
                    break;
                }

                // More changes are promised but the cursor did not move, so asking again would
                // fetch the same page endlessly.
                if (!advanced)
                {
                    _logger.LogWarning(
                        "Stopping drill hand pull at page {Page}: the feed reports more changes but returned no new cursor.",
                        pages);
                    break;
                }
            }

            // Walks stopped by the time limit, an error or an account change leave the recorded
            // coverage untouched.
            if (caughtUp && _currentUser.UserId == account)
            {
                if (!syncedThrough.HasValue)
                {
                    _logger.LogWarning(
                        "The drill hand feed reported itself caught up without a watermark; recording coverage without one.");
                }

                await _localService.SetHandsCaughtUpAsync(syncedThrough).ConfigureAwait(false);
            }

            _logger.LogInformation(
                "Drill hand pull complete in {ElapsedMs}ms: {Inserted} inserted, {Updated} updated, {Deleted} removed of {Seen} changes across {Pages} page(s){Resumed}; synced through {SyncedThrough}.",
                (int)Stopwatch.GetElapsedTime(startedAt).TotalMilliseconds,
                merged.Inserted,
                merged.Updated,
                merged.Deleted,
                seen,
                pages,
                startedFrom == null ? " from the start of history" : " resuming a previous walk",
                caughtUp
                    ? syncedThrough?.ToString("O") ?? "no reported watermark"
                    : "an unfinished walk");
        }
        catch (OperationCanceledException)
        {
            _logger.LogInformation(
                "Server drill hand pull cancelled: {Inserted} inserted, {Updated} updated, {Deleted} removed of {Seen} changes across {Pages} page(s).",
                merged.Inserted, merged.Updated, merged.Deleted, seen, pages);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error pulling drill hand changes after {Pages} page(s).", pages);
        }

        // Returned on every path, with the counts reached before any stop, cancellation or error.
        return new DrillHandPullResult(merged, seen, pages);
    }
}

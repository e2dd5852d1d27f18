/*
 * Stores drill hand histories, per-user sync-state markers and summary stats in a local EF Core
 * database, and applies server change batches to it. Each public method opens its own short-lived
 * context from the factory and disposes it on return, so no tracked entities carry over between
 * calls. Hands go out through GetUnsyncedHandsAsync and MarkHandsSyncedAsync, and server changes
 * come back through ApplyHandChangesAsync. Progress on the pull side is held in sync-state rows
 * whose keys are built from the current user id each time they are read.
 */
using Belrirel.Api.Contracts.Drills.Models;
using Microsoft.EntityFrameworkCore;
using Belrirel.Ui.Data;
using Belrirel.Ui.Data.Models;
using Belrirel.Ui.Features.Shared.Services;

namespace Belrirel.Ui.Features.Drills.Services;

public class DrillHistoryLocalService : IDrillHistoryLocalService
{
    /// <summary>
    /// Each method creates a fresh context from this factory, so a failed save leaves nothing
    /// pending for later calls.
    /// </summary>
    private readonly IDbContextFactory<LocalDbContext> _dbContextFactory;
    /// <summary>
    /// The user id is read whenever a key property is evaluated, so keys follow whoever is current
    /// at call time.
    /// </summary>
    private readonly ICurrentUserIdProvider _currentUser;

    public DrillHistoryLocalService(IDbContextFactory<LocalDbContext> dbContextFactory, ICurrentUserIdProvider currentUser)
    {
        _dbContextFactory = dbContextFactory;
        _currentUser = currentUser;
    }

    // Sync-state keys are scoped to the current user.
    private string ChangesCursorKey => LocalSyncStateKeys.ForUser("drills.hands.changes.cursor", _currentUser.UserId);

    /// <summary>
    /// Holds the pull watermark, written in round-trip "O" format by SetHandsCaughtUpAsync.
    /// </summary>
    private string SyncedThroughKey => LocalSyncStateKeys.ForUser("drills.hands.changes.syncedThrough", _currentUser.UserId);

    /// <summary>
    /// Only the presence of this row is checked when reading coverage; its stored value is not
    /// inspected.
    /// </summary>
    private string CaughtUpKey => LocalSyncStateKeys.ForUser("drills.hands.changes.caughtUp", _currentUser.UserId);

    public async Task SaveHandAsync(DrillHandHistory hand)
    {
        await using var db = await _dbContextFactory.CreateDbContextAsync().ConfigureAwait(false);
        db.DrillHandHistories.Add(hand);
        await db.SaveChangesAsync().ConfigureAwait(false);
    }

    public async Task SaveHandsAsync(IEnumerable<DrillHandHistory> hands)
    {
        await using var db = await _dbContextFactory.CreateDbContextAsync().ConfigureAwait(false);
        db.DrillHandHistories.AddRange(hands);
        await db.SaveChangesAsync().ConfigureAwait(false);
    }

    /// <summary>
    /// Returns the oldest pending hands first, ordered by PlayedAt, with their decisions loaded so
    /// a caller can upload them whole; soft-deleted rows are skipped even if unsynced.
    /// </summary>
    public async Task<List<DrillHandHistory>> GetUnsyncedHandsAsync(int limit = 50)
    {
        await using var db = await _dbContextFactory.CreateDbContextAsync().ConfigureAwait(false);

        return await db.DrillHandHistories
            .Where(h => !h.IsSynced && !h.IsDeleted)
            .OrderBy(h => h.PlayedAt)
            .Take(limit)
            .Include(h => h.Decisions)
            .ToListAsync()
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Flags the given local hands as synced and records the server id each one was assigned.
    /// </summary>
    public async Task MarkHandsSyncedAsync(IReadOnlyList<(Guid LocalId, Guid ServerId)> handIdMappings)
    {
        await using var db = await _dbContextFactory.CreateDbContextAsync().ConfigureAwait(false);

        // Local ids with no matching row are ignored; nothing is created for them.
        var localIds = handIdMappings.Select(m => m.LocalId).ToList();
        var hands = await db.DrillHandHistories
            .Where(h => localIds.Contains(h.Id))
            .ToListAsync()
            .ConfigureAwait(false);

        // ToDictionary throws on a repeated LocalId, which happens before any change is saved.
        var mappingDict = handIdMappings.ToDictionary(m => m.LocalId, m => m.ServerId);

        foreach (var hand in hands)
        {
            hand.IsSynced = true;
            if (mappingDict.TryGetValue(hand.Id, out var serverId))
            {
                hand.ServerHandId = serverId;
            }
        }

        await db.SaveChangesAsync().ConfigureAwait(false);
    }

    /// <summary>
    /// Removes the rows outright rather than setting IsDeleted; ids that match no row are ignored.
    /// </summary>
    public async Task DeleteHandsAsync(IReadOnlyList<Guid> localIds)
    {
        await using var db = await _dbContextFactory.CreateDbContextAsync().ConfigureAwait(false);

        var hands = await db.DrillHandHistories
            .Where(h => localIds.Contains(h.Id))
            .ToListAsync()
            .ConfigureAwait(false);

        db.DrillHandHistories.RemoveRange(hands);
        await db.SaveChangesAsync().ConfigureAwait(false);
    }

    /// <summary>
    /// Removes the same set of rows GetUnsyncedHandsAsync would pick, without a limit, and returns
    /// how many were removed.
    /// </summary>
    public async Task<int> DeleteUnsyncedHandsAsync(CancellationToken ct = default)
    {
        await using var db = await _dbContextFactory.CreateDbContextAsync(ct).ConfigureAwait(false);

        var hands = await db.DrillHandHistories
            .Where(h => !h.IsSynced && !h.IsDeleted)
            .ToListAsync(ct)
            .ConfigureAwait(false);

        db.DrillHandHistories.RemoveRange(hands);
        await db.SaveChangesAsync(ct).ConfigureAwait(false);
        return hands.Count;
    }

    public async Task<string?> GetHandChangesCursorAsync()
    {
        await using var db = await _dbContextFactory.CreateDbContextAsync().ConfigureAwait(false);
        var key = ChangesCursorKey;
        var value = await db.SyncState
            .Where(s => s.Key == key)
            .Select(s => s.Value)
            .FirstOrDefaultAsync()
            .ConfigureAwait(false);
        // A missing row and a stored empty string both come back as null, so callers see one state
        // meaning no cursor yet.
        return string.IsNullOrEmpty(value) ? null : value;
    }

    public Task SetHandChangesCursorAsync(string cursor)
        => SetSyncStateAsync(ChangesCursorKey, cursor);

    public async Task<int> GetHandCountAsync()
    {
        await using var db = await _dbContextFactory.CreateDbContextAsync().ConfigureAwait(false);
        // Soft-deleted rows are left out of the count.
        return await db.DrillHandHistories.CountAsync(h => !h.IsDeleted).ConfigureAwait(false);
    }

    public async Task<DrillHistoryCoverage> GetHistoryCoverageAsync()
    {
        await using var db = await _dbContextFactory.CreateDbContextAsync().ConfigureAwait(false);

        var caughtUpKey = CaughtUpKey;
        var watermarkKey = SyncedThroughKey;
        // Both keys are fetched in one query; either may be absent from the dictionary.
        var values = await db.SyncState
            .Where(s => s.Key == caughtUpKey || s.Key == watermarkKey)
            .ToDictionaryAsync(s => s.Key, s => s.Value)
            .ConfigureAwait(false);

        return DrillHistoryCoverage.FromStoredState(
            values.ContainsKey(caughtUpKey),
            values.GetValueOrDefault(watermarkKey),
            hasLocalCreatedHand: true);
    }

    public async Task SetHandsCaughtUpAsync(DateTime? syncedThrough)
    {
        // Caught-up is written before the watermark in a separate save, so a failure between them
        // leaves caught-up set without a new watermark.
        await SetSyncStateAsync(CaughtUpKey, "1").ConfigureAwait(false);
        // A null watermark leaves any earlier stored watermark unchanged.
        if (syncedThrough is DateTime watermark)
        {
            await SetSyncStateAsync(SyncedThroughKey, watermark.ToString("O", System.Globalization.CultureInfo.InvariantCulture)).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Inserts the row when the key is new, otherwise overwrites its value in place.
    /// </summary>
    private async Task SetSyncStateAsync(string key, string value)
    {
        await using var db = await _dbContextFactory.CreateDbContextAsync().ConfigureAwait(false);
        var row = await db.SyncState.FirstOrDefaultAsync(s => s.Key == key).ConfigureAwait(false);
        if (row is null)
        {
            db.SyncState.Add(new LocalSyncState { Key = key, Value = value });
        }
        else
        {
            row.Value = value;
        }
        await db.SaveChangesAsync().ConfigureAwait(false);
    }

    /// <summary>
    /// Merges a server batch into local rows and returns how many were inserted, updated and
    /// deleted; an empty batch returns without opening a context.
    /// </summary>
    public async Task<DrillHandMergeResult> ApplyHandChangesAsync(IReadOnlyList<DrillHandHistory> changes)
    {
        if (changes.Count == 0)
        {
            return DrillHandMergeResult.Empty;
        }

        // Match each incoming change to its local row by server id, with a client-id fallback.
        var serverIds = changes.Select(c => c.Id).ToList();
        // ClientHandId on an incoming change refers to a local Id, which is how a hand uploaded
        // from this device is recognised before its server id is stored.
        var clientIds = changes.Where(c => c.ClientHandId.HasValue).Select(c => c.ClientHandId!.Value).ToList();

        await using var db = await _dbContextFactory.CreateDbContextAsync().ConfigureAwait(false);

        // Ids are gathered with untracked queries first, so only matched hands are then loaded and
        // tracked with their decisions.
        var matchedIds = (await db.DrillHandHistories.AsNoTracking()
                .Where(h => h.ServerHandId != null && serverIds.Contains(h.ServerHandId!.Value))
                .Select(h => h.Id)
                .ToListAsync()
                .ConfigureAwait(false))
            .ToHashSet();

        if (clientIds.Count > 0)
        {
            matchedIds.UnionWith(await db.DrillHandHistories.AsNoTracking()
                .Where(h => clientIds.Contains(h.Id))
                .Select(h => h.Id)
                .ToListAsync()
                .ConfigureAwait(false));
        }

        var local = matchedIds.Count == 0
            ? []
            : await db.DrillHandHistories
                .Include(h => h.Decisions)
                .Where(h => matchedIds.Contains(h.Id))
                .ToListAsync()
                .ConfigureAwait(false);

        // Both lookups are kept current through the loop so later changes in the same batch see
        // earlier ones; for example, an insert for server id S followed by an edit of S in one
        // batch matches the new row and counts one insert and one update.
        var byServerId = new Dictionary<Guid, DrillHandHistory>();
        var byLocalId = new Dictionary<Guid, DrillHandHistory>();
        foreach (var hand in local)
        {
            byLocalId[hand.Id] = hand;
            if (hand.ServerHandId is Guid sid)
            {
                byServerId[sid] = hand;
            }
        }

        int inserted = 0, updated = 0, deleted = 0;

        foreach (var change in changes)
        {
            var hit = Match(change, byServerId, byLocalId);

            if (change.IsDeleted)
            {
                // A tombstone for a hand we never stored is a no-op: there is nothing to remove
                // and resurrecting it from a tombstone would be wrong.
                if (hit is not null)
                {
                    db.DrillHandHistories.Remove(hit);
                    // Dropping the deleted row from both lookups means a later non-deleted change
                    // for the same id in this batch is inserted as a new hand.
                    byLocalId.Remove(hit.Id);
                    if (hit.ServerHandId is Guid sid)
                    {
                        byServerId.Remove(sid);
                    }
                    deleted++;
                }
            }
            else if (hit is null)
            {
                var fresh = DrillHandHistoryMapper.FromApiModel(change);
                db.DrillHandHistories.Add(fresh);
                byLocalId[fresh.Id] = fresh;
                // The new row is keyed by the change's own Id, the server id, matching how
                // byServerId is filled from stored rows.
                byServerId[change.Id] = fresh;
                inserted++;
            }
            else
            {
                DrillHandHistoryMapper.ApplyApiModel(hit, change);
                db.DrillHandDecisions.AddRange(hit.Decisions);
                updated++;
            }
        }

        // One save keeps the whole batch atomic in a single transaction.
        await db.SaveChangesAsync().ConfigureAwait(false);

        return new DrillHandMergeResult(inserted, updated, deleted);
    }

    /// <summary>
    /// Server id wins over client id; a change matching neither returns null and is inserted unless
    /// it is a tombstone.
    /// </summary>
    private static DrillHandHistory? Match(
        DrillHandHistory change,
        Dictionary<Guid, DrillHandHistory> byServerId,
        Dictionary<Guid, DrillHandHistory> byLocalId)
    {
        if (byServerId.TryGetValue(change.Id, out var byServer))
        {
            return byServer;
        }

        if (change.ClientHandId is Guid clientId && byLocalId.TryGetValue(clientId, out var byLocal))
        {
            return byLocal;
        }

        return null;
    }

    /// <summary>
    /// Removes every row of hands, decisions and stats for all users, not only the current one.
    /// </summary>
    public async Task ClearAllAsync(CancellationToken ct = default)
    {
        await using var db = await _dbContextFactory.CreateDbContextAsync(ct).ConfigureAwait(false);
        // Cursors and bootstrap markers go too, for every user they were scoped to.
        var cursorPrefix = "drills.hands.changes.cursor";
        // A key is deleted when it equals one of these names exactly or begins with the name
        // followed by a colon.
        var watermarkPrefix = "drills.hands.changes.syncedThrough";
        var caughtUpPrefix = "drills.hands.changes.caughtUp";

        // Decisions are deleted before hands, and each ExecuteDeleteAsync runs at once as its own
        // statement outside change tracking, so no SaveChangesAsync is needed.
        await db.DrillHandDecisions.ExecuteDeleteAsync(ct).ConfigureAwait(false);
        await db.DrillHandHistories.ExecuteDeleteAsync(ct).ConfigureAwait(false);
        await db.DrillUserStats.ExecuteDeleteAsync(ct).ConfigureAwait(false);
        await db.SyncState.Where(s =>
            s.Key == cursorPrefix || s.Key.StartsWith(cursorPrefix + ":")
            || s.Key == watermarkPrefix || s.Key.StartsWith(watermarkPrefix + ":")
            || s.Key == caughtUpPrefix || s.Key.StartsWith(caughtUpPrefix + ":")
        ).ExecuteDeleteAsync(ct).ConfigureAwait(false);
    }

    /// <summary>
    /// Returns null when no stats row exists.
    /// </summary>
    public async Task<DrillUserStats?> GetLocalStatsAsync()
    {
        await using var db = await _dbContextFactory.CreateDbContextAsync().ConfigureAwait(false);
        return await LatestStatsAsync(db).ConfigureAwait(false);
    }

    // Callers read the most recently updated row, so stale duplicates are shadowed.
    private static Task<DrillUserStats?> LatestStatsAsync(LocalDbContext db)
        => db.DrillUserStats.OrderByDescending(s => s.LastUpdated).FirstOrDefaultAsync();

    /// <summary>
    /// Updates the newest stats row in place, or inserts the given object with a new Id when there
    /// is none; older rows are left as they are.
    /// </summary>
    public async Task UpdateLocalStatsAsync(DrillUserStats stats)
    {
        await using var db = await _dbContextFactory.CreateDbContextAsync().ConfigureAwait(false);
        var existing = await LatestStatsAsync(db).ConfigureAwait(false);
        if (existing is null)
        {
            stats.Id = Guid.NewGuid();
            db.DrillUserStats.Add(stats);
        }
        else
        {
            // Only these five fields are copied; the incoming Id and any other fields are ignored
            // on update.
            existing.TotalHands = stats.TotalHands;
            existing.TotalCorrectHands = stats.TotalCorrectHands;
            existing.AvgAccuracy = stats.AvgAccuracy;
            existing.AvgEvDiff = stats.AvgEvDiff;
            existing.LastUpdated = stats.LastUpdated;
        }
        await db.SaveChangesAsync().ConfigureAwait(false);
    }
}

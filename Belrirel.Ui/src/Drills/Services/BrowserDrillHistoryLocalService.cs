/*
 * Keeps a local copy of drill hand history and the user's drill stats in browser storage, along
 * with the bookkeeping that drives sync with the server. All hands are stored as one JSON array
 * under a single key. Every operation reads the whole list, changes it in memory and writes it all
 * back, and nothing is cached between calls. Local saves and merged server changes both pass
 * through TrimAndSave, which caps the list. Sync state (changes cursor, caught-up flag,
 * synced-through time) is kept under keys suffixed with the current user id, which is read again
 * on every access.
 */
using System.Runtime.Versioning;
using System.Text.Json;
using Belrirel.Api.Contracts.Drills.Models;
using Belrirel.Ui.Features.Shared.Services;
using Belrirel.Ui.Shared.Utilities;

namespace Belrirel.Ui.Features.Drills.Services;

/// <summary>
/// Browser (WASM) implementation of <see cref="IDrillHistoryLocalService"/> using LocalStorage.
/// </summary>
[SupportedOSPlatform("browser")]
public class BrowserDrillHistoryLocalService : IDrillHistoryLocalService
{
    private const string HandsKey = "drill_hands";
    private const string StatsKey = "drill_stats";
    private const string ChangesCursorKeyPrefix = "drill_hand_changes_cursor";
    private const string SyncedThroughKeyPrefix = "drill_hand_synced_through";
    private const string CaughtUpKeyPrefix = "drill_hand_caught_up";
    private const string TrimmedKey = "drill_hands_trimmed";

    /// <summary>
    /// Upper bound that TrimAndSave enforces after each save or merge; with 503 hands present, 3
    /// are dropped.
    /// </summary>
    internal const int MaxStoredHands = 500;

    private readonly ICurrentUserIdProvider _currentUser;

    public BrowserDrillHistoryLocalService(ICurrentUserIdProvider currentUser)
    {
        _currentUser = currentUser;
    }

    /// <summary>
    /// Per-user cursor key (signed-in) with a shared fallback (signed-out).
    /// </summary>
    private string ChangesCursorKey => ForCurrentUser(ChangesCursorKeyPrefix);

    private string SyncedThroughKey => ForCurrentUser(SyncedThroughKeyPrefix);

    private string CaughtUpKey => ForCurrentUser(CaughtUpKeyPrefix);

    private string ForCurrentUser(string prefix)
    {
        var userId = _currentUser.UserId;
        // With user id "u1" the cursor key becomes "drill_hand_changes_cursor:u1"; a null or empty
        // id falls back to the bare prefix, so all signed-out sessions share one set of sync keys.
        return string.IsNullOrEmpty(userId) ? prefix : prefix + ":" + userId;
    }

    public Task SaveHandAsync(DrillHandHistory hand)
    {
        // Appends without checking for an existing hand with the same Id, then trims and rewrites
        // the whole list.
        var hands = GetStoredHands();
        hands.Add(hand);
        TrimAndSave(hands);
        return Task.CompletedTask;
    }

    public Task SaveHandsAsync(IEnumerable<DrillHandHistory> newHands)
    {
        var hands = GetStoredHands();
        hands.AddRange(newHands);
        TrimAndSave(hands);
        return Task.CompletedTask;
    }

    public Task<List<DrillHandHistory>> GetUnsyncedHandsAsync(int limit = 50)
    {
        // Deleted hands are left out even when unsynced, and the oldest by PlayedAt come first, so
        // a backlog is handed out oldest first, 50 at a time by default.
        var unsynced = GetStoredHands()
            .Where(h => !h.IsSynced && !h.IsDeleted)
            .OrderBy(h => h.PlayedAt)
            .Take(limit)
            .ToList();
        return Task.FromResult(unsynced);
    }

    public Task MarkHandsSyncedAsync(IReadOnlyList<(Guid LocalId, Guid ServerId)> handIdMappings)
    {
        // ToDictionary throws on a duplicate LocalId, so each local id must appear only once in
        // the mappings.
        var mappingDict = handIdMappings.ToDictionary(m => m.LocalId, m => m.ServerId);
        var hands = GetStoredHands();

        // Hands absent from the mappings are left as they are; the list is written back even if
        // nothing matched.
        foreach (var hand in hands.Where(h => mappingDict.ContainsKey(h.Id)))
        {
            hand.IsSynced = true;
            if (mappingDict.TryGetValue(hand.Id, out var serverGuid))
            {
                hand.ServerHandId = serverGuid;
            }
        }
        SaveHands(hands);
        return Task.CompletedTask;
    }

    public Task DeleteHandsAsync(IReadOnlyList<Guid> localIds)
    {
        // Skips storage entirely for an empty id list; below, the list is rewritten only if
        // RemoveAll actually removed something.
        if (localIds.Count == 0)
        {
            return Task.CompletedTask;
        }
        var ids = localIds.ToHashSet();
        var hands = GetStoredHands();
        if (hands.RemoveAll(h => ids.Contains(h.Id)) > 0)
        {
            SaveHands(hands);
        }
        return Task.CompletedTask;
    }

    public Task<int> DeleteUnsyncedHandsAsync(CancellationToken ct = default)
    {
        var hands = GetStoredHands();
        // Removes every hand not marked synced, including ones flagged deleted, and returns how
        // many were removed.
        var removed = hands.RemoveAll(h => !h.IsSynced);
        if (removed > 0)
        {
            SaveHands(hands);
        }
        return Task.FromResult(removed);
    }

    public Task<string?> GetHandChangesCursorAsync()
    {
        var cursor = GetStorageItem(ChangesCursorKey);
        // A stored empty string is reported as null, the same as having no cursor at all.
        return Task.FromResult(string.IsNullOrEmpty(cursor) ? null : cursor);
    }

    public Task SetHandChangesCursorAsync(string? cursor)
    {
        SetStorageItem(ChangesCursorKey, cursor);
        return Task.CompletedTask;
    }

    public Task<int> GetHandCountAsync()
        => Task.FromResult(GetStoredHands().Count(h => !h.IsDeleted));

    public Task<DrillHistoryCoverage> GetHistoryCoverageAsync()
    {
        var trimmed = string.IsNullOrEmpty(GetStorageItem(TrimmedKey));
        return Task.FromResult(
            DrillHistoryCoverage.FromStoredState(
                !string.IsNullOrEmpty(GetStorageItem(CaughtUpKey)),
                GetStorageItem(SyncedThroughKey),
                trimmed));
    }

    public Task SetHandsCaughtUpAsync(DateTime? syncedThrough)
    {
        // The caught-up flag is set even when syncedThrough is null; in that case any earlier
        // synced-through value stays in place.
        SetStorageItem(CaughtUpKey, "1");
        if (syncedThrough is { } t)
        {
            // The round-trip "O" format with invariant culture keeps full precision and the
            // DateTime kind, so the string parses back to the same value.
            SetStorageItem(SyncedThroughKey, t.ToString("O", System.Globalization.CultureInfo.InvariantCulture));
        }
        return Task.CompletedTask;
    }

    public Task<DrillHandMergeResult> ApplyHandChangesAsync(IReadOnlyList<DrillHandHistory> changes)
    {
        if (changes.Count == 0)
        {
            // An empty batch returns without reading or rewriting storage.
            return Task.FromResult(DrillHandMergeResult.Empty);
        }

        var hands = GetStoredHands();
        // Two indexes over the same list: by server id for hands already linked to the server, and
        // by local Id so a change can be matched through its ClientHandId.
        var byServerHandId = new Dictionary<Guid, DrillHandHistory>();
        var byClientHandId = new Dictionary<Guid, DrillHandHistory>();
        foreach (var hand in hands)
        {
            byClientHandId[hand.Id] = hand;
            if (hand.ServerHandId is { } serverId)
            {
                byServerHandId[serverId] = hand;
            }
        }

        int inserted = 0, updated = 0, removed = 0;

        foreach (var change in changes)
        {
            // The server id is tried first; the ClientHandId fallback catches a local hand whose
            // ServerHandId does not match this change.
            DrillHandHistory? local = byServerHandId.TryGetValue(change.Id, out var inServer)
                ? inServer
                : change.ClientHandId is { } clientId && byClientHandId.TryGetValue(clientId, out var inClient)
                    ? inClient
                    : null;

            // A deletion for a hand that is not held locally is skipped and not counted.
            if (change.IsDeleted)
            {
                if (local is not null)
                {
                    hands.Remove(local);
                    // Both indexes are cleared as well, so a later change in the same batch for
                    // this hand is treated as new rather than applied to a removed object.
                    byClientHandId.Remove(local.Id);
                    if (local.ServerHandId is { } s)
                    {
                        byServerHandId.Remove(s);
                    }
                    removed++;
                }
                continue;
            }

            if (local is null)
            {
                // New hands are indexed under both ids, so a repeated change for the same hand
                // later in the batch updates it instead of inserting a duplicate.
                var hand = DrillHandHistoryMapper.FromApiModel(change);
                hands.Add(hand);
                byClientHandId[hand.Id] = hand;
                byServerHandId[change.Id] = hand;
                inserted++;
            }
            else
            {
                DrillHandHistoryMapper.ApplyApiModel(local, change);
                // Re-indexing by change.Id links a hand found only through its ClientHandId to its
                // server id for the rest of the batch.
                byServerHandId[change.Id] = local;
                updated++;
            }
        }

        // Inserted hands count toward the cap, so the returned counts describe the merge before
        // any trimming.
        TrimAndSave(hands);
        return Task.FromResult(new DrillHandMergeResult(inserted, updated, removed));
    }

    public Task<DrillUserStats?> GetLocalStatsAsync()
    {
        var json = GetStorageItem(StatsKey);
        if (string.IsNullOrEmpty(json))
        {
            // When no stats are stored, the result is null rather than a default object.
            return Task.FromResult<DrillUserStats?>(null);
        }
        return Task.FromResult<DrillUserStats?>(
            JsonSerializer.Deserialize(json, DrillHistoryStorageJsonContext.Default.DrillUserStats));
    }

    public Task UpdateLocalStatsAsync(DrillUserStats stats)
    {
        var json = JsonSerializer.Serialize(stats, DrillHistoryStorageJsonContext.Default.DrillUserStats);
        SetStorageItem(StatsKey, json);
        return Task.CompletedTask;
    }

    public Task ClearAllAsync(CancellationToken ct = default)
    {
        RemoveStorageItem(HandsKey);
        RemoveStorageItem(StatsKey);
        RemoveStorageItem(TrimmedKey);
        // Sync keys are removed by prefix, which covers the signed-out key and every user-suffixed
        // key, not just the current user's.
        RemoveStorageItemsWithPrefix(ChangesCursorKeyPrefix);
        RemoveStorageItemsWithPrefix(SyncedThroughKeyPrefix);
        RemoveStorageItemsWithPrefix(CaughtUpKeyPrefix);
        return Task.CompletedTask;
    }

    // All storage access is virtual so the local-storage logic is unit-testable
    // off-browser by substituting these members with an in-memory store.

    protected virtual List<DrillHandHistory> GetStoredHands()
    {
        var json = GetStorageItem(HandsKey);
        if (string.IsNullOrEmpty(json))
        {
            // Missing or empty storage, or JSON that deserializes to null, gives a fresh empty
            // list that callers can add to.
            return [];
        }
        return JsonSerializer.Deserialize(json, DrillHistoryStorageJsonContext.Default.ListDrillHandHistory) ?? [];
    }

    protected virtual void SaveHands(List<DrillHandHistory> hands)
    {
        var json = JsonSerializer.Serialize(hands, DrillHistoryStorageJsonContext.Default.ListDrillHandHistory);
        SetStorageItem(HandsKey, json);
    }

    protected virtual string? GetStorageItem(string key) => BrowserStorage.GetItem(key);

    protected virtual void SetStorageItem(string key, string? value) => BrowserStorage.SetItem(key, value);

    protected virtual void RemoveStorageItem(string key) => BrowserStorage.RemoveItem(key);

    protected virtual void RemoveStorageItemsWithPrefix(string prefix) => BrowserStorage.RemoveItemsWithPrefix(prefix);

    /// <summary>
    /// Caps the stored history at <see cref="MaxStoredHands"/>, dropping the oldest.
    /// </summary>
    /// <remarks>
    /// Already-synced hands go first: never-synced hands are the only copy of that
    /// data, and trimming them would leave the replica's coverage metadata bridging
    /// a gap that is not actually there. The trim is recorded so the next pull
    /// rechecks the server's full page even though every hand is locally present.
    /// </remarks>
    private void TrimAndSave(List<DrillHandHistory> hands)
    {
        if (hands.Count > MaxStoredHands)
        {
            var toRemove = hands.Count - MaxStoredHands;
            // Synced hands sort before unsynced ones, oldest first within each group. For example,
            // 502 hands with 1 synced removes that synced hand and then the oldest unsynced one.
            var trimmed = hands
                .OrderBy(h => h.IsSynced ? 0 : 1)
                .ThenBy(h => h.PlayedAt)
                .Take(toRemove)
                .ToHashSet();
            hands.RemoveAll(trimmed.Contains);
            // In this class the flag is set only here and cleared only by ClearAllAsync.
            SetStorageItem(TrimmedKey, "1");
        }
        SaveHands(hands);
    }
}

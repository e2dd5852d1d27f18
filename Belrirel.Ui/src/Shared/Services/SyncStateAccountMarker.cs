/*
 * Stores and reads the id of the account the local data belongs to, as a value under a fixed key
 * in the SyncState table. Each call opens its own short-lived context from the factory.
 */
using Belrirel.Ui.Data;
using Belrirel.Ui.Data.Models;
using Microsoft.EntityFrameworkCore;

namespace Belrirel.Ui.Features.Shared.Services;

/// <summary>
/// Records which account the local data belongs to, in the existing SyncState
/// key/value store.
/// </summary>
public sealed class SyncStateAccountMarker(IDbContextFactory<LocalDbContext> dbContextFactory) : ILocalAccountMarker
{
    private const string SyncAccountUserIdKey = "sync.account.userId";

    public async Task<string?> GetAsync(CancellationToken ct = default)
    {
        await using var db = await dbContextFactory.CreateDbContextAsync(ct).ConfigureAwait(false);
        var value = await db.SyncState
            .Where(s => s.Key == SyncAccountUserIdKey)
            .Select(s => s.Value)
            .FirstOrDefaultAsync(ct).ConfigureAwait(false);
        // An empty stored value reads the same as a missing row: both come back as null.
        return string.IsNullOrEmpty(value) ? null : value;
    }

    public async Task SetAsync(string userId, CancellationToken ct = default)
    {
        await using var db = await dbContextFactory.CreateDbContextAsync(ct).ConfigureAwait(false);
        var row = await db.SyncState
            .FirstOrDefaultAsync(s => s.Key == SyncAccountUserIdKey, ct).ConfigureAwait(false);
        // The row is added on the first write and overwritten after that, so repeated calls update
        // the value in place rather than adding rows.
        if (row is null)
            db.SyncState.Add(new LocalSyncState { Key = SyncAccountUserIdKey, Value = userId });
        else
            row.Value = userId;
        await db.SaveChangesAsync(ct).ConfigureAwait(false);
    }
}

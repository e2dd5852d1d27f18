using Belrirel.Api.Contracts.Drills;
using Belrirel.Api.Contracts.Drills.Models;
using Belrirel.Api.Contracts.Sync;
using Belrirel.Core.Shared;
using Belrirel.Results;
using Belrirel.Ui.Data;
using Belrirel.Ui.Data.Models;
using Belrirel.Ui.Data.Models.Drills;
using Belrirel.Ui.Features.Shared.Services;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.Drills.Services;

/// <summary>
/// Synchronizes drill configurations between the local database and the cloud.
///
/// Local-cloud Id translation: configs imported from the Exchange are never
/// uploaded. Upload assigns the cloud Id and records it in
/// <see cref="DrillConfiguration.ServerConfigId"/>; pull matches incoming rows by
/// the originating client's local Id. <c>config.Id</c> is the row-level local Id.
/// </summary>
public class DrillConfigurationSyncService : IDrillConfigurationSyncService
{
    /// <summary>
    /// Per-page cap for the durable changes feed.
    /// </summary>
    public const int ChangesPageSize = 200;

    /// <summary>
    /// Bounds one pass against a server that never drains the feed
    /// (200 x 20 = 4,000 changes). The durable cursor resumes from the last
    /// completed page, so the remainder lands on the next sync.
    /// </summary>
    public const int MaxChangePagesPerPass = 20;

    private readonly IDbContextFactory<LocalDbContext> _dbContextFactory;
    private readonly ICloudDrillConfigurationService _cloudService;
    private readonly ICloudSyncGate _syncGate;
    private readonly ICurrentUserIdProvider _currentUser;
    private readonly ILogger<DrillConfigurationSyncService> _logger;
    /// <summary>
    /// Only SyncAsync takes this lock, so two full passes never interleave; the single-config
    /// create, update and delete calls run outside it.
    /// </summary>
    private readonly SemaphoreSlim _syncLock = new(1, 1);

    /// <summary>
    /// The pull's pagination cursor, kept per signed-in user in the local key/value
    /// store, so one user's position never suppresses another user's changes here.
    /// </summary>
    private string ChangesCursorKey
        => LocalSyncStateKeys.ForUser("drills.configurations.changes.cursor", _currentUser.UserId);

    public DrillConfigurationSyncService(
        IDbContextFactory<LocalDbContext> dbContextFactory,
        ICloudDrillConfigurationService cloudService,
        ICloudSyncGate syncGate,
        ICurrentUserIdProvider currentUser,
        ILogger<DrillConfigurationSyncService> logger)
    {
        _dbContextFactory = dbContextFactory;
        _cloudService = cloudService;
        _syncGate = syncGate;
        _currentUser = currentUser;
        _logger = logger;
    }

    /// <inheritdoc />
    public async Task SyncConfigurationToCloudAsync(DrillConfiguration config, CancellationToken ct = default)
    {
        // Skipping leaves the row unsynced rather than dropping it, so a later pass with uploads
        // allowed still picks it up.
        if (!_syncGate.CanUpload(CloudSyncFeature.DrillConfigurations))
        {
            _logger.LogInformation("Skipping drill configuration cloud sync: uploads are disabled.");
            return;
        }

        // Exchange-only configs stay Exchange-only; they never touch the cloud.
        if (!IsSyncable(config))
        {
            return;
        }

        try
        {
            var result = await _cloudService.CreateDrillConfigurationAsync(
                DrillConfigurationMapper.ToCreateRequest(config), ct).ConfigureAwait(false);
            // On failure the row keeps IsSynced false, so the next SyncAsync with uploads enabled
            // pushes it again.
            if (result.IsError)
            {
                _logger.LogError("Failed to sync drill configuration to server: {Error}", result.Error.Details);
                return;
            }

            await using var db = await _dbContextFactory.CreateDbContextAsync(ct).ConfigureAwait(false);
            // A fresh context does not track the caller's instance, so the row is looked up again
            // by local Id; if it has been removed meanwhile, nothing is saved and only the
            // caller's object is stamped.
            var trackedConfig = await db.DrillConfigs.FirstOrDefaultAsync(c => c.Id == config.Id, ct).ConfigureAwait(false);
            if (trackedConfig is not null)
            {
                trackedConfig.IsSynced = true;
                trackedConfig.ServerConfigId = result.Value.Id;
                // Taking the server's timestamps rather than keeping local ones is what lets the
                // pull's equality check treat the feed's copy of this push as already applied.
                trackedConfig.CreatedOn = result.Value.CreatedOn;
                trackedConfig.UpdatedOn = result.Value.UpdatedOn;
                await db.SaveChangesAsync(ct).ConfigureAwait(false);
            }

            // The caller's instance is stamped too, so a later update on it finds ServerConfigId
            // set and does not create a second cloud copy.
            config.IsSynced = true;
            config.ServerConfigId = result.Value.Id;
            config.CreatedOn = result.Value.CreatedOn;
            config.UpdatedOn = result.Value.UpdatedOn;
            _logger.LogInformation("Synced drill configuration {Id} '{Name}' to cloud as {ServerConfigId}",
                config.Id, config.Name, result.Value.Id);
        }
        catch (Exception ex)
        {
            // Exceptions are swallowed, so callers cannot tell a failed upload from a skipped one.
            _logger.LogError(ex, "Error syncing drill configuration to cloud");
        }
    }

    /// <inheritdoc />
    public async Task UpdateConfigurationInCloudAsync(DrillConfiguration config, CancellationToken ct = default)
    {
        if (!_syncGate.CanUpload(CloudSyncFeature.DrillConfigurations))
        {
            _logger.LogInformation("Skipping drill configuration cloud update: uploads are disabled.");
            return;
        }

        // Exchange-only configs stay Exchange-only; they never touch the cloud.
        if (!IsSyncable(config))
        {
            return;
        }

        // Not uploaded yet (or predates ServerConfigId) - create it instead.
        if (config.ServerConfigId is not { } serverConfigId)
        {
            // This call runs the gate and Exchange checks again before creating.
            await SyncConfigurationToCloudAsync(config, ct).ConfigureAwait(false);
            return;
        }

        try
        {
            var result = await _cloudService.UpdateDrillConfigurationAsync(
                serverConfigId, DrillConfigurationMapper.ToUpdateRequest(config), ct).ConfigureAwait(false);
            if (result.IsError)
            {
                _logger.LogError("Failed to update drill configuration {Id} on server: {Error}", serverConfigId, result.Error.Details);
                return;
            }

            await using var db = await _dbContextFactory.CreateDbContextAsync(ct).ConfigureAwait(false);
            var trackedConfig = await db.DrillConfigs.FirstOrDefaultAsync(c => c.Id == config.Id, ct).ConfigureAwait(false);
            if (trackedConfig is not null)
            {
                trackedConfig.CreatedOn = result.Value.CreatedOn;
                trackedConfig.UpdatedOn = result.Value.UpdatedOn;
                await db.SaveChangesAsync(ct).ConfigureAwait(false);
            }

            config.CreatedOn = result.Value.CreatedOn;
            config.UpdatedOn = result.Value.UpdatedOn;
            _logger.LogInformation("Updated drill configuration {Id} '{Name}' on cloud ({ServerConfigId})",
                config.Id, config.Name, serverConfigId);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error updating drill configuration on cloud");
        }
    }

    /// <inheritdoc />
    public async Task DeleteConfigurationFromCloudAsync(Guid serverConfigId, CancellationToken ct = default)
    {
        if (!_syncGate.CanUpload(CloudSyncFeature.DrillConfigurations))
        {
            _logger.LogInformation("Skipping drill configuration cloud delete: uploads are disabled.");
            return;
        }

        try
        {
            var result = await _cloudService.DeleteDrillConfigurationAsync(serverConfigId, ct).ConfigureAwait(false);
            if (result.IsError)
            {
                _logger.LogError("Failed to delete drill configuration {Id} from server: {Error}", serverConfigId, result.Error.Details);
                return;
            }

            _logger.LogInformation("Deleted drill configuration {Id} from cloud", serverConfigId);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error deleting drill configuration from cloud");
        }
    }

    /// <inheritdoc />
    public async Task<DrillConfigurationSyncResult> SyncAsync(CancellationToken ct = default)
    {
        // The gates are read once, so a change to them during the pass does not take effect until
        // the next one.
        var canUpload = _syncGate.CanUpload(CloudSyncFeature.DrillConfigurations);
        var canDownload = _syncGate.CanDownload(CloudSyncFeature.DrillConfigurations);
        if (!canUpload && !canDownload)
        {
            _logger.LogInformation("Skipping drill configuration sync: uploads and downloads are disabled.");
            return DrillConfigurationSyncResult.Empty;
        }

        var changed = new List<DrillConfiguration>();
        var deletedLocalIds = new List<Guid>();
        var pushedCount = 0;

        try
        {
            // The wait sits inside the outer try, so a cancellation while queued lands in the
            // OperationCanceledException handler, and the inner finally releases only a lock that
            // was actually acquired.
            await _syncLock.WaitAsync(ct).ConfigureAwait(false);
            try
            {
                await using var db = await _dbContextFactory.CreateDbContextAsync(ct).ConfigureAwait(false);

                // Upload pending changes before pulling.
                if (canUpload)
                {
                    // Pushing first stamps server timestamps onto new rows, so when the feed later
                    // returns those same rows their UpdatedOn compares equal and the pull skips
                    // them.
                    pushedCount = await UploadUnsyncedAsync(db, ct).ConfigureAwait(false);
                }

                if (canDownload)
                {
                    await PullCloudChangesAsync(db, changed, deletedLocalIds, ct).ConfigureAwait(false);
                }
            }
            finally
            {
                _syncLock.Release();
            }

            _logger.LogInformation(
                "Drill configuration sync complete: pushed {PushedCount}, changed {ChangedCount}, deleted {DeletedCount}",
                pushedCount, changed.Count, deletedLocalIds.Count);
        }
        catch (OperationCanceledException)
        {
            _logger.LogInformation(
                "Drill configuration sync cancelled: pushed {PushedCount}, changed {ChangedCount}, deleted {DeletedCount}",
                pushedCount, changed.Count, deletedLocalIds.Count);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error synchronizing drill configurations");
        }

        // Cancellation and errors are logged, not rethrown; the caller always gets a result
        // holding whatever was collected before the stop.
        return new DrillConfigurationSyncResult(changed, deletedLocalIds, pushedCount);
    }

    /// <summary>
    /// Pushes every local-only configuration, stamping the minted cloud Id and
    /// timestamps onto it. Exchange-only configs are skipped. All stamps land in
    /// one save.
    /// </summary>
    private async Task<int> UploadUnsyncedAsync(LocalDbContext db, CancellationToken ct)
    {
        // Exchange rows also have IsSynced false, so every pass loads and skips them.
        var unsynced = await db.DrillConfigs.Where(c => !c.IsSynced).ToListAsync(ct).ConfigureAwait(false);
        if (unsynced.Count == 0)
        {
            return 0;
        }

        var pushedCount = 0;
        try
        {
            foreach (var config in unsynced)
            {
                if (!IsSyncable(config))
                {
                    continue;
                }

                var result = await _cloudService.CreateDrillConfigurationAsync(
                    DrillConfigurationMapper.ToCreateRequest(config), ct).ConfigureAwait(false);
                if (result.IsError)
                {
                    _logger.LogError("Failed to upload drill configuration {Id}: {Error}", config.Id, result.Error.Details);
                    // A failed create leaves the row unsynced, and the next pass retries it.
                    continue;
                }

                config.IsSynced = true;
                config.ServerConfigId = result.Value.Id;
                config.CreatedOn = result.Value.CreatedOn;
                config.UpdatedOn = result.Value.UpdatedOn;
                pushedCount++;

                _logger.LogInformation("Pushed drill configuration {Id} '{Name}' to cloud as {ServerConfigId}",
                    config.Id, config.Name, result.Value.Id);
            }
        }
        finally
        {
            if (pushedCount > 0)
            {
                // A pass where every create failed, or where only Exchange rows were pending, writes
                // nothing. Stamps already made are saved even when the pass stops early.
                await db.SaveChangesAsync(CancellationToken.None).ConfigureAwait(false);
            }
        }

        return pushedCount;
    }

    /// <summary>
    /// Paginates the cloud changes feed and reconciles each page as it arrives, so
    /// a partial pass still persists progress and the saved cursor lets the next
    /// sync resume. An entry carries <c>ClientConfigId</c> = the originating
    /// device's local Id (falling back to the server Id); an entry with no matching
    /// local row is inserted.
    /// </summary>
    private async Task PullCloudChangesAsync(
        LocalDbContext db,
        List<DrillConfiguration> changed,
        List<Guid> deletedLocalIds,
        CancellationToken ct)
    {
        // Id -> tracked entity, grown as entries are inserted so a later page's entry
        // for the same local Id updates the handle instead of a duplicate insert.
        var existing = await db.DrillConfigs.ToDictionaryAsync(c => c.Id, ct).ConfigureAwait(false);

        // Null means the feed is read from its start.
        var cursor = await GetChangesCursorAsync(db, ct).ConfigureAwait(false);
        var seen = 0;
        var pages = 0;
        var inserted = 0;
        var updated = 0;

        bool hasMore = true;
        while (hasMore)
        {
            // Checked between pages only; every page before this point has been saved along with
            // its cursor.
            ct.ThrowIfCancellationRequested();

            // Checked before each fetch, so a pass makes at most 20 requests. With 4,500 pending
            // changes, one pass takes 4,000 and the next resumes from the saved cursor for the
            // last 500 over 3 pages.
            if (pages >= MaxChangePagesPerPass)
            {
                _logger.LogWarning(
                    "Stopping drill configuration pull after {Pages} pages ({Seen} changes); the rest goes with the next sync.",
                    MaxChangePagesPerPass, seen);
                break;
            }

            var pageResult = await _cloudService.GetConfigurationChangesAsync(cursor, ChangesPageSize, ct).ConfigureAwait(false);
            if (pageResult.IsError)
            {
                _logger.LogError("Failed to pull drill configuration changes at page {Page}: {Error}",
                    pages, pageResult.Error.Details);
                // Earlier pages and their cursor are already saved, and no exception is raised, so
                // SyncAsync still logs the pass as complete.
                return;
            }

            var page = pageResult.Value;
            pages++;
            seen += page.Items.Count;

            foreach (var dto in page.Items)
            {
                // An entry without a client Id is keyed by its server Id, so it matches only a
                // local row whose Id equals that server Id.
                var localId = dto.ClientConfigId ?? dto.Id;
                existing.TryGetValue(localId, out var tracked);

                if (dto.IsDeleted)
                {
                    if (tracked is not null)
                    {
                        // Deleted on another device: remove the local copy too.
                        db.DrillConfigs.Remove(tracked);
                        // Dropping the handle means a later entry for the same Id in this pass is
                        // inserted fresh rather than applied to a removed entity.
                        existing.Remove(localId);
                        deletedLocalIds.Add(localId);
                        _logger.LogInformation("Removed drill configuration {Id} '{Name}' deleted on another device",
                            localId, tracked.Name);
                    }
                    // A delete for a row this device never had is ignored, and deletedLocalIds is
                    // left unchanged.
                    continue;
                }

                if (tracked is null)
                {
                    var config = DrillConfigurationMapper.FromDto(dto);
                    await db.DrillConfigs.AddAsync(config, ct).ConfigureAwait(false);
                    existing[localId] = config;
                    changed.Add(config);
                    inserted++;

                    _logger.LogInformation("Pulled drill configuration {Id} '{Name}' from cloud (server {ServerConfigId})",
                        localId, dto.Name, dto.Id);
                    continue;
                }

                // Last-write-wins by UpdatedOn. Exact equality also covers our own
                // pushes, so re-applying our own values here is a quiet no-op.
                if (dto.UpdatedOn <= tracked.UpdatedOn)
                {
                    continue;
                }

                // This changes the tracked entity in memory; it reaches the database with the
                // page's save below.
                DrillConfigurationMapper.ApplyDto(tracked, dto);
                changed.Add(tracked);
                updated++;

                _logger.LogInformation("Reconciled drill configuration {Id} '{Name}' from cloud (server {ServerConfigId})",
                    localId, dto.Name, dto.Id);
            }

            // Persist this page's rows before advancing the cursor: progress sticks
            // even if the pass dies midway, and a cursor never advances past data
            // that was not saved.
            await db.SaveChangesAsync(ct).ConfigureAwait(false);
            var next = page.NextCursor;
            // An empty or repeated cursor leaves the stored value alone; if the server keeps
            // sending the same cursor with HasMore set, only the page cap ends the loop.
            if (!string.IsNullOrEmpty(next) && next != cursor)
            {
                // This is a second save, after the page's rows are stored. If it fails, the next
                // sync replays the page: inserted rows now match by Id and updates compare equal,
                // so the replay changes nothing.
                await SetChangesCursorAsync(db, next, ct).ConfigureAwait(false);
                cursor = next;
            }

            hasMore = page.HasMore;
        }

        _logger.LogInformation(
            "Drill configuration pull complete: {Inserted} inserted, {Updated} updated, {Deleted} removed of {Seen} changes across {Pages} page(s).",
            inserted, updated, deletedLocalIds.Count, seen, pages);
    }

    /// <summary>Reads this user's drill-configuration changes cursor; null when this device has never pulled.</summary>
    private async Task<string?> GetChangesCursorAsync(LocalDbContext db, CancellationToken ct)
    {
        var key = ChangesCursorKey;
        var value = await db.SyncState
            .Where(s => s.Key == key)
            .Select(s => s.Value)
            .FirstOrDefaultAsync(ct)
            .ConfigureAwait(false);

        // An empty stored value counts as never having pulled.
        return string.IsNullOrEmpty(value) ? null : value;
    }

    /// <summary>Writes and saves this user's cursor.</summary>
    private async Task SetChangesCursorAsync(LocalDbContext db, string cursor, CancellationToken ct)
    {
        var key = ChangesCursorKey;
        var row = await db.SyncState.FirstOrDefaultAsync(s => s.Key == key, ct).ConfigureAwait(false);
        if (row is null)
        {
            // The first cursor for this user creates its row; after that, the same row is
            // overwritten.
            db.SyncState.Add(new LocalSyncState { Key = key, Value = cursor });
        }
        else
        {
            row.Value = cursor;
        }

        await db.SaveChangesAsync(ct).ConfigureAwait(false);
    }

    /// <summary>
    /// Whether a configuration participates in cloud sync. Exchange-only
    /// configurations never touch the cloud.
    /// </summary>
    private static bool IsSyncable(DrillConfiguration config) =>
        config.SimStorageLocation != StorageLocation.Exchange;
}

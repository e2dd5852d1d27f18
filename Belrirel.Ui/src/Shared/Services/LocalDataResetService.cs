using Belrirel.Ui.Data;
using Belrirel.Ui.Data.Models;
using Belrirel.Ui.Data.Models.Drills;
using Belrirel.Ui.Features.Drills.Services;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.Shared.Services;

/// <summary>
/// Clears local drill data on a sign-in under a different account than
/// the one this device last held. See
/// <see cref="ILocalDataResetService"/>.
/// </summary>
public sealed class LocalDataResetService : ILocalDataResetService
{
    // Failures are contained here: the marker is only updated after a
    // successful reset, so a reset that did not happen this time is
    // attempted again on the next launch.

    private readonly IDbContextFactory<LocalDbContext> _dbContextFactory;
    private readonly IDrillHistoryLocalService _localHistoryService;
    private readonly ILocalAccountMarker _accountMarker;
    private readonly ICurrentUserIdProvider _currentUser;
    private readonly ILogger<LocalDataResetService> _logger;

    /// <summary>Initializes a new instance of <see cref="LocalDataResetService"/>.</summary>
    public LocalDataResetService(
        IDbContextFactory<LocalDbContext> dbContextFactory,
        IDrillHistoryLocalService localHistoryService,
        ILocalAccountMarker accountMarker,
        ICurrentUserIdProvider currentUser,
        ILogger<LocalDataResetService> logger)
    {
        _dbContextFactory = dbContextFactory;
        _localHistoryService = localHistoryService;
        _accountMarker = accountMarker;
        _currentUser = currentUser;
        _logger = logger;
    }

    public async Task<bool> ResetIfAccountChangedAsync(CancellationToken ct = default)
    {
        string? userId = _currentUser.UserId;
        // With no identity, nothing is read or deleted and the marker stays as it is.
        if (string.IsNullOrEmpty(userId))
        {
            // No user identity: never stamp the marker.
            return false;
        }

        try
        {
            string? markerAccount = await _accountMarker.GetAsync(ct)
                .ConfigureAwait(false);

            // This is an ordinal, case-sensitive comparison, so IDs differing only in case count
            // as a different account.
            if (markerAccount == userId)
            {
                return false;
            }

            if (markerAccount == null)
            {
                // No account recorded yet: keep the existing data,
                // drop only hands that were never uploaded, and stamp
                // the marker without a reset.
                await AdoptExistingDataAsync(ct).ConfigureAwait(false);

                // The marker is stamped only after unsynced hands are deleted, so a failed
                // deletion leaves it unset and adoption runs again next time.
                await _accountMarker.SetAsync(userId, ct).ConfigureAwait(false);

                return false;
            }

            // A change between two known accounts: drop the previous
            // account's drill configurations and drill history.
            await ClearDrillConfigurationsAsync(ct).ConfigureAwait(false);

            await _localHistoryService.ClearAllAsync(ct).ConfigureAwait(false);

            await _accountMarker.SetAsync(userId, ct).ConfigureAwait(false);

            _logger.LogInformation(
                "Signed in as a different account than this device last held; dropped its local drill data.");

            return true;
        }
        catch (OperationCanceledException)
        {
            // A cancelled reset is neither logged nor counted as done; the marker is unchanged.
            return false;
        }
        catch (Exception exception)
        {
            _logger.LogError(
                exception,
                "Failed to reset local drill data after an account change.");

            return false;
        }
    }

    /// <summary>
    /// Deletes every local drill configuration plus every
    /// drill configuration sync cursor in one
    /// <c>SaveChangesAsync</c>.
    /// </summary>
    private async Task ClearDrillConfigurationsAsync(CancellationToken ct)
    {
        await using LocalDbContext db = await _dbContextFactory
            .CreateDbContextAsync(ct).ConfigureAwait(false);

        List<DrillConfiguration> configurations = await db.DrillConfigs
            .ToListAsync(ct).ConfigureAwait(false);

        if (configurations.Count > 0)
        {
            db.DrillConfigs.RemoveRange(configurations);
        }

        // Matches the bare key or the key followed by ":" and a suffix, such as
        // "drills.configurations.changes.cursor:x", but not
        // "drills.configurations.changes.cursorx".
        string prefix = "drills.configurations.changes.cursor";

        List<LocalSyncState> cursors = await db.SyncState
            .Where(s => s.Key == prefix || s.Key.StartsWith(prefix + ":"))
            .ToListAsync(ct).ConfigureAwait(false);

        if (cursors.Count > 0)
        {
            db.SyncState.RemoveRange(cursors);
        }

        // A single save removes configurations and cursors together, so neither set is left
        // without the other.
        await db.SaveChangesAsync(ct).ConfigureAwait(false);
    }

    /// <summary>
    /// Keeps the existing local data for the signed-in account, dropping
    /// only hands that were never uploaded.
    /// </summary>
    private async Task AdoptExistingDataAsync(CancellationToken ct)
    {
        int discarded = await _localHistoryService.DeleteUnsyncedHandsAsync(ct)
            .ConfigureAwait(false);

        _logger.LogInformation(
            "Local drill data adopted by the signed-in account; dropped {Dropped} hand(s) that had never been uploaded, which no record here attributes to this account.",
            discarded);
    }
}

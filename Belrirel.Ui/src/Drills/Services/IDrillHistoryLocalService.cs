/*
 * Declares the device-side store for drill hand history. Hands are saved singly or in bulk, read
 * back as batches of unsynced rows (up to limit, 50 by default), then marked synced or deleted.
 * Server changes are merged in through a string cursor. Coverage, caught-up state and cached stats
 * are kept beside the hands.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Belrirel.Api.Contracts.Drills.Models;

namespace Belrirel.Ui.Features.Drills.Services;

public interface IDrillHistoryLocalService
{
	Task SaveHandAsync(DrillHandHistory hand);

	Task SaveHandsAsync(IEnumerable<DrillHandHistory> hands);

	Task<List<DrillHandHistory>> GetUnsyncedHandsAsync(int limit = 50);

	/// <summary>
	/// Each pair links a local row id to the id the server assigned to that hand.
	/// </summary>
	Task MarkHandsSyncedAsync(IReadOnlyList<(Guid LocalId, Guid ServerId)> handIdMappings);

	Task DeleteHandsAsync(IReadOnlyList<Guid> localIds);

	Task<int> DeleteUnsyncedHandsAsync(CancellationToken ct = default);

	Task<string> GetHandChangesCursorAsync();

	Task<int> GetHandCountAsync();

	Task<DrillHistoryCoverage> GetHistoryCoverageAsync();

	Task SetHandsCaughtUpAsync(DateTime? syncedThrough);

	Task SetHandChangesCursorAsync(string cursor);

	Task<DrillHandMergeResult> ApplyHandChangesAsync(IReadOnlyList<DrillHandHistory> changes);

	Task<DrillUserStats> GetLocalStatsAsync();

	Task UpdateLocalStatsAsync(DrillUserStats stats);

	Task ClearAllAsync(CancellationToken ct = default);
}

/*
 * Bridges a finished drill game to the cloud. A game history is saved as a local hand first, and
 * that hand can then be pushed on its own or with other pending hands. Server hands are pulled
 * down with optional progress reports.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Belrirel.Api.Contracts.Drills.Models;
using Belrirel.Core.Drills;

namespace Belrirel.Ui.Features.Drills.Services;

public interface IDrillHistorySyncService
{
	Task<DrillHandHistory> SaveHandLocallyAsync(DrillGameHistory history);

	Task SyncHandToCloudAsync(DrillHandHistory entity, CancellationToken ct = default);

	Task<DrillHandUploadResult> UploadPendingHandsAsync(CancellationToken ct = default);

	Task<DrillHistoryCoverage> GetHistoryCoverageAsync();

	Task<DrillHandPullResult> PullServerHandsAsync(
		IProgress<DrillHandSyncProgress>? progress = null,
		CancellationToken ct = default);
}

/*
 * Client for cloud drill hand history. It submits batches of hands and pages hand changes by a
 * string cursor and page size. It also fetches one hand's detail or the aggregate stats, and
 * deletes a hand by id. Every outcome comes back as a Result that carries an ApiError on failure.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Belrirel.Api.Contracts.Drills;
using Belrirel.Api.Contracts.Drills.Models;
using Belrirel.Api.Contracts.Sync;
using Belrirel.Results;

namespace Belrirel.Ui.Features.Shared.Services;

public interface ICloudDrillHistoryService
{
	Task<Result<SubmitDrillHandsResponse, ApiError>> SubmitHandsAsync(
		SubmitDrillHandsRequest request,
		CancellationToken ct = default);

	Task<Result<ChangesPage<DrillHandHistory>, ApiError>> GetHandChangesAsync(
		string cursor,
		int pageSize,
		CancellationToken ct = default);

	Task<Result<DrillHandHistoryDetail, ApiError>> GetHandAsync(
		Guid handId,
		CancellationToken ct = default);

	Task<Result<GetDrillStatsResponse, ApiError>> GetStatsAsync(CancellationToken ct = default);

	Task<Result<ApiError>> DeleteHandAsync(Guid handId, CancellationToken ct = default);
}

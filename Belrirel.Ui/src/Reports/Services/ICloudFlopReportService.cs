/*
 * Client for cloud flop reports. ResolveAsync maps a sim info id to a FlopReportRef, and every
 * other call takes that ref, so resolution must come first. Meta and board lists are read per
 * report. Eager data, board detail, hand aggregates and category totals are read for one line
 * string, narrowed by a board, a hand selection or a list of board indices. Each call returns a
 * Result with an ApiError on failure.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Belrirel.Api.Contracts.Reports;
using Belrirel.Results;

namespace Belrirel.Ui.Features.Reports.Services;

public interface ICloudFlopReportService
{
	Task<Result<FlopReportRef, ApiError>> ResolveAsync(Guid simInfoId, CancellationToken ct = default);

	Task<Result<FlopReportMetaResponse, ApiError>> GetMetaAsync(FlopReportRef report, CancellationToken ct = default);

	Task<Result<FlopReportBoardsResponse, ApiError>> GetBoardsAsync(FlopReportRef report, CancellationToken ct = default);

	Task<Result<FlopReportEagerResponse, ApiError>> GetEagerAsync(
		FlopReportRef report,
		string line,
		CancellationToken ct = default);

	Task<Result<FlopReportDetailResponse, ApiError>> GetDetailAsync(
		FlopReportRef report,
		string line,
		string board,
		CancellationToken ct = default);

	Task<Result<FlopReportHandAggResponse, ApiError>> GetHandAggAsync(
		FlopReportRef report,
		string line,
		ReportHandSelection selection,
		CancellationToken ct = default);

	Task<Result<FlopReportCategoryTotalsResponse, ApiError>> GetCategoryTotalsAsync(
		FlopReportRef report,
		string line,
		IReadOnlyList<int>? boards = null,
		int boardCount = 0,
		CancellationToken ct = default);
}

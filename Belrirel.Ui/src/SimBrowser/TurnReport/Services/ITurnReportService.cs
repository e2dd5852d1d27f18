using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Belrirel.Results;

namespace Belrirel.Ui.Features.SimBrowser.TurnReport.Services;

/// <summary>
/// Fetches the cloud-hosted Turn Report for one simulation: the node's children with betsizing,
/// EV and Equity fractions. The cloud enforces the feature gate, play authorisation and per-hand
/// access caps; this client carries no per-user gating or caching.
/// </summary>
public interface ITurnReportService
{
	/// <summary>
	/// include is a collection, so several values can be requested in one call. The type does not
	/// exclude duplicates.
	/// </summary>
	Task<Result<TurnReportResponse, ApiError>> GetTurnReportAsync(
		Guid pokerSimId,
		string nodeId,
		IReadOnlyCollection<TurnReportInclude> include,
		CancellationToken ct = default);
}

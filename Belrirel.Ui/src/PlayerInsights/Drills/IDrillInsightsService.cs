using Belrirel.Api.Contracts.Sync;
using Belrirel.Results;

namespace Belrirel.Ui.Features.PlayerInsights.Drills;

/// <summary>
/// Cloud-backed definition of the telemetry insights surface. Postgres is the sole source of
/// truth for telemetry; this service owns no persisted copy, so each call returns exactly what
/// the cloud endpoint returned. All windows are half-open, UTC play-date ranges.
/// </summary>
public interface IDrillInsightsService
{
	/// <summary>
	/// Aggregated insights, optionally with signed deltas against the previous window. A null
	/// previous omits the deltas; an invalid window fails.
	/// </summary>
	Task<DrillInsightsPerformanceSummary> GetPerformanceSummaryAsync(
		DateOnly start,
		DateOnly end,
		(DateOnly Start, DateOnly End)? previous,
		CancellationToken token = default);

	/// <summary>
	/// Per-config-kind rollups with share-of-volume and facet counts, scoped to the latest
	/// session. No score figures.
	/// </summary>
	Task<DrillInsightsRangeSummary> GetDrillSummaryAsync(
		DateOnly start,
		DateOnly end,
		CancellationToken token = default);

	/// <summary>
	/// Daily activity for the most recent <paramref name="limit"/> days of the window, newest
	/// first. No score figures.
	/// </summary>
	Task<DrillDailyActivities> GetDailyStatsAsync(
		DateOnly start,
		DateOnly end,
		int limit,
		CancellationToken token = default);

	/// <summary>
	/// Best completed plays for drill days in the window, newest play day first. Only plays that
	/// carry their prepared files resolve to a local drill.
	/// </summary>
	Task<IReadOnlyList<DrillDayBestPlays>> GetBestPlaysByDayAsync(
		DateOnly start,
		DateOnly end,
		CancellationToken token = default);

	/// <summary>
	/// Monthly trend buckets for the window.
	/// </summary>
	Task<DrillPerformanceTrend> GetPerformanceTrendAsync(
		DateOnly start,
		DateOnly end,
		CancellationToken token = default);

	/// <summary>
	/// The completed plays of one play day with their snapshot details, newest first, for the
	/// best-plays day page.
	/// </summary>
	Task<DrillInsightsDayDetail> GetDayDetailAsync(
		DateOnly date,
		CancellationToken token = default);
}

/// <summary>
/// None is zero. The tones then rise Poor, Average, Excellent, so numeric order follows declaration
/// order.
/// </summary>
public enum ScoreTone
{
	None,
	Poor,
	Average,
	Excellent
}

/// <summary>
/// Scored is the zero value, so an unset field reads as Scored rather than as no state.
/// </summary>
public enum DrillDecisionState
{
	Scored,
	Rejected,
	Continued
}

/// <summary>
/// Trend bucket width. The contract defines the same granularity for the performance tab and
/// the telemetry trend charts.
/// </summary>
public enum TrendGranularity
{
	/// <summary>
	/// Daily is zero. This enum is separate from TeltetecActivityInterval: index 2 is Monthly here
	/// but Quarterly there, so never cast between them.
	/// </summary>
	Daily,
	Weekly,
	Monthly
}

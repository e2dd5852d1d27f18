using Belrirel.Api.Contracts.Sync;
using Belrirel.Results;

namespace Belrirel.Ui.Features.PlayerInsights.Teltetec;

/// <summary>
/// Cloud-backed Teltetec performance source for the performance insights surface and the
/// history widget. Postgres is the sole source of truth for Teltetec performance; this service
/// owns no persisted copy. All windows are half-open, UTC play-date ranges.
/// </summary>
public interface ITeltetecInsightsService
{
	/// <summary>
	/// Per-interval totals, consistency, streak and active days plus the signed deltas against
	/// the previous window. A null previous omits the deltas; an invalid window fails.
	/// </summary>
	Task<TeltetecPerformanceSummary> GetPerformanceSummaryAsync(
		DateOnly start,
		DateOnly end,
		(DateOnly Start, DateOnly End)? previous,
		CancellationToken token = default);

	/// <summary>
	/// The expanded daily outcomes for the last <paramref name="limit"/> calendar days of the
	/// window, newest first, every day classified with no gaps. Interval aggregation is a
	/// client layer over these rows.
	/// </summary>
	Task<TeltetecHistory> GetHistoryAsync(DateOnly start, DateOnly end, int limit, CancellationToken token = default);

	/// <summary>
	/// The current and previous bounded unit of the activity widget: <paramref name="limit"/>
	/// units ending now plus the matching previous-period units, with missing units zero filled.
	/// A null previous omits the comparison units.
	/// </summary>
	Task<TeltetecHistoryPage> GetHistoryPageAsync(
		DateOnly start,
		DateOnly end,
		(DateOnly Start, DateOnly End)? previous,
		TeltetecActivityInterval interval,
		int limit,
		CancellationToken token = default);
}

/// <summary>
/// Daily is the zero value. Windows are half-open, so a 1 March start and an 8 March end span seven
/// days and exclude the 8th.
/// </summary>
public enum TeltetecActivityInterval
{
	Daily,
	Weekly,
	Quarterly
}

/// <summary>
/// None is zero and sits below Poor, so an unset tone reads as None.
/// </summary>
public enum TeltetecActivityTone
{
	None,
	Poor,
	Fair,
	Good,
	Perfect
}

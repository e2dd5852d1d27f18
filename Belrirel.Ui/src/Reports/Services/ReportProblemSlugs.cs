namespace Belrirel.Ui.Features.Reports.Services;

/// <summary>
/// Problem-detail slugs of the report endpoints, each with a distinct recovery path on the client.
/// Mirrors the server's ReportProblemRegistry and must agree with it exactly.
/// </summary>
public static class ReportProblemSlugs
{
	public const string InvalidRequest = "invalid-request";
	public const string SimNotFound = "sim-not-found";
	public const string ReportNotFound = "report-not-found";
	/// <summary>
	/// Separate from ReportNotFound: the slug names a version that is gone, which matters because
	/// FlopReportRef pins a Version.
	/// </summary>
	public const string ReportVersionGone = "report-version-gone";
	public const string LineNotFound = "line-not-found";
	public const string BoardNotFound = "board-not-found";
	public const string ReportContent = "report-content";
	/// <summary>
	/// Each slug is a plain string literal, so any change in spelling or case stops it matching the
	/// server's slug.
	/// </summary>
	public const string RateLimited = "rate-limited";
	public const string Internal = "internal";
	public const string Unavailable = "unavailable";
}

namespace Belrirel.Ui.Features.SimBrowser.TurnReport.Services;

/// <summary>
/// A value requested for the child rows of a Turn Report. The cloud's API contract assigns the
/// numeric values; member names are the include tokens the query is built from.
/// </summary>
public enum TurnReportInclude
{
	/// <summary>
	/// Names become query tokens, so renaming a member changes the request.
	/// </summary>
	Strategy,
	Ev,
	Equity,
	Classes,
}

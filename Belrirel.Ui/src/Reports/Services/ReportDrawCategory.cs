namespace Belrirel.Ui.Features.Reports.Services;

/// <summary>
/// Draw classes preserved from the artifact wire enums for round-trip and filter state. The
/// wire carries the artifact's own category order; these numeric facades are not stable across
/// versions and are not the sort order.
/// </summary>
public enum ReportDrawCategory
{
	/// <summary>
	/// Same names and order as TurnReportDrawClass, but a distinct type that needs an explicit
	/// cast.
	/// </summary>
	NotInRange,
	NoDraw,
	StraightDraw4Outs,
	StraightDraw8Outs,
	FlushDraw,
	ComboDraw
}

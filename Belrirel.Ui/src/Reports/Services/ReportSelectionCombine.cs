namespace Belrirel.Ui.Features.Reports.Services;

/// <summary>
/// How a category group combines its boards-list segment with its legend-hands segment in the
/// aggregated report. And intersects the two segments; the hand column total resets under And
/// and keeps the full-board-set weight under Or.
/// </summary>
public enum ReportSelectionCombine
{
	/// <summary>
	/// And is zero, so an unset combine intersects the two segments.
	/// </summary>
	And,
	Or
}

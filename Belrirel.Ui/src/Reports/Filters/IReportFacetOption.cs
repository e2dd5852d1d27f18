using Belrirel.AvaloniaControls;

namespace Belrirel.Ui.Features.Reports.Filters;

// A flat option row carrying a selection state and a hand count for the filter popover.
public interface IReportFacetOption : ISelectionOption
{
	/// <summary>
	/// Hides ISelectionOption.IsSelected, so calls made through the base interface bind the base
	/// member.
	/// </summary>
	new bool IsSelected { get; set; }

	int Count { get; set; }

	bool IsEmpty { get; }
}

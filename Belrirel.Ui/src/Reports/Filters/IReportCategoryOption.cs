using System.Collections.Generic;
using Belrirel.AvaloniaControls;
using Belrirel.Ui.Features.Reports.Table;

namespace Belrirel.Ui.Features.Reports.Filters;

// Shared by the column and cell category rows so single and multi both read and write through one contract.
public interface IReportCategoryOption : ISelectionOption
{
	/// <summary>
	/// new hides the base IsSelected, so code typed as ISelectionOption binds the base member
	/// instead.
	/// </summary>
	new bool IsSelected { get; set; }

	IReadOnlyList<ReportStrategySegment> Segments { get; }

	string ShareText { get; }

	bool HasTotals { get; }

	bool IsEmpty { get; }
}

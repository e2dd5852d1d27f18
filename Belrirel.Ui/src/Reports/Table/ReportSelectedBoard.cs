using CommunityToolkit.Mvvm.ComponentModel;

namespace Belrirel.Ui.Features.Reports.Table;

/// <summary>One board chosen for the strategy panel, with its X and Y values.</summary>
public sealed partial class ReportSelectedBoard(ReportRow row, string xValue, string yValue, bool isActive = true) : ObservableObject
{
	/// <summary>Whether this board is selected.</summary>
	[ObservableProperty]
	private bool _isSelected;

	/// <summary>The row this board was chosen from.</summary>
	public ReportRow Row { get; } = row;

	/// <summary>The board's X value.</summary>
	public string XValue { get; } = xValue;

	/// <summary>The board's Y value.</summary>
	public string YValue { get; } = yValue;

	/// <summary>Whether the board is active.</summary>
	public bool IsActive { get; } = isActive;
}

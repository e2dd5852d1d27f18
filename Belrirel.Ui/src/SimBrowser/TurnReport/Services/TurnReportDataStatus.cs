namespace Belrirel.Ui.Features.SimBrowser.TurnReport.Services;

/// <summary>
/// Whether the turn data is stored now or dispatched for the miss. The cloud's API contract
/// assigns the numeric values; member names are the labels branched on, never a binding contract.
/// </summary>
public enum TurnReportDataStatus
{
	/// <summary>
	/// Reordering shifts the numbers the cloud's contract assigns.
	/// </summary>
	Stored,
	RequiresRecalc,
	RecalcQueued,
	Solving,
}

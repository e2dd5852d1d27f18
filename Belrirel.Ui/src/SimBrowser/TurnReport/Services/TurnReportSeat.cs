namespace Belrirel.Ui.Features.SimBrowser.TurnReport.Services;

/// <summary>
/// Seats in their fixed positional order; the cloud's wire index and the index the
/// joint arrays reuse both follow it.
/// </summary>
public enum TurnReportSeat
{
	/// <summary>
	/// SB is 0 and BTN is 9; reordering shifts every wire and array index.
	/// </summary>
	SB,
	BB,
	UTG,
	UTG1,
	UTG2,
	UTG3,
	LJ,
	HJ,
	CO,
	BTN,
}

namespace Belrirel.Ui.Features.SimBrowser.TurnReport.Services;

/// <summary>
/// The wire vocabulary of a turn node child. The cloud's API contract assigns the numeric values;
/// member names are the labels the client colours and captions, never a binding contract.
/// </summary>
public enum TurnReportActionType
{
	/// <summary>
	/// Fold is zero. Inserting a member shifts the numbers the cloud assigns.
	/// </summary>
	Fold,
	Check,
	Call,
	Bet,
	Raise,
}

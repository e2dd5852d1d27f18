namespace Belrirel.Ui.Features.Shared.Services.Plans;

/// <summary>
/// The plan management action the dialog is servicing. A result or failure applies only to the
/// action that requested it.
/// </summary>
public enum PlanAction
{
	/// <summary>
	/// ChangePlan is zero and the default action.
	/// </summary>
	ChangePlan,
	Cancel,
	Resume
}

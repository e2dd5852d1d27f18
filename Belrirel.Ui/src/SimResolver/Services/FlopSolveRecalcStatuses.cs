/*
 * String outcomes of a flop solve recalculation: completed or failed.
 */
namespace Belrirel.Ui.Features.SimResolver.Services;

public static class FlopSolveRecalcStatuses
{
	public const string Completed = "completed";
	public const string Failed = "failed";
}

/*
 * String reasons a flop solve stopped: a time limit or an iteration cap.
 */
namespace Belrirel.Ui.Features.SimResolver.Services;

public static class FlopSolveStopReasons
{
	public const string TimeLimit = "timeLimit";
	public const string IterationCap = "iterationCap";
}

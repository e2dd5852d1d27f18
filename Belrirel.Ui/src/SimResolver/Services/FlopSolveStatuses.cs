/*
 * String status values of a flop solve job, from queued and running to succeeded, failed or
 * cancelled; compare them exactly.
 */
namespace Belrirel.Ui.Features.SimResolver.Services;

public static class FlopSolveStatuses
{
	public const string Queued = "queued";
	public const string Running = "running";
	public const string Succeeded = "succeeded";
	public const string Failed = "failed";
	public const string Cancelled = "cancelled";
}

using System;
using System.Threading;
using System.Threading.Tasks;
using Poker.Solvers.LucFiles;

namespace Belrirel.Ui.Features.SimResolver.Services;

/// <summary>
/// Drives one custom solve job from submit to terminal status: registers onto a matching
/// active job or starts a fresh one, polls until the job succeeds, and opens the artifact the
/// solve uploaded. Consumed by the resolver's custom solve loads, the project flop solve
/// resolution and the editor's save-time retry.
/// </summary>
public interface ICustomSolveService : ISolveNodeService
{
	/// <summary>
	/// Registers for a matching active job when one exists, otherwise starts one from the
	/// setup, runs it to a terminal status and opens its artifact.
	/// </summary>
	/// <param name="setup">The resolved node setup for the current account and selection.</param>
	/// <param name="continues">The user's solve being extended, null for a root solve.</param>
	/// <param name="ct">Cancels submit and polling.</param>
	Task<CustomSolve> SolveAsync(SimResolverSetup setup, CustomSolve? continues, CancellationToken ct = default);

	/// <summary>
	/// Adopts the newest running custom solve in a park for the user, runs it to a terminal
	/// status and opens its artifact. The adoption journey's solve step runs here unless the
	/// caller's park already names a job.
	/// </summary>
	/// <remarks>
	/// A sole running job presses into a YouProgress card and a sole succeeded job into an
	/// IdleViable node, which SolveAsync's matching contract never produces for a newly adopted
	/// line.
	/// </remarks>
	Task<CustomSolve> ReopenAsync(Guid solveId, CancellationToken ct = default);
}

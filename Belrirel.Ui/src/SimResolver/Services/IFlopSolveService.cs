/*
 * Declares the flop solve operations: submitting a setup, reopening a solve by id, and listing,
 * fetching, configuring, cancelling or renaming solves by id, with failures returned as ApiError
 * results.
 */
using Belrirel.Results;

namespace Belrirel.Ui.Features.SimResolver.Services;

public interface IFlopSolveService : ISolveNodeService
{
    Task<FlopSolveSubmission> SubmitAsync(SimResolverSetup setup, CancellationToken ct = default);

    /// <summary>
    /// Reopen is synchronous and returns a CustomSolve directly, with no Result or ApiError path.
    /// </summary>
    CustomSolve Reopen(Guid solveId);

    Task<Result<FlopSolveListResponse, ApiError>> ListAsync(CancellationToken ct = default);

    Task<Result<FlopSolveView, ApiError>> GetAsync(Guid solveId, CancellationToken ct = default);

    Task<Result<FlopSolveConfig, ApiError>> GetConfigAsync(Guid solveId, CancellationToken ct = default);

    Task<Result<FlopSolveView, ApiError>> CancelAsync(Guid solveId, CancellationToken ct = default);

    Task<Result<FlopSolveView, ApiError>> RenameAsync(Guid solveId, string label, CancellationToken ct = default);
}

using Belrirel.Core.Solving;

namespace Belrirel.Ui.Features.SimResolver.Services;

public sealed partial class CloudTurnRiverSolveService
{
    /// <summary>
    /// Posts the request. A turn node the server names as a prerequisite is solved first and the request posted
    /// again; a continued solve the server no longer keeps is renewed once and the request posted under its new id.
    /// </summary>
    private async Task<TurnRiverSolveView> SubmitAsync(SimResolverSetup setup, TurnRiverSolveSubmitRequest request,
        SolveEntry? parent, CancellationToken ct)
    {
        try
        {
            return await PostSolvingPrerequisiteAsync(setup, request, ct).ConfigureAwait(false);
        }
        catch (SolverLoadException thrown) when (parent is not null && thrown.ApiError is { } error && IsGone(error))
        {
            var renewedId = await RenewParentAsync(setup, parent, parent.ApiId, ct).ConfigureAwait(false);
            return await PostSolvingPrerequisiteAsync(setup, request with { TurnRiverSolveId = renewedId }, ct)
                .ConfigureAwait(false);
        }
    }

    private async Task<TurnRiverSolveView> PostSolvingPrerequisiteAsync(SimResolverSetup setup,
        TurnRiverSolveSubmitRequest request, CancellationToken ct)
    {
        var (view, prerequisite) = await PostAsync(setup, request, ct).ConfigureAwait(false);
        if (view is not null)
            return view;

        await SolveTurnAsync(setup, request, prerequisite!, ct).ConfigureAwait(false);
        (view, _) = await PostAsync(setup, request, ct).ConfigureAwait(false);
        return view ?? throw Failure(setup, new Belrirel.Results.ApiError(Belrirel.Results.ApiErrorKind.Server, FailureMessage));
    }
}

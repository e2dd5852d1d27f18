using Belrirel.Results;
using Belrirel.Ui.Features.SimResolver.Services;

namespace Belrirel.Ui.Features.Sims.Services;

/// <summary>The server's stated reason for refusing a solve request, carried as an error's inner error.</summary>
internal sealed record SolveRefusal(string? Reason, string? Detail)
    : BelrirelError(Detail ?? Reason ?? "The solve request was refused.", null, null)
{
    /// <summary>The refusal a problem body states; null without one.</summary>
    public static SolveRefusal? From(FlopSolveProblem? problem) =>
        problem is null ? null : new SolveRefusal(problem.Reason, problem.Detail);

    /// <summary>The refusal somewhere in an error's chain of inner errors; null when there is none.</summary>
    public static SolveRefusal? Of(BelrirelError? error)
    {
        for (var current = error; current is not null; current = current.InnerError)
        {
            if (current is SolveRefusal refusal)
                return refusal;
        }

        return null;
    }
}

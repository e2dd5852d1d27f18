using Belrirel.Ui.Features.SimResolver;
using Belrirel.Ui.Features.SimResolver.Services;

namespace Belrirel.Ui.Features.SimBrowser.BoardSolve
{
    /// <summary>
    /// One board-solve request. It holds the <see cref="NewCards"/> to solve and the
    /// <see cref="Kind"/> of solve. It can also carry optional <see cref="Setup"/> defaults and
    /// a <see cref="FlopSolve"/> bet system.
    /// <list type="bullet">
    ///   <item><description><see cref="Kind"/> = <see cref="BoardSolveKind.Stateless"/>: solve the given
    ///     <see cref="NewCards"/>' subgame independently.</description></item>
    ///   <item><description><see cref="Kind"/> = <see cref="BoardSolveKind.Continue"/>: continue a saved
    ///     tree for <see cref="NewCards"/>.</description></item>
    /// </list>
    /// </summary>
    public sealed record BoardSolveChoice(
        string NewCards,
        BoardSolveKind Kind,
        SimResolverSetup? Setup = null,
        CustomSolve? FlopSolve = null);
}

using Belrirel.Core.Solving.Interfaces;
using Poker.Enums;

namespace Belrirel.Ui.Features.SimResolver.Services;

public interface ISimResolverService
{
    /// <summary>
    /// Unlike GetNewSpotSetup, positions here are absolute and a solver is queried; continuing,
    /// when given, is a setup carried forward.
    /// </summary>
    Task<SimResolverSetup> GetDefaultSetupAsync(
        IBelrirelSolver solver,
        Guid simId,
        string dealNodeId,
        string sourceName,
        AbsolutePosition oop,
        AbsolutePosition ip,
        SimResolverSetup? continuing = null,
        CancellationToken ct = default);

    /// <summary>
    /// Builds a setup from raw pot and stack values without any solver.
    /// </summary>
    SimResolverSetup GetNewSpotSetup(
        Guid simId,
        string sourceName,
        string oop,
        string ip,
        double pot,
        double effectiveStack);

    /// <summary>
    /// Returns a setup with the remembered sizing applied.
    /// </summary>
    SimResolverSetup? WithRememberedSizing(SimResolverSetup setup);

    /// <summary>
    /// Persists this player's flop/turn/river sizes as the remembered custom solve sizing.
    /// </summary>
    void RememberSizing(SimResolverSizing sizing);
}

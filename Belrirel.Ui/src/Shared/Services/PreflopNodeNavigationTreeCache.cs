using Belrirel.AvaloniaControls;
using Belrirel.Core.Solving;
using Belrirel.Core.Sims.Models;
using Belrirel.Results;
using Belrirel.Ui.Utilities;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;

namespace Belrirel.Ui.Features.Shared.Services;

/// <summary>
/// Caches preflop node navigation trees by <see cref="PokerSim"/> ID
/// to avoid rebuilding them on every navigation to the same sim.
/// Backed by <see cref="IMemoryCache"/> under the
/// <c>"PreflopNodeNavigationTreeCache"</c> key, with sliding and
/// absolute expiration eviction (see <see cref="GetOrCreateAsync"/>).
/// </summary>
public class PreflopNodeNavigationTreeCache : IInvalidatableCache
{
    private readonly IMemoryCache _cache;

    /// <summary>
    /// Initializes a new instance of
    /// <see cref="PreflopNodeNavigationTreeCache"/> with the keyed
    /// memory cache.
    /// </summary>
    /// <param name="cache">The keyed <see cref="IMemoryCache"/>
    /// resolved under the name
    /// <c>"PreflopNodeNavigationTreeCache"</c>.</param>
    public PreflopNodeNavigationTreeCache(
        [FromKeyedServices("PreflopNodeNavigationTreeCache")]
        IMemoryCache cache)
    {
        _cache = cache;
    }

    /// <summary>
    /// Clears every cached tree.
    /// </summary>
    public void Invalidate()
    {
        // Clear exists only on the concrete MemoryCache; any other IMemoryCache implementation is
        // left as it is.
        if (_cache is MemoryCache memoryCache)
        {
            memoryCache.Clear();
        }
    }

    /// <summary>
    /// Returns the cached tree for the given simulation, or creates and caches
    /// a new one if none exists.
    /// </summary>
    /// <param name="solver">The solver instance used to generate the tree.</param>
    /// <param name="pokerSim">The simulation to build the tree for.</param>
    /// <param name="ct">Optional cancellation token.</param>
    /// <returns>
    /// The cached or newly created tree, or the error from creating it.
    /// </returns>
    public Task<Result<PreflopNodeNavigationTree, ApiError>> GetOrCreateAsync(
        BelrirelSolver solver,
        PokerSim pokerSim,
        CancellationToken ct = default)
    {
        // The key is the sim ID alone, so a tree cached for a sim is returned whatever solver is
        // passed in later.
        return _cache.GetOrCreateResultAsync(
            pokerSim.Id,
            async entry =>
            {
                // An entry not read for 20 minutes is evicted; one read every 10 minutes still
                // expires 1 hour after it was created.
                entry.SlidingExpiration = TimeSpan.FromMinutes(20);
                entry.AbsoluteExpirationRelativeToNow = TimeSpan.FromHours(1);

                return await PreflopNodeNavigationTree.CreateAsync(
                    solver,
                    pokerSim,
                    ct).ConfigureAwait(false);
            });
    }
}

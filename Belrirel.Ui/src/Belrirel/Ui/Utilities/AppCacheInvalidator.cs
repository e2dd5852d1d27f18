/*
 * Empties the application's caches in two passes. InvalidateAll first clears each keyed
 * IMemoryCache named in CacheKeys.All, resolving it from the injected service provider, then calls
 * Invalidate on every registered IInvalidatableCache service. Each cache is handled inside its own
 * try/catch, so a failure is logged and the loop moves on. Each pass returns only the number of
 * caches it actually cleared, for the summary log line.
 */
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Utilities;

/// <summary>
/// Drops every active-user data cache — the keyed memory caches enumerated by
/// <see cref="CacheKeys"/> plus every <see cref="IInvalidatableCache"/> service — so the
/// data those caches hold is re-read rather than lingering across an account switch.
/// </summary>
public sealed class AppCacheInvalidator
{
    private readonly IServiceProvider _serviceProvider;
    private readonly ILogger<AppCacheInvalidator> _logger;

    public AppCacheInvalidator(IServiceProvider serviceProvider, ILogger<AppCacheInvalidator> logger)
    {
        _serviceProvider = serviceProvider;
        _logger = logger;
    }

    /// <summary>
    /// Clears every registered cache. A failure tearing down one cache does not stop the
    /// others from being dropped.
    /// </summary>
    public void InvalidateAll()
    {
        var clearedKeyedCaches = ClearKeyedMemoryCaches();
        var clearedServices = ClearInvalidatableCaches();
        _logger.LogInformation(
            "Invalidated {KeyedCount} keyed memory caches and {ServiceCount} cache services",
            clearedKeyedCaches, clearedServices);
    }

    private int ClearKeyedMemoryCaches()
    {
        var cleared = 0;
        foreach (var cacheKey in CacheKeys.All)
        {
            try
            {
                var cache = _serviceProvider.GetKeyedService<IMemoryCache>(cacheKey);
                // Bulk clearing exists on the concrete MemoryCache type, not on the IMemoryCache
                // interface, so any other implementation is only logged and does not add to the
                // count.
                if (cache is MemoryCache memoryCache)
                {
                    memoryCache.Clear();
                    cleared++;
                }
                else if (cache is not null)
                {
                    _logger.LogWarning(
                        "Cache {CacheKey} resolved to {CacheType}, which cannot be cleared in bulk",
                        cacheKey, cache.GetType().Name);
                }
                else
                {
                    // GetKeyedService returns null for a key with no registration, so a key in
                    // CacheKeys.All that was never registered is reported here instead of
                    // throwing.
                    _logger.LogWarning("Cache {CacheKey} is listed in CacheKeys but not registered", cacheKey);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to clear cache {CacheKey}", cacheKey);
            }
        }
        return cleared;
    }

    private int ClearInvalidatableCaches()
    {
        IEnumerable<IInvalidatableCache> caches;
        try
        {
            caches = _serviceProvider.GetServices<IInvalidatableCache>();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to resolve cache services");
            // If resolving the services throws, no service is invalidated and the pass reports
            // zero.
            return 0;
        }

        var cleared = 0;
        foreach (var cache in caches)
        {
            try
            {
                cache.Invalidate();
                cleared++;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to invalidate {CacheType}", cache.GetType().Name);
            }
        }
        return cleared;
    }
}

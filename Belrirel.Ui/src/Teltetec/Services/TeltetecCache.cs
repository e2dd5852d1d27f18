/*
 * Keeps fetched Teltetec quizzes in a keyed memory cache by id. A caller-supplied factory loads a
 * quiz only when no entry is cached.
 */
using Belrirel.Api.Contracts.Teltetec.Models;
using Belrirel.Results;
using Belrirel.Ui.Utilities;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;

namespace Belrirel.Ui.Features.Teltetec.Services;

public class TeltetecCache : IInvalidatableCache
{
    /// <summary>
    /// Every read pushes expiry back by 15 minutes, so only unused quizzes drop out.
    /// </summary>
    private static readonly TimeSpan _slidingExpiration = TimeSpan.FromMinutes(15);
    private readonly IMemoryCache _cache;

    public TeltetecCache([FromKeyedServices("TeltetecCache")] IMemoryCache cache)
    {
        _cache = cache;
    }

    public Task<Result<TeltetecQuiz, ApiError>> GetOrCreateAsync(Guid teltetecId, Func<Task<Result<TeltetecQuiz, ApiError>>> factory) =>
        _cache.GetOrCreateResultAsync(teltetecId, async entry =>
        {
            // Counts each quiz as one unit against any size limit on the cache; a MemoryCache with
            // a SizeLimit rejects entries that have no size.
            entry.SetSize(1);
            entry.SetSlidingExpiration(_slidingExpiration);

            return await factory().ConfigureAwait(false);
        });

    public void Invalidate(Guid teltetecId) => _cache.Remove(teltetecId);

    public void Clear()
    {
        // Only a concrete MemoryCache can be emptied; any other IMemoryCache is left untouched.
        if (_cache is MemoryCache memoryCache)
            memoryCache.Clear();
    }

    /// <summary>
    /// The interface's parameterless invalidation empties the whole cache.
    /// </summary>
    public void Invalidate() => Clear();
}

/*
 * Adds a get-or-create for IMemoryCache whose factory returns a Result. A hit of the wrong type
 * becomes a Logic ApiError. On a miss, only a successful value is assigned to the new entry, which
 * the cache commits when the entry is disposed at the end of the method.
 */
using Belrirel.Results;
using Microsoft.Extensions.Caching.Memory;

namespace Belrirel.Ui.Utilities;

public static class MemoryCacheExtensions
{
    public static async Task<Result<TItem, ApiError>> GetOrCreateResultAsync<TItem>(
        this IMemoryCache cache,
        object key,
        Func<ICacheEntry, Task<Result<TItem, ApiError>>> factory)
    {
        if (cache.TryGetValue(key, out object? cachedValue))
        {
            if (cachedValue is TItem item)
            {
                return item;
            }
            return new ApiError(ApiErrorKind.Logic, $"Cache '{key}' did not contain a value of type {typeof(TItem)}");
        }

        using var entry = cache.CreateEntry(key);
        var result = await factory(entry).ConfigureAwait(false);

        if (result.IsError)
        {
            return result;
        }

        entry.Value = result.Value;
        return result;
    }
}

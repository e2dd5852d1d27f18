/*
 * Defines cursor-paged change requests and the pages that return items, a next cursor and server
 * times.
 */
using FastEndpoints;

namespace Belrirel.Api.Contracts.Sync;

public class ChangesPage<T>
{
    public string? NextCursor { get; set; }
    public bool HasMore { get; set; }
    public DateTime ServerTime { get; set; }
    public DateTime? SyncedThrough { get; set; }
    public List<T> Items { get; set; } = [];
}

public abstract class ChangesRequest
{
    [QueryParam]
    public string? Cursor { get; set; }

    /// <summary>
    /// Falls back to 100 when the query omits it.
    /// </summary>
    [QueryParam]
    public int PageSize { get; set; } = 100;
}

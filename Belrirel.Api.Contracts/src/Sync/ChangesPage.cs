namespace Belrirel.Api.Contracts.Sync;

public class ChangesPage<T>
{
    /// <summary>
    /// Deserialization goes through this constructor, so the parameter names must keep matching
    /// Items and NextCursor.
    /// </summary>
    public ChangesPage(IReadOnlyList<T> items, long? nextCursor)
    {
        this.Items = items;
        this.NextCursor = nextCursor;
    }
    public IReadOnlyList<T> Items { get; }

    /// <summary>
    /// UpdatedAtUtc ticks of the newest returned item when page was full — use as <c>since</c> next call.
    /// Null when the page was empty or smaller than the limit.
    /// </summary>
    public long? NextCursor { get; }
}

namespace Poker.Extensions;

public static class EnumerableExtensions
{
    public static IEnumerable<T> FilterNotNull<T>(this IEnumerable<T?> source) where T : class
    {
        return source.Where(item => item is not null)!;
    }
}

/*
 * Applies a sort only when a direction flag is given: null keeps the input order, and true or
 * false chooses the direction. The second method reverses what true means. A null comparer uses
 * the key type's default comparer.
 */
namespace Belrirel.AvaloniaControls;

public static class SortExtensions
{
    public static IEnumerable<TInput> OrderByIfNotNull<TInput, TKey>(this IEnumerable<TInput> input, bool? value, Func<TInput, TKey> selector, IComparer<TKey>? comparer = null)
    {
        ArgumentNullException.ThrowIfNull(input);

        // For example, true sorts ascending, false sorts descending, and null returns the input
        // unchanged.
        return value is not null
            ? value is true
                ? input.OrderBy(selector, comparer)
                : input.OrderByDescending(selector, comparer)
            : input;
    }

    public static IEnumerable<TInput> OrderByDescendingIfNotNull<TInput, TKey>(this IEnumerable<TInput> input, bool? value, Func<TInput, TKey> selector, IComparer<TKey>? comparer = null)
    {
        ArgumentNullException.ThrowIfNull(input);

        return value is not null
            ? value is true
                ? input.OrderByDescending(selector, comparer)
                : input.OrderBy(selector, comparer)
            : input;
    }
}

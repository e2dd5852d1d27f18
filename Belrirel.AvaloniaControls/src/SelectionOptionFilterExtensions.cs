namespace Belrirel.AvaloniaControls;

public static class SelectionOptionFilterExtensions
{
    /// <summary>
    /// if <paramref name="option"/> is not null the filter is executed as usual<br />
    /// if <paramref name="option"/> is null the filter is skipped and the input collection returned as is
    /// </summary>
    /// <param name="input">the input collection to filter</param>
    /// <param name="option">the value to check against null</param>
    public static IEnumerable<T> WhereIfNotNullOrAny<T, TOption>(this IEnumerable<T> input, TOption? option, Func<T, bool> predicate)
        where TOption : SelectionOption
    {
        ArgumentNullException.ThrowIfNull(input);

        // An "any" option counts like null: the input is returned unfiltered.
        return option is not null && option.Kind != SelectionOptionKind.Any
            ? input.Where(predicate)
            : input;
    }

    public static IList<TOption> ConstrainToAvailable<TOption>(this IList<TOption> selected, IList<TOption> available)
        where TOption : SelectionOption
    {
        // Keep two concepts separate:
        // 1. selected means the user's current attempted filter selection.
        // 2. available means what the current graph/domain can actually return.
        // Only selected options that are also available should be executed.
        ArgumentNullException.ThrowIfNull(selected);

        // No available options gives an empty result, even when "any" is selected.
        if (available.Count == 0)
            return new List<TOption>();

        // A selected "any" wins whatever the availability, and is returned alone.
        if (selected.FirstOrDefault(x => x.Kind == SelectionOptionKind.Any) is TOption any)
            return [any];

        // Contains uses option equality, so matching is by value rather than by instance.
        var constrained = selected
            .Where(available.Contains)
            .ToArray();

        // Selected [A, C] with available [Any, A, B] gives [A]. Selected [C] gives [Any], or empty
        // if the available options hold no "any".
        return constrained.Length > 0
            ? constrained
            : available.FirstOrDefault(x => x.Kind == SelectionOptionKind.Any) is TOption fallbackAny
                ? [fallbackAny]
                : new List<TOption>();
    }
}

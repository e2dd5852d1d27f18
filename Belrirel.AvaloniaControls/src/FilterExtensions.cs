namespace Belrirel.AvaloniaControls;

using System.Collections.ObjectModel;

public static class FilterExtensions
{
    /// <summary>
    /// if <paramref name="condition"/> is true the filter is executed as usual<br />
    /// if <paramref name="condition"/> is false the filter is skipped and the input collection returned as is
    /// </summary>
    /// <param name="input">the input collection to filter</param>
    /// <param name="condition">the condition to check</param>
    public static IEnumerable<T> WhereIf<T>(this IEnumerable<T> input, bool condition, Func<T, bool> predicate)
    {
        ArgumentNullException.ThrowIfNull(input);

        return condition
            ? input.Where(predicate)
            : input;
    }
    /// <summary>
    /// if <paramref name="condition"/> is true, <paramref name="item"/> is prepended to <paramref name="input"/>
    /// if <paramref name="condition"/> is false no changes are made to <paramref name="input"/>
    /// </summary>
    public static IEnumerable<T> PrependIf<T>(this IEnumerable<T> input, bool condition, T item)
    {
        ArgumentNullException.ThrowIfNull(input);

        return condition
            ? input.Prepend(item)
            : input;
    }
    /// <summary>
    /// if <paramref name="value"/> is not null the filter is executed as usual<br />
    /// if <paramref name="value"/> is null the filter is skipped and the input collection returned as is
    /// </summary>
    /// <param name="input">the input collection to filter</param>
    /// <param name="value">the value to check against null</param>
    public static IEnumerable<T> WhereIfNotNull<T>(this IEnumerable<T> input, object? value, Func<T, bool> predicate)
    {
        ArgumentNullException.ThrowIfNull(input);

        return value is not null
            ? input.Where(predicate)
            : input;
    }
    /// <summary>
    /// if <paramref name="value"/> is not null the filter is executed as usual<br />
    /// if <paramref name="value"/> is null the filter is skipped and the input collection returned as is
    /// </summary>
    /// <param name="input">the input collection to filter</param>
    /// <param name="value">the nullable value to check against null</param>
    public static IEnumerable<TInput> WhereIfNotNull<TInput, TNullable>(this IEnumerable<TInput> input, TNullable? value, Func<TInput, bool> predicate)
        where TNullable : struct
    {
        ArgumentNullException.ThrowIfNull(input);

        return value is not null
            ? input.Where(predicate)
            : input;
    }

    public static IEnumerable<TInput> FilterMany<TInput>(this IEnumerable<TInput> input, IEnumerable<Func<IEnumerable<TInput>, IEnumerable<TInput>>> filters)
    {
        ArgumentNullException.ThrowIfNull(input);

        var filteredInput = input;
        // Filters run in order, and each one receives the output of the previous one. Nothing is
        // evaluated until the result is enumerated.
        foreach (Func<IEnumerable<TInput>, IEnumerable<TInput>> filter in filters)
            filteredInput = filter(filteredInput);

        return filteredInput;
    }

    public static IEnumerable<TInput> WhereMatchesTextSplitFilter<TInput>(this IEnumerable<TInput> input, string? filterText, Func<TInput, string, bool> predicate)
    {
        ArgumentNullException.ThrowIfNull(input);

        if (string.IsNullOrEmpty(filterText))
            return input;

        // Splits on single spaces and drops blank entries, so "ace  king" gives the terms ["ace",
        // "king"]. Whitespace-only text gives no terms, and then every item passes.
        var terms = filterText.Split(' ', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries);

        // Every term must match (AND). With "ace king", an item is kept only when the predicate is
        // true for both "ace" and "king".
        return input.Where(x => terms.All(term => predicate(x, term)));
    }

    public static TInput? FirstIfNotContained<TInput>(this IList<TInput> input, TInput? value)
        where TInput : class
    {
        ArgumentNullException.ThrowIfNull(input);

        // An empty list gives null rather than throwing.
        if (input.Count == 0)
            return default;

        // With the class constraint, == compares references, so an equal but distinct instance
        // falls back to the first item.
        if (value is not null && input.Any(x => x == value))
            return value;

        return input[0];
    }

    public static TInput? FirstIfNotContained<TInput>(this IList<TInput> input, TInput? value)
        where TInput : struct
    {
        ArgumentNullException.ThrowIfNull(input);

        if (input.Count == 0)
            return default;

        // Contains uses the element's equality, unlike the reference check in the class overload.
        if (value is not null && input.Contains(value.Value))
            return value;

        return input[0];
    }

    public static SelectionOption<TInput> FirstOrAny<TInput>(this IList<SelectionOption<TInput>> input, TInput value)
    {
        ArgumentNullException.ThrowIfNull(input);

        if (input.Count == 0)
            throw new ArgumentException("The 'input' collection did not contain any items");

        // An exact value match wins. Otherwise the "any" option is used, so a stale value falls
        // back to "any" when the list has one.
        var option = input.FirstOrDefault(x => x.HasValue && x.Value!.Equals(value))
            ?? input.FirstOrDefault(x => x.Kind == SelectionOptionKind.Any);

        if (option is not null)
            return option;

        throw new ArgumentException($"The '{nameof(input)}' collection did not contain the value '{value}'");
    }

    public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> input)
    {
        ArgumentNullException.ThrowIfNull(input);

        return new ObservableCollection<T>(input);
    }

    /// <summary>
    /// If the incoming collection has different items to the existing collection, return the new collection<br /> 
    /// Otherwise, return the existing collection<br /> 
    /// The purpose of this is to prevent unncessary changes to <see cref="Avalonia.Controls.ItemsControl.ItemsSource"/> collections<br />
    /// The <see cref="Avalonia.Controls.Primitives.SelectingItemsControl.SelectionChanged" /> event is triggered by changes to <see cref="Avalonia.Controls.ItemsControl.ItemsSource"/> collections<br />
    /// </summary>
    public static ObservableCollection<T> ToNewObservableCollectionIfChangedFromPreexisting<T>(this IEnumerable<T> input, ObservableCollection<T> preexisting)
    {
        ArgumentNullException.ThrowIfNull(input);

        // The input is always enumerated once, even when the preexisting collection is returned.
        var observableCollection = new ObservableCollection<T>(input);

        // The cheap count check runs before the element-by-element comparison.
        if (observableCollection.Count != preexisting.Count)
            return observableCollection;

        if (!observableCollection.SequenceEqual(preexisting))
            return observableCollection;

        // Returning the same instance keeps ItemsSource unchanged, so no SelectionChanged is
        // raised.
        return preexisting;
    }

    /// <summary>
    /// If the incoming collection has different items to the existing collection, return the new collection<br /> 
    /// Otherwise, return the existing collection<br /> 
    /// The purpose of this is to prevent unncessary changes to <see cref="Avalonia.Controls.ItemsControl.ItemsSource"/> collections<br />
    /// The <see cref="Avalonia.Controls.Primitives.SelectingItemsControl.SelectionChanged" /> event is triggered by changes to <see cref="Avalonia.Controls.ItemsControl.ItemsSource"/> collections<br />
    /// </summary>
    public static ObservableCollection<T> ToNewObservableCollectionIfChangedFromPreexisting<T>(this IEnumerable<T> input, ObservableCollection<T> preexisting, Func<T, T, bool> comparer)
    {
        ArgumentNullException.ThrowIfNull(input);

        var observableCollection = new ObservableCollection<T>(input);

        if (observableCollection.Count != preexisting.Count)
            return observableCollection;

        // Counts are already equal here, so Zip pairs every element and never truncates.
        if (!observableCollection.Zip(preexisting, comparer).All(x => x is true))
            return observableCollection;

        return preexisting;
    }

    public static void DisposeWith(this IDisposable disposable, R3.CompositeDisposable items)
    {
        ArgumentNullException.ThrowIfNull(disposable);

        items.Add(disposable);
    }
}

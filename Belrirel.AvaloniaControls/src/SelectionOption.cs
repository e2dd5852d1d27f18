/*
 * Models a choosable entry: either a wrapped value or a valueless kind such as Any, with
 * observable IsSelectable and IsSelected flags. The untyped base stores Value as object;
 * SelectionOption<T> hides it with a typed Value read from the base. Two value options are equal
 * when their values are equal; any other pair is equal when the kinds match, so two Any options
 * are equal whatever their display text. An option also equals a raw value it wraps. Hash codes
 * follow the same rules.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Belrirel.AvaloniaControls;

public abstract partial class SelectionOption : ObservableObject, ISelectionOption, IEquatable<SelectionOption>
{
    /// <summary>
    /// The ObservableProperty fields generate IsSelectable and IsSelected properties that raise
    /// PropertyChanged, which SelectionGroup listens to.
    /// </summary>
    [ObservableProperty] private bool _isSelectable = true;
    [ObservableProperty] private bool _isSelected;

    public SelectionOptionKind Kind { get; protected init; }
    public object? Value { get; protected init; }
    protected string? _displayText;
    /// <summary>
    /// Without explicit text this uses ToString, which gives "Any" for the Any kind, the value's
    /// ToString for a value, and an empty string otherwise.
    /// </summary>
    public string DisplayText => _displayText ?? ToString();

    /// <summary>
    /// Lets nullable analysis treat Value as non-null once HasValue is true.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.MemberNotNullWhen(true, nameof(Value))]
    public virtual bool HasValue
    {
        [System.Diagnostics.CodeAnalysis.MemberNotNullWhen(true, nameof(Value))]
        get => Kind == SelectionOptionKind.Value;
    }
    public bool IsAny => Kind == SelectionOptionKind.Any;

    /// <summary>
    /// Returns the inner-value of this instance if this instance contains an inner-value, else returns <paramref name="fallback"/>
    /// </summary>
    public object? ValueOrFallback(object? fallback) => HasValue
        ? Value
        : fallback;
    public override string ToString() => Kind switch
    {
        SelectionOptionKind.Any => _displayText ?? "Any",
        SelectionOptionKind.Value when HasValue => _displayText ?? Value.ToString() ?? "",
        _ => ""
    };
    /// <summary>
    /// A non-option argument is compared with the wrapped value, so an option holding 5 equals a
    /// boxed 5.
    /// </summary>
    public override bool Equals(object? obj) => obj is SelectionOption option
        ? Equals(option)
        : Kind == SelectionOptionKind.Value && Value is not null && Value.Equals(obj);

    public bool Equals(SelectionOption? other)
    {
        // A value option compared with a valueless one falls through to the Kind check, which
        // differs, so the result is false; a null other also gives false.
        if (HasValue == true && other?.HasValue == true)
            return Value.Equals(other.Value);

        return Kind == other?.Kind;
    }

    public override int GetHashCode()
    {
        // Valueless options hash only by Kind, matching Equals, which ignores display text.
        if (!HasValue)
            return HashCode.Combine(Kind);

        return HashCode.Combine(Kind, Value);
    }
}

public class SelectionOption<T> : SelectionOption, IEquatable<SelectionOption<T>>, IEquatable<T>
{
    [System.Diagnostics.CodeAnalysis.MemberNotNullWhen(true, nameof(Value))]
    public override bool HasValue
    {
        [System.Diagnostics.CodeAnalysis.MemberNotNullWhen(true, nameof(Value))]
        get => Kind == SelectionOptionKind.Value;
    }

    /// <summary>
    /// Returns the underlying value of this instance<br />
    /// Use <see cref="HasValue"/> to determine whether this instance has an underlying value<br />
    /// Throws if this instance doesn't have an underlying value<br />
    /// Use <see cref="ValueOrFallback"/> if a default value is desired instead of an exception
    /// </summary>
    public new T Value
    {
        get
        {
            if (HasValue)
                return (T)base.Value!;

            throw new InvalidOperationException("SelectionOption has no value.");
        }
    }


    public SelectionOption(SelectionOptionKind kind, string? displayText = null)
    {
        // A value option needs a value, so this constructor accepts only valueless kinds such as
        // Any.
        if (kind == SelectionOptionKind.Value)
            throw new InvalidOperationException("SelectionOption cannot be constructed without a value");

        Kind = kind;
        _displayText = displayText;
    }
    public SelectionOption(T value, string? displayText = null)
    {
        Kind = SelectionOptionKind.Value;
        base.Value = value;

        _displayText = displayText;
    }
    /// <summary>
    /// Lets a bare T be passed where an option is expected, for example SelectionOption&lt;int&gt;
    /// o = 3.
    /// </summary>
    public static implicit operator SelectionOption<T>(T value) => new(value);

    public T ValueOrFallback(T fallback) => HasValue
            ? Value
            : fallback;

    public override bool Equals(object? obj)
    {
        if (obj is SelectionOption<T> option)
            return Equals(option);

        // A raw T is compared only when this option has a value.
        return HasValue && obj is T value && Equals(value);
    }
    public override int GetHashCode()
    {
        if (!HasValue)
            return HashCode.Combine(Kind);

        return HashCode.Combine(Kind, Value);
    }

    public bool Equals(SelectionOption<T>? other)
    {
        if (HasValue == true && other?.HasValue == true)
            return EqualityComparer<T>.Default.Equals(Value, other.Value);

        return Kind == other?.Kind;
    }
    public bool Equals(T? other) => HasValue && EqualityComparer<T>.Default.Equals(Value, other);
    public static bool operator ==(SelectionOption<T>? left, SelectionOption<T>? right)
    {
        // Two nulls are equal; exactly one null is not.
        if (left is null || right is null)
            return left is null && right is null;

        return left.Equals(right);
    }
    public static bool operator !=(SelectionOption<T>? left, SelectionOption<T>? right)
    {
        if (left is null || right is null)
            return !(left is null && right is null);

        return !left.Equals(right);
    }
    /// <summary>
    /// When the option is null or has no value, both == and != against a T return false.
    /// </summary>
    public static bool operator ==(SelectionOption<T>? left, T? right) => left?.HasValue == true && object.Equals(left, right);
    public static bool operator !=(SelectionOption<T>? left, T? right) => left?.HasValue == true && !object.Equals(left, right);
    public static bool operator ==(T? value, SelectionOption<T>? right) => right?.HasValue == true && object.Equals(right, value);
    public static bool operator !=(T? value, SelectionOption<T>? right) => right?.HasValue == true && !object.Equals(right, value);
}

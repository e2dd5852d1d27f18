namespace Belrirel.Ui.Shared.Routing.Serialization.Metadata;

/// <summary>
/// Represents metadata about a property of a RouteState type.
/// </summary>
public abstract class RoutePropertyInfo
{
    /// <summary>
    /// These are the untyped views of the accessors. Both public setters go through
    /// SetGetter/SetSetter, so the derived class keeps its typed and untyped delegates in step.
    /// </summary>
    private protected Func<object, object>? UntypedGetter;
    private protected Action<object, object>? UntypedSetter;

    public bool IsPublic { get; set; }

    public bool IsStatic { get; set; }

    public required Type PropertyType { get; set; }

    public required Type TargetType { get; set; }

    public bool IsRequiredInit { get; set; }

    public RoutePropertyConverter? Converter { get; set; }

    public RouteIgnore Ignore { get; set; }

    public bool IsNullable { get; set; }

    public required string PropertyMemberName { get; set; }

    public required string PropertySchemaName { get; set; }

    public bool CanSerialize { get; set; }

    public bool CanDeserialize { get; set; }

    public Func<object, object?>? Getter
    {
        get => UntypedGetter;
        set => SetGetter(value);
    }

    public Action<object, object?>? Setter
    {
        get => UntypedSetter;
        set => SetSetter(value);
    }

    private protected abstract void SetGetter(Delegate? getter);
    private protected abstract void SetSetter(Delegate? setter);
}

/// <summary>
/// Represents an implementation of <see cref="RoutePropertyInfo"/> with variable types.
/// </summary>
/// <typeparam name="T">The property type.</typeparam>
public class RoutePropertyInfo<T> : RoutePropertyInfo
{
    private Func<object, T>? _typedGetter;
    private Action<object, T>? _typedSetter;

    public new Func<object, T>? Getter
    {
        get => _typedGetter;
        set => SetGetter(value);
    }

    public new Action<object, T>? Setter
    {
        get => _typedSetter;
        set => SetSetter(value);
    }

    /// <summary>
    /// For a reference-type T, a Func&lt;object, T&gt; is also a Func&lt;object, object&gt; through
    /// covariance and is reused as it is. For a value type it is wrapped, which boxes each result.
    /// </summary>
    private protected override void SetGetter(Delegate? getter)
    {
        if (getter is null)
        {
            _typedGetter = null;
            UntypedGetter = null;
            return;
        }

        if (getter is Func<object, T> typed)
        {
            _typedGetter = typed;
            UntypedGetter = getter as Func<object, object> ?? (obj => typed(obj)!);
            return;
        }

        // Any other delegate type throws InvalidCastException here. The typed view casts each
        // result to T, which throws when the untyped getter returns an incompatible object.
        var untypedGet = (Func<object, object>)getter;
        _typedGetter = obj => (T)untypedGet(obj);
        UntypedGetter = untypedGet;
    }

    private protected override void SetSetter(Delegate? setter)
    {
        if (setter is null)
        {
            _typedSetter = null;
            UntypedSetter = null;
            return;
        }

        // For a reference-type T, an Action<object, object> also passes this test through
        // contravariance. A typed setter is otherwise wrapped, and the cast to T throws on a wrong
        // type, or on null when T is a value type.
        if (setter is Action<object, T> typed)
        {
            _typedSetter = typed;
            UntypedSetter = setter as Action<object, object> ?? ((obj, value) => typed(obj, (T)value!));
            return;
        }

        // Any other delegate type throws InvalidCastException.
        var untypedSet = (Action<object, object>)setter;
        _typedSetter = (obj, value) => untypedSet(obj, value!);
        UntypedSetter = untypedSet;
    }
}

/// <summary>
/// Used internally to store state about a RouteState type.
/// </summary>
public class RouteTypeInfo
{
    /// <summary>
    /// The <see cref="System.Type"/> of the route state.
    /// </summary>
    public required Type RouteType { get; init; }

    /// <summary>
    /// Gets or sets the object factory.
    /// </summary>
    /// <value>
    /// A function used to create an instance of the given type.
    /// </value>
    public Func<RouteState>? ObjectCreator { get; init; }

    /// <summary>
    /// Gets or sets the object creator with initializers.
    /// </summary>
    /// <value>
    /// A function used to create an instance of the given type from initial properties.
    /// </value>
    public Func<object[], RouteState?>? ObjectCreatorWithInitializers { get; init; }

    /// <summary>
    /// Gets the properties.
    /// </summary>
    /// <value>
    /// The properties.
    /// </value>
    public List<RoutePropertyInfo> Properties { get; init; } = [];

    /// <summary>
    /// Gets the properties.
    /// </summary>
    /// <value>
    /// The required properties that need to be be instantiated.
    /// </value>
    public List<RoutePropertyInfo> PropertyInitializers { get; init; } = [];
}

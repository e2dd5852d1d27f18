/*
 * Holds metadata for routing serialization: RoutePropertyInfo<T> keeps a strongly typed getter and
 * setter paired with the untyped delegates of its base class, and RouteTypeInfo groups a route
 * type's creation delegates with its property lists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.ExceptionServices;
using System.Text.Json.Serialization;

namespace Belrirel.Ui.Shared.Routing.Serialization.Metadata;

public class RoutePropertyInfo<T> : RoutePropertyInfo
{
    private Func<object, T> _typedGetter;
    private Action<object, T> _typedSetter;

    /// <summary>
    /// Assigning through this property goes via SetGetter, so the typed and untyped views are
    /// always updated together.
    /// </summary>
    public Func<object, T> Getter
    {
        get => _typedGetter;
        set => SetGetter(value);
    }

    public Action<object, T> Setter
    {
        get => _typedSetter;
        set => SetSetter(value);
    }

    private protected override void SetGetter(Delegate getter)
    {
        // A null getter clears both views instead of leaving a stale untyped one behind.
        if (getter is null)
        {
            _typedGetter = null;
            UntypedGetter = null;
            return;
        }

        if (getter is Func<object, T> typedGetter)
        {
            _typedGetter = typedGetter;
            // Covariance makes a Func<object,T> for a reference-type T, such as
            // Func<object,string>, already a Func<object,object>, so it is reused; for a value
            // type such as int the cast yields null and a boxing wrapper is built.
            UntypedGetter = getter as Func<object, object> ?? (obj => typedGetter(obj));
        }
        else
        {
            // A delegate of any other shape makes this cast throw InvalidCastException.
            var untypedGetter = (Func<object, object>)getter;
            _typedGetter = obj => (T) UntypedGetter(obj);
            UntypedGetter = untypedGetter;
        }
    }

    private protected override void SetSetter(Delegate setter)
    {
        if (setter is null)
        {
            _typedSetter = null;
            UntypedSetter = null;
            return;
        }

        // Action is contravariant, so for a reference-type T an untyped Action<object,object> also
        // matches here; the else branch then mainly serves value-type T.
        if (setter is Action<object, T> typedSetter)
        {
            _typedSetter = typedSetter;
            UntypedSetter = setter as Action<object, object> ?? ((obj, value) => typedSetter(obj, (T) value));
        }
        else
        {
            var untypedSet = (Action<object, object>)setter;
            
            _typedSetter = (obj, value) => untypedSet(obj, value);
            UntypedSetter = untypedSet;
        }
    }
}

public class RouteTypeInfo
{
    public required Type RouteType { get; init; }

    public Func<RouteState> ObjectCreator { get; init; }

    public Func<object[], RouteState> ObjectCreatorWithInitializers { get; init; }
    
    public List<RoutePropertyInfo> Properties { get; init; } = [];

    public List<RoutePropertyInfo> PropertyInitializers { get; init; } = [];
}

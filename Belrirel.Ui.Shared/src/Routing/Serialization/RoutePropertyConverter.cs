/*
 * Converts a route property between its query string value and a typed value. The untyped base
 * lets callers use any converter through object, and the generic subclass forwards those calls to
 * Read and Write. CanConvert accepts exactly T and no derived type.
 */
namespace Belrirel.Ui.Shared.Routing.Serialization;

public abstract class RoutePropertyConverter
{
    public abstract object? ReadAsObject(string? queryValue);

    public abstract string? WriteAsObject(object value);

    public abstract bool CanConvert(Type typeToConvert);
}

public abstract class RoutePropertyConverter<T> : RoutePropertyConverter
{
    public abstract T? Read(string? queryValue);

    public abstract string? Write(T? value);

    public override object? ReadAsObject(string? queryValue) 
        => Read(queryValue);

    /// <summary>
    /// The cast throws InvalidCastException when value is not a T.
    /// </summary>
    public override string? WriteAsObject(object value) 
        => Write((T)value);

    public override bool CanConvert(Type typeToConvert) 
        => typeToConvert == typeof(T);
};

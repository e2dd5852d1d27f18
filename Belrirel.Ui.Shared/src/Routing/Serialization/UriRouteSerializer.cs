using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using Flurl;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Text.RegularExpressions;
using Belrirel.Ui.Shared.Routing.Serialization.Metadata;

namespace Belrirel.Ui.Shared.Routing.Serialization;

/// <summary>
/// Provides functionality for updating a route's query parameters by
/// serializing properties.
/// </summary>
public static partial class UriRouteSerializer
{
    private static readonly Dictionary<Type, Func<string, object>> _parsableConverters = new()
    {
        // ── Parseable values ──────────────────────────────────────────────────
        { typeof(bool), s => bool.Parse(s) },
        { typeof(byte), s => byte.Parse(s) },
        { typeof(char), s => char.Parse(s) },
        { typeof(short), s => short.Parse(s, CultureInfo.InvariantCulture) },
        { typeof(ushort), s => ushort.Parse(s, CultureInfo.InvariantCulture) },
        { typeof(int), s => int.Parse(s, CultureInfo.InvariantCulture) },
        { typeof(uint), s => uint.Parse(s, CultureInfo.InvariantCulture) },
        { typeof(long), s => long.Parse(s, CultureInfo.InvariantCulture) },
        { typeof(ulong), s => ulong.Parse(s, CultureInfo.InvariantCulture) },
        { typeof(float), s => float.Parse(s, CultureInfo.InvariantCulture) },
        { typeof(double), s => double.Parse(s, CultureInfo.InvariantCulture) },
        { typeof(decimal), s => decimal.Parse(s, CultureInfo.InvariantCulture) },
        { typeof(DateTime), s => DateTime.Parse(s, CultureInfo.InvariantCulture) },
        { typeof(DateOnly), s => DateOnly.Parse(s, CultureInfo.InvariantCulture) },
        { typeof(DateTimeOffset), s => DateTimeOffset.Parse(s, CultureInfo.InvariantCulture) },
        { typeof(TimeSpan), s => TimeSpan.Parse(s, CultureInfo.InvariantCulture) },
        { typeof(TimeOnly), s => TimeOnly.Parse(s, CultureInfo.InvariantCulture) },
        { typeof(Guid), s => Guid.Parse(s, CultureInfo.InvariantCulture) },

        // ── Pass-through ──────────────────────────────────────────────────────
        { typeof(string), s => s },
    };

    private const string _queryParametersRegexString = "(?:\\?|&|;)([^=]+)=([^&|;]+)";


    /// <summary>
    /// Serializes the given <see cref="RouteState"/> into a URL.
    /// </summary>
    /// <param name="scheme">The route's scheme.</param>
    /// <param name="endpoint">The route's endpoint.</param>
    /// <param name="state">The route state to serialize.</param>
    /// <param name="typeInfo">The type info.</param>
    /// <returns>The route URL.</returns>
    public static string Serialize(string scheme, string endpoint, RouteState state, RouteTypeInfo typeInfo)
    {
        // A QueryRouteState carries its own raw parameter map, which is written as is. A state of
        // any other type falls through to the property loop below.
        if (typeInfo.RouteType == typeof(QueryRouteState))
        {
            if (state is QueryRouteState qrs)
                return CreateRouteString(scheme, endpoint, qrs.QueryParameters);
        }

        var parameters = new Dictionary<string, string>();
        foreach (var prop in typeInfo.Properties)
        {
            // Falls back to the member name when no schema name is set.
            var name = prop.PropertySchemaName ?? prop.PropertyMemberName;
            var val = prop.Getter?.Invoke(state);
            if (prop.Ignore is RouteIgnore.Always or RouteIgnore.WhenSerializing)
                continue;

            // Under any other ignore setting a null value is still written, as the literal text
            // "null".
            if (val is null && prop.Ignore == RouteIgnore.WhenNull)
                continue;

            string? value;
            if (val is not null)
            {
                // The converter is used only when it claims the declared property type; otherwise
                // the value's ToString output is written.
                if (prop.Converter is not null && prop.Converter.CanConvert(prop.PropertyType))
                    value = prop.Converter.WriteAsObject(val);
                else
                    value = val is IFormattable formattable
                        ? formattable.ToString(null, CultureInfo.InvariantCulture)
                        : val.ToString();
            }
            else
            {
                value = "null";
            }

            // Add throws ArgumentException when two properties resolve to the same schema name.
            parameters.Add(name, value!);
        }

        return CreateRouteString(scheme, endpoint, parameters);
    }

    private static string CreateRouteString(string scheme, string endpoint, Dictionary<string, string> parameters)
    {
        var builder = new StringBuilder();

        builder.Append(scheme);
        builder.Append("://");
        builder.Append(endpoint);

        var index = 0;
        foreach (var (key, value) in parameters)
        {
            if (index == 0)
                builder.Append('?');
            else
                builder.Append('&');

            builder.Append(Uri.EscapeDataString(key));
            builder.Append('=');
            builder.Append(Uri.EscapeDataString(value));

            index++;
        }

        return builder.ToString();
    }


    /// <summary>
    /// Throws RouteSerializerException for text Flurl does not accept as a URL. Strict validation
    /// is off by default here, so unknown parameters are ignored.
    /// </summary>
    public static RouteState Deserialize(string route, RouteTypeInfo typeInfo, bool useStrictValidation = false)
    {
        if (!Url.IsValid(route))
            throw new RouteSerializerException($"Route '{route}' is not a valid URL.");

        return Deserialize(Url.Parse(route), typeInfo, useStrictValidation);
    }


    private static RouteState Deserialize(Url url, RouteTypeInfo typeInfo, bool useStrictValidation = true)
    {
        // Build a mutable copy of the query params up front so we can track which ones get consumed.
        // Only include values that are strings; Flurl query values can also be
        // IEnumerable<object> or null, which we skip rather than throw on.
        var unconsumedParams = url.QueryParams
            .Where(x => x.Value is string)
            .ToDictionary(p => p.Name, p => (string)p.Value);

        // A QueryRouteState keeps every string parameter; no property mapping or strict check
        // applies.
        if (typeInfo.RouteType == typeof(QueryRouteState))
            return new QueryRouteState(unconsumedParams);

        // Required-init properties are filled through the creator's initializer array, not through
        // setters, so they are left out here.
        var filteredProperties = typeInfo.Properties.Where(x => x is not null && !x.IsRequiredInit);
        // This runs even when ObjectCreator is set, so a missing required parameter always throws.
        // Under strict validation these parameters count as consumed before the leftover check.
        var requiredInits = CreateRequiredInitializers(
            typeInfo, unconsumedParams, useStrictValidation);

        // The parameterless creator wins; the initializer creator is used only when ObjectCreator
        // is null.
        var routeState = typeInfo.ObjectCreator?.Invoke()
                         ?? typeInfo.ObjectCreatorWithInitializers?.Invoke(requiredInits);

        if (routeState is null)
            throw new RouteSerializerException($"Could not create route state using '{typeInfo}'");

        ApplySetters(routeState, filteredProperties, useStrictValidation, unconsumedParams);

        // Keys are removed only in strict mode, so the count means something only then. For
        // example, "?id=3&x=1" with only an "id" property throws.
        if (useStrictValidation && unconsumedParams.Count != 0)
            throw new RouteSerializerException("Url contained additional parameters that were not consumed");

        return routeState;
    }
    /// <summary>
    /// Iterates over each <paramref name="properties"/> setting the property's value with the
    /// associated property value in the <paramref name="queryParams"/>.
    /// </summary>
    /// <param name="state">The <see cref="RouteState"/></param>
    /// <param name="properties">The properties to set.</param>
    /// <param name="useStrictValidation">Whether consumed parameters are removed from <paramref name="queryParams"/>.</param>
    /// <param name="queryParams">The query parameters to read values from.</param>
    private static void ApplySetters(
        RouteState state,
        IEnumerable<RoutePropertyInfo> properties,
        bool useStrictValidation,
        Dictionary<string, string> queryParams)
    {
        foreach (var prop in properties)
        {
            if (prop.Ignore is RouteIgnore.Always or RouteIgnore.WhenDeserializing)
                continue;

            var key = prop.PropertySchemaName ?? prop.PropertyMemberName;
            // An absent parameter leaves the property at whatever value the creator gave it.
            if (!queryParams.TryGetValue(key, out var queryValue))
                continue;

            // Converter and parse failures propagate and abort the whole deserialization.
            var val = ResolvePropertyValue(prop, queryValue);
            prop.Setter?.Invoke(state, val);

            if (useStrictValidation)
                queryParams.Remove(key);
        }
    }

    /// <summary>
    /// Iterates of the <paramref name="typeInfo"/>'s associated required init properties and attempts
    /// to resolve the property's values from the <paramref name="queryParams"/>.
    /// </summary>
    /// <param name="typeInfo">The target <see cref="RouteTypeInfo"/></param>
    /// <param name="queryParams">The query parameters to extract values from.</param>
    /// <param name="useStrictValidation">Whether consumed parameters are removed from <paramref name="queryParams"/>.</param>
    /// <returns>An array of each property's object.</returns>
    private static object[] CreateRequiredInitializers(
    RouteTypeInfo typeInfo, Dictionary<string, string> queryParams, bool useStrictValidation)
    {
        // Slot i holds the value for PropertyInitializers[i], and ObjectCreatorWithInitializers
        // depends on that order.
        var initializerValues = new object[typeInfo.PropertyInitializers.Count];

        for (int i = 0; i < typeInfo.PropertyInitializers.Count; i++)
        {
            var prop = typeInfo.PropertyInitializers[i];
            // A required property that is never read can't be satisfied, so this setting is
            // rejected rather than skipped.
            if (prop.Ignore is RouteIgnore.Always or RouteIgnore.WhenDeserializing)
                throw new RouteSerializerException($"'{prop.PropertyMemberName}' is required and cannot be ignored.");

            var schemaName = prop.PropertySchemaName ?? prop.PropertyMemberName;
            if (!queryParams.TryGetValue(schemaName, out var queryValue))
                throw new RouteSerializerException($"'{schemaName}' was not present in the query parameters.");

            initializerValues[i] = ResolvePropertyValue(prop, queryValue);

            if (useStrictValidation)
                queryParams.Remove(schemaName);
        }

        return initializerValues;
    }

    /// <summary>
    /// Resolves the property value from the <paramref name="queryValue"/>.
    /// </summary>
    /// <param name="prop">The <see cref="RoutePropertyInfo"/>.</param>
    /// <param name="queryValue">The raw input value.</param>
    /// <returns>The resolved property value.</returns>
    private static object ResolvePropertyValue(RoutePropertyInfo prop, string queryValue)
    {
        // A converter that does not claim the declared type is bypassed in favour of the built-in
        // parsing.
        if (prop.Converter?.CanConvert(prop.PropertyType) is true)
            return prop.Converter.ReadAsObject(queryValue);

        return DefaultConvert(queryValue, prop.PropertyType);
    }

    /// <summary>
    /// Default type conversion for known parsable types and enums.
    /// </summary>
    /// <param name="value">The string value to parse.</param>
    /// <param name="type">The target type. Nullable wrappers are unwrapped.</param>
    /// <exception cref="RouteSerializerException">
    /// Thrown when the value cannot be parsed into the target type.
    /// </exception>
    private static object DefaultConvert(string value, Type type)
    {
        // An int? or similar target is parsed as its underlying type, so the result from here is
        // never null.
        type = Nullable.GetUnderlyingType(type) ?? type;

        try
        {
            // Matching ignores case. Enum.Parse also accepts numeric text, e.g. "2" for the member
            // whose value is 2.
            if (type.IsEnum)
                return Enum.Parse(type, value, ignoreCase: true);

            if (_parsableConverters.TryGetValue(type, out var parser))
                return parser(value);
        }
        catch (Exception ex)
        {
            // Any parse exception is wrapped with the original as the inner exception, e.g. an
            // OverflowException for "300" into a byte.
            throw new RouteSerializerException($"Failed to parse '{value}' into a '{type}.", ex);
        }

        // Reached only for a type that is neither an enum nor in the table. It sits outside the
        // try, so it is not wrapped a second time.
        throw new RouteSerializerException($"No parser available for type '{type}'.");
    }



    /// <summary>
    /// Each match is one pair. Group 1 is the key, everything up to '='; group 2 is the value,
    /// ending at '&amp;', ';' or '|'. "?a=1;b=x" yields a→1 and b→x, and a pair with an empty value
    /// does not match.
    /// </summary>
    [GeneratedRegex("(?:\\?|&|;)([^=]+)=([^&|;]+)", RegexOptions.Compiled, "en-US")]
    private static partial Regex QueryParametersRegex();



    [RequiresUnreferencedCode("Reflection over the type's properties")]
    public static RouteState? DeserializeState(string route, Type stateType, bool useStrictValidation = false)
    {
        // A relative or malformed route yields null instead of throwing, unlike Deserialize.
        if (!Uri.TryCreate(route, UriKind.Absolute, out var uri))
        {
            return null;
        }
        return DeserializeState(uri, stateType, useStrictValidation);
    }

    [RequiresUnreferencedCode("Reflection over the type's properties")]
    public static RouteState? DeserializeState(Uri route, Type stateType, bool useStrictValidation = false)
    {
        var queryParameters = new Dictionary<string, string>();

        var qsLength = route.Query;
        // Uri.Query includes the leading '?', so a length of 1 means an empty query.
        if (qsLength != null && qsLength.Length > 1)
        {
            // Query text that holds no key=value pair at all yields null.
            if (!QueryParametersRegex().IsMatch(route.Query))
            {
                return null;
            }

            foreach (Match qsMatch in QueryParametersRegex().Matches(route.Query))
            {
                var key = qsMatch.Groups[1].Value;
                // Values are used exactly as captured, with no unescaping.
                var value = qsMatch.Groups[2].Value;
                // Add throws ArgumentException on a repeated key such as "?a=1&a=2".
                queryParameters.Add(key, value);
            }
        }

        return CreateAndSync(stateType, queryParameters, useStrictValidation);
    }

    [RequiresUnreferencedCode("Reflection over the type's properties")]
    private static RouteState? CreateAndSync(Type stateType, Dictionary<string, string> queryParameters, bool strict = false)
    {
        if (stateType == null)
        {
            throw new ArgumentNullException(nameof(stateType));
        }

        if (queryParameters == null)
        {
            throw new ArgumentNullException(nameof(queryParameters));
        }

        // This needs a public parameterless constructor. Parameters are matched below by CLR
        // property name, case-sensitive, not by schema name.
        var instance = Activator.CreateInstance(stateType) as RouteState;
        var properties = stateType.GetProperties();
        foreach (var parameter in queryParameters)
        {
            var property = properties.FirstOrDefault((PropertyInfo p) => p.Name == parameter.Key);
            if (property == null)
            {
                Trace.WriteLine(parameter.Key + " appeared in the route but is not a property on type " + stateType.FullName);
                // In strict mode one unknown parameter rejects the whole route; otherwise it is
                // logged and skipped.
                if (strict)
                {
                    return null;
                }
                continue;
            }
            try
            {
                object? obj = TypeDescriptor.GetConverter(property.PropertyType).ConvertFromString(parameter.Value);
                // A null conversion result leaves the property's existing value in place.
                if (obj != null)
                {
                    property.SetValue(instance, obj);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Failed to set property " + property.Name + ": " + ex.Message);
                // Conversion failures follow the same rule: null in strict mode, otherwise the
                // property keeps its value.
                if (strict)
                {
                    return null;
                }
            }
        }
        return instance;
    }
}

/// <summary>
/// Custom exception implementation for <see cref="UriRouteSerializer"/>.
/// </summary>
/// <param name="message">The message.</param>
/// <param name="innerException">The exception that caused this one.</param>
public class RouteSerializerException(string? message = null, Exception? innerException = null) : Exception(message, innerException)
{
}

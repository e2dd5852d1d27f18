/*
 * Describes five view types to System.Text.Json through explicit metadata, inside a
 * JsonSerializerContext that also serves as a type info resolver. Each public accessor asks the
 * context's Options for a type's JsonTypeInfo on first use and caches it. The matching Create_
 * method builds that info, unless a custom converter for the type is found first, in which case
 * that converter's info is used. A built info carries a property array used for reading and, for
 * types without a parameterless constructor, constructor parameter metadata. Writing goes through
 * per-type handlers that write JSON directly, and NodeNavigationView's handler calls
 * LastActionView's handler for its nested object.
 */
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace Belrirel.Ui.Features.SimResolver.Services;

internal partial class FlopSolveJsonContext : JsonSerializerContext, IJsonTypeInfoResolver
{
    /// <summary>
    /// Builds LastActionView's type info from three parts: the parameterless constructor for
    /// reading, the three properties from LastActionViewPropInit, and
    /// LastActionViewSerializeHandler for writing.
    /// </summary>
    private JsonTypeInfo<LastActionView> Create_LastActionView(JsonSerializerOptions options)
    {
        // When this returns true, a custom converter for LastActionView was found and its type
        // info is used as is, so none of the metadata below applies, including the write handler.
        if (!TryGetTypeInfoForRuntimeCustomConverter<LastActionView>(options, out JsonTypeInfo<LastActionView> jsonTypeInfo))
        {
            // The property initializer is a lambda that captures options and ignores its own
            // argument, so the property array is built when the serializer invokes it, not here.
            // ConstructorAttributeProviderFactory is also a lambda, so its reflection lookup runs
            // only if attributes are requested.
            JsonObjectInfoValues<LastActionView> objectInfo = new JsonObjectInfoValues<LastActionView>
            {
                ObjectCreator = () => new LastActionView(),
                ObjectWithParameterizedConstructorCreator = null,
                PropertyMetadataInitializer = _ => LastActionViewPropInit(options),
                ConstructorParameterMetadataInitializer = null,
                ConstructorAttributeProviderFactory = () => typeof(LastActionView).GetConstructor(global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.CreateInstance, null, global::System.Type.EmptyTypes, null),
                SerializeHandler = LastActionViewSerializeHandler,
                PolymorphismOptions = new JsonPolymorphismOptions(),
                TypeClassifierFactory = null
            };

            jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<LastActionView>(options, objectInfo);
            // Null means no per-type number handling is fixed, so the setting from the options
            // applies.
            jsonTypeInfo.NumberHandling = null;
        }

        // Set on both paths, including the converter path, so the returned info records this
        // context as the resolver that produced it.
        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }

    /// <summary>
    /// Returns one entry per property, in the order Position, ActionType, AmountBb. On reading,
    /// each value is stored through its __set_ helper on an object made by the parameterless
    /// constructor.
    /// </summary>
    private static JsonPropertyInfo[] LastActionViewPropInit(JsonSerializerOptions options)
    {
        JsonPropertyInfo[] properties = new JsonPropertyInfo[3];
        // PropertyName holds the CLR name and JsonPropertyName is null, so the JSON name used for
        // reading is derived from PropertyName by the options' naming policy, if one is set.
        JsonPropertyInfoValues<string?> info0 = new JsonPropertyInfoValues<string?>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(LastActionView),
            Converter = null,
            Getter = static obj => ((LastActionView)obj).Position,
            Setter = static (obj, value) => __set_LastActionView_Position((LastActionView)obj, value!),
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "Position",
            JsonPropertyName = null,
            AttributeProviderFactory = () => typeof(LastActionView).GetProperty("Position", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.CreateInstance, null, typeof(string), global::System.Type.EmptyTypes, null)
        };

        properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);
        // Marking get and set as non-nullable lets the serializer reject a null Position when the
        // options enforce nullable annotations. Without that option, these flags change nothing.
        properties[0].IsGetNullable = false;
        properties[0].IsSetNullable = false;
        // ActionType follows the same pattern as Position, including the non-nullable flags set
        // after it.
        JsonPropertyInfoValues<string?> info1 = new JsonPropertyInfoValues<string?>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(LastActionView),
            Converter = null,
            Getter = static obj => ((LastActionView)obj).ActionType,
            Setter = static (obj, value) => __set_LastActionView_ActionType((LastActionView)obj, value!),
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "ActionType",
            JsonPropertyName = null,
            AttributeProviderFactory = () => typeof(LastActionView).GetProperty("ActionType", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.CreateInstance, null, typeof(string), global::System.Type.EmptyTypes, null)
        };

        properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);
        properties[1].IsGetNullable = false;
        properties[1].IsSetNullable = false;
        // AmountBb is a float, a value type, so no nullability flags are set after it. Reading
        // stores it through its __set_ helper, the same way as the strings.
        JsonPropertyInfoValues<float> info2 = new JsonPropertyInfoValues<float>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(LastActionView),
            Converter = null,
            Getter = static obj => ((LastActionView)obj).AmountBb,
            Setter = static (obj, value) => __set_LastActionView_AmountBb((LastActionView)obj, value!),
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "AmountBb",
            JsonPropertyName = null,
            AttributeProviderFactory = () => typeof(LastActionView).GetProperty("AmountBb", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.CreateInstance, null, typeof(float), global::System.Type.EmptyTypes, null)
        };

        properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);
        return properties;
    }

    /// <summary>
    /// Writes LastActionView straight to the writer without consulting the property array. Because
    /// of that, changing PropInit does not change what this handler emits, and changing this
    /// handler does not change reading.
    /// </summary>
    private void LastActionViewSerializeHandler(Utf8JsonWriter writer, LastActionView? value)
    {
        // A null instance becomes a JSON null literal, not an empty object.
        if (value is null)
        {
            writer.WriteNullValue();
            return;
        }

        writer.WriteStartObject();
        // A null Position is left out entirely rather than written as null. Reading such JSON back
        // leaves Position at whatever the parameterless constructor set. Names come from the
        // PropName_ fields, not from the PropertyName strings in the metadata.
        string? lastActionPosition = value.Position;
        if (lastActionPosition != null)
        {
            writer.WriteString(PropName_position, lastActionPosition);
        }

        // ActionType gets the same omit-when-null rule as Position.
        string? lastActionActionType = value.ActionType;
        if (lastActionActionType != null)
        {
            writer.WriteString(PropName_actionType, lastActionActionType);
        }

        // AmountBb is always written because a float has no null case. For example, a value of 0
        // appears as "…": 0 and is not dropped.
        writer.WriteNumber(PropName_amountBb, value.AmountBb);
        writer.WriteEndObject();
    }

    /// <summary>
    /// Caches the resolved info in _LiveNodeView on first access, so later reads skip the lookup
    /// through Options.
    /// </summary>
    public JsonTypeInfo<LiveNodeView> LiveNodeView
    {
        // The cast matches because GetTypeInfo for typeof(LiveNodeView) yields the generic info
        // for that same type.
        get => _LiveNodeView ??= (JsonTypeInfo<LiveNodeView>)Options.GetTypeInfo(typeof(LiveNodeView));
    }

    /// <summary>
    /// Same construction as for LastActionView, this time with two properties: the string State and
    /// the nullable double ExploitabilityPct.
    /// </summary>
    private JsonTypeInfo<LiveNodeView> Create_LiveNodeView(JsonSerializerOptions options)
    {
        if (!TryGetTypeInfoForRuntimeCustomConverter<LiveNodeView>(options, out JsonTypeInfo<LiveNodeView> jsonTypeInfo))
        {
            JsonObjectInfoValues<LiveNodeView> objectInfo = new JsonObjectInfoValues<LiveNodeView>
            {
                ObjectCreator = () => new LiveNodeView(),
                ObjectWithParameterizedConstructorCreator = null,
                PropertyMetadataInitializer = _ => LiveNodeViewPropInit(options),
                ConstructorParameterMetadataInitializer = null,
                ConstructorAttributeProviderFactory = () => typeof(LiveNodeView).GetConstructor(global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.CreateInstance, null, global::System.Type.EmptyTypes, null),
                SerializeHandler = LiveNodeViewSerializeHandler,
                PolymorphismOptions = new JsonPolymorphismOptions(),
                TypeClassifierFactory = null
            };

            jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<LiveNodeView>(options, objectInfo);
            jsonTypeInfo.NumberHandling = null;
        }

        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }

    private static JsonPropertyInfo[] LiveNodeViewPropInit(JsonSerializerOptions options)
    {
        JsonPropertyInfo[] properties = new JsonPropertyInfo[2];
        // State is flagged non-nullable for both get and set after this entry, the same as the
        // strings in LastActionView.
        JsonPropertyInfoValues<string> info0 = new JsonPropertyInfoValues<string>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(LiveNodeView),
            Converter = null,
            Getter = static obj => ((LiveNodeView)obj).State,
            Setter = static (obj, value) => __set_LiveNodeView_State((LiveNodeView)obj, value!),
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "State",
            JsonPropertyName = null,
            AttributeProviderFactory = () => typeof(LiveNodeView).GetProperty("State", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.CreateInstance, null, typeof(string), global::System.Type.EmptyTypes, null)
        };

        properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);
        properties[0].IsGetNullable = false;
        properties[0].IsSetNullable = false;
        // ExploitabilityPct is declared double?, so a JSON null can be read into it and no
        // nullability flags are set.
        JsonPropertyInfoValues<double?> info1 = new JsonPropertyInfoValues<double?>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(LiveNodeView),
            Converter = null,
            Getter = static obj => ((LiveNodeView)obj).ExploitabilityPct,
            Setter = static (obj, value) => __set_LiveNodeView_ExploitabilityPct((LiveNodeView)obj, value!),
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "ExploitabilityPct",
            JsonPropertyName = null,
            AttributeProviderFactory = () => typeof(LiveNodeView).GetProperty("ExploitabilityPct", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.CreateInstance, null, typeof(double?), global::System.Type.EmptyTypes, null)
        };

        properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);
        return properties;
    }

    /// <summary>
    /// Writes LiveNodeView directly. The object is closed even when both properties are skipped, so
    /// an instance with a null State and no ExploitabilityPct is written as {}.
    /// </summary>
    private void LiveNodeViewSerializeHandler(Utf8JsonWriter writer, LiveNodeView? value)
    {
        if (value is null)
        {
            writer.WriteNullValue();
            return;
        }

        writer.WriteStartObject();
        // A null State is left out rather than written as null.
        string? liveStateState = value.State;
        if (liveStateState != null)
        {
            writer.WriteString(PropName_state, liveStateState);
        }

        double? liveStateExploitabilityPct = value.ExploitabilityPct;
        // Only a present value is written. Without a value the property is left out, so no
        // explicit null appears for it.
        if (liveStateExploitabilityPct.HasValue)
        {
            // The name is written first. The value then goes through the NullableDouble type info
            // rather than a direct WriteNumber call, so the options' number settings decide how it
            // is formatted, including special values such as NaN.
            writer.WritePropertyName(PropName_exploitabilityPct);
            JsonSerializer.Serialize(writer, liveStateExploitabilityPct, NullableDouble);
        }

        writer.WriteEndObject();
    }

    /// <summary>
    /// Caches the resolved info in _NodeDataActionRef on first access, in the same way as the other
    /// accessors.
    /// </summary>
    public JsonTypeInfo<NodeDataActionRef> NodeDataActionRef
    {
        get => _NodeDataActionRef ??= (JsonTypeInfo<NodeDataActionRef>)Options.GetTypeInfo(typeof(NodeDataActionRef));
    }

    /// <summary>
    /// NodeDataActionRef has no parameterless creator, so reading always builds it through its
    /// one-string constructor.
    /// </summary>
    private JsonTypeInfo<NodeDataActionRef> Create_NodeDataActionRef(JsonSerializerOptions options)
    {
        if (!TryGetTypeInfoForRuntimeCustomConverter<NodeDataActionRef>(options, out JsonTypeInfo<NodeDataActionRef> jsonTypeInfo))
        {
            // ObjectCreator is null. The serializer fills args from the parameter list in
            // NodeDataActionRefCtorParamInit, so args[0] is the NodeId value, which is then cast
            // to string.
            JsonObjectInfoValues<NodeDataActionRef> objectInfo = new JsonObjectInfoValues<NodeDataActionRef>
            {
                ObjectCreator = null,
                ObjectWithParameterizedConstructorCreator = static args => new NodeDataActionRef((string)args[0]),
                PropertyMetadataInitializer = _ => NodeDataActionRefPropInit(options),
                ConstructorParameterMetadataInitializer = NodeDataActionRefCtorParamInit,
                ConstructorAttributeProviderFactory = () => typeof(NodeDataActionRef).GetConstructor(global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.CreateInstance, null, new global::System.Type[] { typeof(string) }, null),
                SerializeHandler = NodeDataActionRefSerializeHandler,
                PolymorphismOptions = new JsonPolymorphismOptions(),
                TypeClassifierFactory = null
            };

            jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<NodeDataActionRef>(options, objectInfo);
            jsonTypeInfo.NumberHandling = null;
        }

        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }

    /// <summary>
    /// The property entry still has a setter. However, NodeId matches the constructor parameter, so
    /// when reading, the value is bound through the constructor.
    /// </summary>
    private static JsonPropertyInfo[] NodeDataActionRefPropInit(JsonSerializerOptions options)
    {
        JsonPropertyInfo[] properties = new JsonPropertyInfo[1];
        JsonPropertyInfoValues<string> info0 = new JsonPropertyInfoValues<string>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(NodeDataActionRef),
            Converter = null,
            Getter = static obj => ((NodeDataActionRef)obj).NodeId,
            Setter = static (obj, value) => __set_NodeDataActionRef_NodeId((NodeDataActionRef)obj, value!),
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "NodeId",
            JsonPropertyName = null,
            AttributeProviderFactory = () => typeof(NodeDataActionRef).GetProperty("NodeId", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.CreateInstance, null, typeof(string), global::System.Type.EmptyTypes, null)
        };

        properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);
        // Non-nullable flags on NodeId work together with the parameter's IsNullable false when
        // the options enforce nullable annotations.
        properties[0].IsGetNullable = false;
        properties[0].IsSetNullable = false;
        return properties;
    }

    /// <summary>
    /// Writes only NodeId. When NodeId is null the result is the empty object {}.
    /// </summary>
    private void NodeDataActionRefSerializeHandler(Utf8JsonWriter writer, NodeDataActionRef? value)
    {
        if (value is null)
        {
            writer.WriteNullValue();
            return;
        }

        writer.WriteStartObject();
        string? actionRefNodeId = value.NodeId;
        if (actionRefNodeId != null)
        {
            writer.WriteString(PropName_nodeId, actionRefNodeId);
        }

        writer.WriteEndObject();
    }

    /// <summary>
    /// Describes the single constructor parameter. Position 0 is the index the creator reads as
    /// args[0]. HasDefaultValue is false, so a JSON object without NodeId does not get a declared
    /// default value.
    /// </summary>
    private static JsonParameterInfoValues[] NodeDataActionRefCtorParamInit() => new JsonParameterInfoValues[]
    {
        new JsonParameterInfoValues
        {
            // The Name has to line up with the NodeId property so that the JSON value found under
            // that property is routed into this parameter.
            Name = "NodeId",
            ParameterType = typeof(string),
            Position = 0,
            HasDefaultValue = false,
            DefaultValue = null,
            IsNullable = false
        }
    };

    /// <summary>
    /// Caches the resolved info in _NodeNavigationView on first access.
    /// </summary>
    public JsonTypeInfo<NodeNavigationView> NodeNavigationView
    {
        get => _NodeNavigationView ??= (JsonTypeInfo<NodeNavigationView>)Options.GetTypeInfo(typeof(NodeNavigationView));
    }

    /// <summary>
    /// Same object construction as LastActionView, with one property, LastAction, whose type is
    /// itself a view described in this context.
    /// </summary>
    private JsonTypeInfo<NodeNavigationView> Create_NodeNavigationView(JsonSerializerOptions options)
    {
        if (!TryGetTypeInfoForRuntimeCustomConverter<NodeNavigationView>(options, out JsonTypeInfo<NodeNavigationView> jsonTypeInfo))
        {
            JsonObjectInfoValues<NodeNavigationView> objectInfo = new JsonObjectInfoValues<NodeNavigationView>
            {
                ObjectCreator = () => new NodeNavigationView(),
                ObjectWithParameterizedConstructorCreator = null,
                PropertyMetadataInitializer = _ => NodeNavigationViewPropInit(options),
                ConstructorParameterMetadataInitializer = null,
                ConstructorAttributeProviderFactory = () => typeof(NodeNavigationView).GetConstructor(global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.CreateInstance, null, global::System.Type.EmptyTypes, null),
                SerializeHandler = NodeNavigationViewSerializeHandler,
                PolymorphismOptions = new JsonPolymorphismOptions(),
                TypeClassifierFactory = null
            };

            jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<NodeNavigationView>(options, objectInfo);
            jsonTypeInfo.NumberHandling = null;
        }

        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }

    private static JsonPropertyInfo[] NodeNavigationViewPropInit(JsonSerializerOptions options)
    {
        JsonPropertyInfo[] properties = new JsonPropertyInfo[1];
        // LastAction is nullable, so no nullability flags are set after it. Reading the nested
        // object relies on LastActionView's type info from the same options.
        JsonPropertyInfoValues<LastActionView?> info0 = new JsonPropertyInfoValues<LastActionView?>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(NodeNavigationView),
            Converter = null,
            Getter = static obj => ((NodeNavigationView)obj).LastAction,
            Setter = static (obj, value) => __set_NodeNavigationView_LastAction((NodeNavigationView)obj, value!),
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "LastAction",
            JsonPropertyName = null,
            AttributeProviderFactory = () => typeof(NodeNavigationView).GetProperty("LastAction", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.CreateInstance, null, typeof(LastActionView), global::System.Type.EmptyTypes, null)
        };

        properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);
        return properties;
    }

    /// <summary>
    /// Writes NodeNavigationView, and delegates the nested object to the LastActionView handler.
    /// </summary>
    private void NodeNavigationViewSerializeHandler(Utf8JsonWriter writer, NodeNavigationView? value)
    {
        if (value is null)
        {
            writer.WriteNullValue();
            return;
        }

        writer.WriteStartObject();
        LastActionView? navigationViewLastAction = value.LastAction;
        // The nested object is written only when present, so an instance with a null LastAction is
        // written as {}.
        if (navigationViewLastAction != null)
        {
            writer.WritePropertyName(PropName_lastAction);
            // Calling the handler directly keeps the nested write on the same direct path instead
            // of going back through the serializer. This handler is given a non-null value here,
            // so its null branch is not reached from this call.
            LastActionViewSerializeHandler(writer, navigationViewLastAction);
        }

        writer.WriteEndObject();
    }

    /// <summary>
    /// Caches the resolved info in _PlayerEvView on first access.
    /// </summary>
    public JsonTypeInfo<PlayerEvView> PlayerEvView
    {
        get => _PlayerEvView ??= (JsonTypeInfo<PlayerEvView>)Options.GetTypeInfo(typeof(PlayerEvView));
    }

    /// <summary>
    /// PlayerEvView, like NodeDataActionRef, is read only through a parameterized constructor, here
    /// taking a string and a float.
    /// </summary>
    private JsonTypeInfo<PlayerEvView> Create_PlayerEvView(JsonSerializerOptions options)
    {
        if (!TryGetTypeInfoForRuntimeCustomConverter<PlayerEvView>(options, out JsonTypeInfo<PlayerEvView> jsonTypeInfo))
        {
            // args[0] is cast to string and args[1] to float. PlayerEvViewCtorParamInit must
            // therefore list the parameters at positions 0 and 1 in that order, or the casts will
            // fail.
            JsonObjectInfoValues<PlayerEvView> objectInfo = new JsonObjectInfoValues<PlayerEvView>
            {
                ObjectCreator = null,
                ObjectWithParameterizedConstructorCreator = static args => new PlayerEvView((string)args[0], (float)args[1]),
                PropertyMetadataInitializer = _ => PlayerEvViewPropInit(options),
                ConstructorParameterMetadataInitializer = PlayerEvViewCtorParamInit,
                ConstructorAttributeProviderFactory = () => typeof(PlayerEvView).GetConstructor(global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.CreateInstance, null, new global::System.Type[] { typeof(string), typeof(float) }, null),
                SerializeHandler = PlayerEvViewSerializeHandler,
                PolymorphismOptions = new JsonPolymorphismOptions(),
                TypeClassifierFactory = null
            };

            jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<PlayerEvView>(options, objectInfo);
            // As with the other types, null defers number handling to the options.
            jsonTypeInfo.NumberHandling = null;
        }

        // The resolver is recorded before returning on either path, exactly as in the other
        // Create_ methods.
        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }
}

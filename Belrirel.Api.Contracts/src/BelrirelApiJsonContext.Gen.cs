/*
 * Provides System.Text.Json metadata for two types: the constructor-parameter descriptions for a
 * player action, and a lazily built type info for the solver's Node type. The Node accessor
 * obtains its type info from Options.GetTypeInfo and caches it in _Node. Create_Node builds Node
 * metadata for the given options. It uses a converter registered at runtime when one exists, and
 * otherwise assembles object metadata from a parameterless constructor, a property initializer and
 * a serialize handler.
 */
namespace Belrirel.Api.Contracts;

#nullable enable
#pragma warning disable CS8669
#pragma warning disable CA1869

using System.Text.Json.Serialization.Metadata;

public partial class BelrirelApiJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
{
#pragma warning disable CS8795
#pragma warning disable CS9270

    /// <summary>
    /// Lists the five constructor parameters that JSON values bind to when a player action is built
    /// through its parameterized constructor. Each Position must match that parameter's place in
    /// the constructor's signature, from 0 for type through 4 for isAllin.
    /// </summary>
    private static global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[] PlayerActionCtorParamInit() => new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[]
    {
        new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues
        {
            Name = "type",
            ParameterType = typeof(global::Poker.Enums.ActionType),
            Position = 0,
            HasDefaultValue = false,
            DefaultValue = default,
            IsNullable = false,
        },
        new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues
        {
            Name = "amount",
            ParameterType = typeof(float),
            Position = 1,
            HasDefaultValue = false,
            DefaultValue = default,
            IsNullable = false,
        },
        new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues
        {
            Name = "bbInChips",
            ParameterType = typeof(float),
            Position = 2,
            HasDefaultValue = false,
            DefaultValue = default,
            IsNullable = false,
        },
        new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues
        {
            Name = "percentOfPot",
            ParameterType = typeof(float),
            Position = 3,
            HasDefaultValue = false,
            DefaultValue = default,
            IsNullable = false,
        },
        new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues
        {
            // Only isAllin declares a default, so a payload that omits it binds false; the other
            // four parameters are marked as having no default value.
            Name = "isAllin",
            ParameterType = typeof(bool),
            Position = 4,
            HasDefaultValue = true,
            DefaultValue = false,
            IsNullable = false,
        },
    };

#pragma warning restore CS9270
#pragma warning restore CS8795

    /// <summary>
    /// Gets the <see cref="global::System.Text.Json.Serialization.Metadata.JsonTypeInfo{T}"/> for the <see cref="global::Poker.Solvers.UniversalSolver.Node"/> type.
    /// </summary>
    public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Poker.Solvers.UniversalSolver.Node> Node
    {
        // The ??= makes the type info get fetched once per context instance, on first access, and
        // reuses the cached _Node afterwards. The cast holds because the info is requested for
        // Node itself.
        get => _Node ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Poker.Solvers.UniversalSolver.Node>)Options.GetTypeInfo(typeof(global::Poker.Solvers.UniversalSolver.Node));
    }

    private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Poker.Solvers.UniversalSolver.Node> Create_Node(global::System.Text.Json.JsonSerializerOptions options)
    {
        // A converter for Node supplied in options at runtime takes precedence: when one is found,
        // jsonTypeInfo comes from it and the object metadata below is never built.
        if (!TryGetTypeInfoForRuntimeCustomConverter<global::Poker.Solvers.UniversalSolver.Node>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Poker.Solvers.UniversalSolver.Node>? jsonTypeInfo))
        {
            global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Poker.Solvers.UniversalSolver.Node> objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Poker.Solvers.UniversalSolver.Node>
            {
                // Instances are created with the parameterless constructor and then have their
                // properties filled, which is why the parameterized creator and the constructor
                // parameter initializer stay null.
                ObjectCreator = static () => new global::Poker.Solvers.UniversalSolver.Node(),
                ObjectWithParameterizedConstructorCreator = null,
                PropertyMetadataInitializer = _ => NodePropInit(options),
                ConstructorParameterMetadataInitializer = null,
                ConstructorAttributeProviderFactory = static () => typeof(global::Poker.Solvers.UniversalSolver.Node).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, global::System.Array.Empty<global::System.Type>(), null),
                SerializeHandler = NodeSerializeHandler
            };
            jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo(options, objectInfo);
            // A null NumberHandling means Node sets no override of its own, so the number handling
            // configured in options applies.
            jsonTypeInfo.NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?);
        }
        // This runs on both paths, including the runtime-converter one, so the returned info
        // always records this context as the resolver that produced it.
        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }
}

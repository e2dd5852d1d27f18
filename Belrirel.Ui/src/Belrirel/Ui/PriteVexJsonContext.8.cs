#pragma warning disable CS0162 // Unreachable code
#pragma warning disable CS0219 // Variable assigned but never used
#pragma warning disable CS8601 // Possible null reference assignment
#pragma warning disable CS8603 // Possible null reference return
#pragma warning disable CS8604 // Possible null reference argument
#pragma warning disable CS8618 // Non-nullable property/field must contain a non-null value when exiting constructor
#pragma warning disable CS8625 // Cannot convert null literal to non-nullable reference or unconstrained type parameter
#pragma warning disable CS8631 // The type cannot be used as type parameter in the generic type or method
#pragma warning disable CS8633 // Nullability in constraints for type parameter of method or delegate
#pragma warning disable CS8634 // The type cannot be used as type parameter
#pragma warning disable CS8643 // Nullability of reference types in interface implementation doesn't match constraint.
#pragma warning disable CS8644 // Type does not implement interface constraint because of possible nullability differences.
#pragma warning disable CS8645 // Nullability of reference types in explicit implementation of interface doesn't match implicit implementation.
#pragma warning disable CS8670 // Object or collection initializer implicitly dereferences possibly null member
#pragma warning disable CS8714 // The type cannot be used as type parameter in the generic type or method. Nullability of type argument doesn't match 'notnull' constraint.
#pragma warning disable CS8716 // Switch expression does not handle some null inputs (it is not exhaustive).
#pragma warning disable CS8766 // Nullability of reference types in return type of method doesn't match implicitly implemented member because of nullability attributes.
#pragma warning disable CS9074 // An extended property can't be used in a pattern unless it can be read.
#pragma warning disable CS9236 // Add types and parameter names to lambda expression to match a target natural type.
namespace Belrirel.Ui;

internal partial class PriteVexJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
{
    /// <summary>
    /// Each property name is encoded once as JsonEncodedText, so a writer can emit it without
    /// escaping the text on every call. Each literal is already camelCase, which matches the Web
    /// naming policy set in s_defaultOptions.
    /// </summary>
    private static readonly global::System.Text.Json.JsonEncodedText PropName_id = global::System.Text.Json.JsonEncodedText.Encode("id");
    private static readonly global::System.Text.Json.JsonEncodedText PropName_segment = global::System.Text.Json.JsonEncodedText.Encode("segment");
    private static readonly global::System.Text.Json.JsonEncodedText PropName_actionType = global::System.Text.Json.JsonEncodedText.Encode("actionType");
    private static readonly global::System.Text.Json.JsonEncodedText PropName_label = global::System.Text.Json.JsonEncodedText.Encode("label");
    private static readonly global::System.Text.Json.JsonEncodedText PropName_amountBb = global::System.Text.Json.JsonEncodedText.Encode("amountBb");
    private static readonly global::System.Text.Json.JsonEncodedText PropName_amountChips = global::System.Text.Json.JsonEncodedText.Encode("amountChips");
    private static readonly global::System.Text.Json.JsonEncodedText PropName_percentOfPot = global::System.Text.Json.JsonEncodedText.Encode("percentOfPot");
    private static readonly global::System.Text.Json.JsonEncodedText PropName_isAllIn = global::System.Text.Json.JsonEncodedText.Encode("isAllIn");
    private static readonly global::System.Text.Json.JsonEncodedText PropName_betOrdinal = global::System.Text.Json.JsonEncodedText.Encode("betOrdinal");
    private static readonly global::System.Text.Json.JsonEncodedText PropName_card = global::System.Text.Json.JsonEncodedText.Encode("card");
    private static readonly global::System.Text.Json.JsonEncodedText PropName_nodeId = global::System.Text.Json.JsonEncodedText.Encode("nodeId");
    private static readonly global::System.Text.Json.JsonEncodedText PropName_dataStatus = global::System.Text.Json.JsonEncodedText.Encode("dataStatus");
    /// <summary>
    /// The literal is the exact key text, case included, so evSummary and equitySummary differ from
    /// keys such as EvSummary only by casing.
    /// </summary>
    private static readonly global::System.Text.Json.JsonEncodedText PropName_evSummary = global::System.Text.Json.JsonEncodedText.Encode("evSummary");
    private static readonly global::System.Text.Json.JsonEncodedText PropName_equitySummary = global::System.Text.Json.JsonEncodedText.Encode("equitySummary");
    private static readonly global::System.Text.Json.JsonEncodedText PropName_made = global::System.Text.Json.JsonEncodedText.Encode("made");
    private static readonly global::System.Text.Json.JsonEncodedText PropName_draw = global::System.Text.Json.JsonEncodedText.Encode("draw");
    private static readonly global::System.Text.Json.JsonEncodedText PropName_combos = global::System.Text.Json.JsonEncodedText.Encode("combos");
    private static readonly global::System.Text.Json.JsonEncodedText PropName_frequencies = global::System.Text.Json.JsonEncodedText.Encode("frequencies");
    private static readonly global::System.Text.Json.JsonEncodedText PropName_players = global::System.Text.Json.JsonEncodedText.Encode("players");
    private static readonly global::System.Text.Json.JsonEncodedText PropName_exploitableForBb = global::System.Text.Json.JsonEncodedText.Encode("exploitableForBb");
    private static readonly global::System.Text.Json.JsonEncodedText PropName_line = global::System.Text.Json.JsonEncodedText.Encode("line");
    private static readonly global::System.Text.Json.JsonEncodedText PropName_actingPosition = global::System.Text.Json.JsonEncodedText.Encode("actingPosition");
    private static readonly global::System.Text.Json.JsonEncodedText PropName_actions = global::System.Text.Json.JsonEncodedText.Encode("actions");
    private static readonly global::System.Text.Json.JsonEncodedText PropName_classes = global::System.Text.Json.JsonEncodedText.Encode("classes");
    private static readonly global::System.Text.Json.JsonEncodedText PropName_position = global::System.Text.Json.JsonEncodedText.Encode("position");
    private static readonly global::System.Text.Json.JsonEncodedText PropName_equity = global::System.Text.Json.JsonEncodedText.Encode("equity");
    private static readonly global::System.Text.Json.JsonEncodedText PropName_evBb = global::System.Text.Json.JsonEncodedText.Encode("evBb");
    private static readonly global::System.Text.Json.JsonEncodedText PropName_board = global::System.Text.Json.JsonEncodedText.Encode("board");
    private static readonly global::System.Text.Json.JsonEncodedText PropName_cards = global::System.Text.Json.JsonEncodedText.Encode("cards");
    private static readonly global::System.Text.Json.JsonEncodedText PropName_nodes = global::System.Text.Json.JsonEncodedText.Encode("nodes");
    /// <summary>
    /// From success onward the names are token and sign-in keys such as accessToken, expiresIn,
    /// code, state and password. Only key names are stored here, never any field values.
    /// </summary>
    private static readonly global::System.Text.Json.JsonEncodedText PropName_success = global::System.Text.Json.JsonEncodedText.Encode("success");
    private static readonly global::System.Text.Json.JsonEncodedText PropName_accessToken = global::System.Text.Json.JsonEncodedText.Encode("accessToken");
    private static readonly global::System.Text.Json.JsonEncodedText PropName_refreshToken = global::System.Text.Json.JsonEncodedText.Encode("refreshToken");
    private static readonly global::System.Text.Json.JsonEncodedText PropName_expiresIn = global::System.Text.Json.JsonEncodedText.Encode("expiresIn");
    private static readonly global::System.Text.Json.JsonEncodedText PropName_tokenType = global::System.Text.Json.JsonEncodedText.Encode("tokenType");
    private static readonly global::System.Text.Json.JsonEncodedText PropName_code = global::System.Text.Json.JsonEncodedText.Encode("code");
    private static readonly global::System.Text.Json.JsonEncodedText PropName_state = global::System.Text.Json.JsonEncodedText.Encode("state");
    private static readonly global::System.Text.Json.JsonEncodedText PropName_error = global::System.Text.Json.JsonEncodedText.Encode("error");
    private static readonly global::System.Text.Json.JsonEncodedText PropName_errorDescription = global::System.Text.Json.JsonEncodedText.Encode("errorDescription");
    private static readonly global::System.Text.Json.JsonEncodedText PropName_timestamp = global::System.Text.Json.JsonEncodedText.Encode("timestamp");
    private static readonly global::System.Text.Json.JsonEncodedText PropName_username = global::System.Text.Json.JsonEncodedText.Encode("username");
    private static readonly global::System.Text.Json.JsonEncodedText PropName_password = global::System.Text.Json.JsonEncodedText.Encode("password");

    /// <summary>
    /// Web defaults mean camelCase property names, case-insensitive name matching on read and
    /// numbers accepted from quoted strings; the empty initializer adds nothing to those. Default
    /// copies this instance, and GeneratedSerializerOptions reports it.
    /// </summary>
    private static readonly global::System.Text.Json.JsonSerializerOptions s_defaultOptions = new(global::System.Text.Json.JsonSerializerDefaults.Web)
    {
    };

    /// <summary>
    /// The default associated <see cref="global::System.Text.Json.Serialization.JsonSerializerContext"/> instance.
    /// </summary>
    public static global::Belrirel.Ui.PriteVexJsonContext Default { get; } = new(new global::System.Text.Json.JsonSerializerOptions(s_defaultOptions));

    /// <summary>
    /// Reports the settings the metadata was built for. The base context compares these with the
    /// options actually in use to decide whether serialize handlers such as
    /// IReadOnlyListStringSerializeHandler may be used directly.
    /// </summary>
    protected override global::System.Text.Json.JsonSerializerOptions? GeneratedSerializerOptions { get; } = s_defaultOptions;

    /// <summary>
    /// Creates a new instance of <see cref="global::Belrirel.Ui.PriteVexJsonContext"/>.
    /// </summary>
    public PriteVexJsonContext() : base(null)
    {
    }

    /// <summary>
    /// Creates a new instance of <see cref="global::Belrirel.Ui.PriteVexJsonContext"/> using the provided <paramref name="options"/>.
    /// </summary>
    public PriteVexJsonContext(global::System.Text.Json.JsonSerializerOptions options) : base(options)
    {
    }

    /// <summary>
    /// Gives a converter registered on options precedence over the built-in metadata for
    /// TJsonMetadataType. On a match, the type becomes opaque value metadata driven entirely by
    /// that converter, so no collection or property metadata is built. On no match it returns false
    /// and leaves jsonTypeInfo null for the caller to fill.
    /// </summary>
    private static bool TryGetTypeInfoForRuntimeCustomConverter<TJsonMetadataType>(global::System.Text.Json.JsonSerializerOptions options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<TJsonMetadataType> jsonTypeInfo)
    {
        global::System.Text.Json.Serialization.JsonConverter? converter = GetRuntimeConverterForType(typeof(TJsonMetadataType), options);
        if (converter != null)
        {
            jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<TJsonMetadataType>(options, converter);
            return true;
        }

        // The Create_ methods that follow assign built-in metadata whenever false comes back, so
        // this null is replaced before use.
        jsonTypeInfo = null;
        return false;
    }

    /// <summary>
    /// Scans options.Converters in registration order and returns the first converter whose
    /// CanConvert accepts type, so an earlier registration shadows later ones. Returns null when
    /// the list is empty or nothing matches.
    /// </summary>
    private static global::System.Text.Json.Serialization.JsonConverter? GetRuntimeConverterForType(global::System.Type type, global::System.Text.Json.JsonSerializerOptions options)
    {
        for (int i = 0; i < options.Converters.Count; i++)
        {
            global::System.Text.Json.Serialization.JsonConverter? converter = options.Converters[i];
            // The null-conditional comparison skips null entries in the list instead of throwing
            // on them.
            if (converter?.CanConvert(type) == true)
            {
                // CanConvert was checked on the line above, so ExpandConverter skips that check
                // and only resolves factories.
                return ExpandConverter(type, converter, options, validateCanConvert: false);
            }
        }

        return null;
    }

    /// <summary>
    /// Turns a converter into one usable for type. A plain converter is returned as is, while a
    /// JsonConverterFactory is asked for the concrete converter; for example,
    /// JsonStringEnumConverter given an enum type yields a converter for that enum. With
    /// validateCanConvert true, an incompatible converter throws InvalidOperationException before
    /// any factory runs.
    /// </summary>
    private static global::System.Text.Json.Serialization.JsonConverter ExpandConverter(global::System.Type type, global::System.Text.Json.Serialization.JsonConverter converter, global::System.Text.Json.JsonSerializerOptions options, bool validateCanConvert = true)
    {
        if (validateCanConvert && !converter.CanConvert(type))
        {
            throw new global::System.InvalidOperationException(global::System.String.Format("The converter '{0}' is not compatible with the type '{1}'.", converter.GetType(), type));
        }

        if (converter is global::System.Text.Json.Serialization.JsonConverterFactory factory)
        {
            converter = factory.CreateConverter(type, options);
            // A factory that returns null or another factory would leave nothing able to read or
            // write type, so both cases throw rather than being passed on to CreateValueInfo.
            if (converter is null || converter is global::System.Text.Json.Serialization.JsonConverterFactory)
            {
                throw new global::System.InvalidOperationException(global::System.String.Format("The converter '{0}' cannot return null or a JsonConverterFactory instance.", factory.GetType()));
            }
        }

        return converter;
    }


    /// <summary>
    /// Defines the source generated JSON serialization contract metadata for a given type.
    /// </summary>
    public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Guid> Guid
    {
        // Resolved lazily through Options.GetTypeInfo, which reaches this context's resolver and
        // Create_Guid. The result is then kept in _Guid so later reads skip the lookup; Int32,
        // Int64 and String follow the same pattern.
        get => _Guid ?? (_Guid = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Guid>)Options.GetTypeInfo(typeof(global::System.Guid)));
    }

    /// <summary>
    /// Builds Guid metadata: a registered converter wins, and otherwise the library's GuidConverter
    /// reads and writes the value.
    /// </summary>
    private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Guid> Create_Guid(global::System.Text.Json.JsonSerializerOptions options)
    {
        if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Guid>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Guid> jsonTypeInfo))
        {
            jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<global::System.Guid>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.GuidConverter);
        }

        // Records this context as the origin of the metadata. It is set on both the converter
        // branch and the built-in branch, so types overridden by a custom converter are attributed
        // to this context as well.
        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }

    /// <summary>
    /// Defines the source generated JSON serialization contract metadata for a given type.
    /// </summary>
    public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<int> Int32
    {
        get => _Int32 ?? (_Int32 = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<int>)Options.GetTypeInfo(typeof(int)));
    }

    private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<int> Create_Int32(global::System.Text.Json.JsonSerializerOptions options)
    {
        // With the Web defaults' number handling, the built-in converter accepts both 42 and "42"
        // on read and yields 42 in each case, unless a registered converter replaces it.
        if (!TryGetTypeInfoForRuntimeCustomConverter<int>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<int> jsonTypeInfo))
        {
            jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<int>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.Int32Converter);
        }

        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }

    /// <summary>
    /// Defines the source generated JSON serialization contract metadata for a given type.
    /// </summary>
    public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<long> Int64
    {
        get => _Int64 ?? (_Int64 = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<long>)Options.GetTypeInfo(typeof(long)));
    }

    /// <summary>
    /// Same flow as Create_Int32 for 64-bit values; a registered converter for long takes over all
    /// reading and writing of the type.
    /// </summary>
    private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<long> Create_Int64(global::System.Text.Json.JsonSerializerOptions options)
    {
        if (!TryGetTypeInfoForRuntimeCustomConverter<long>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<long> jsonTypeInfo))
        {
            jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<long>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.Int64Converter);
        }

        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }

    /// <summary>
    /// Defines the source generated JSON serialization contract metadata for a given type.
    /// </summary>
    public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<string> String
    {
        get => _String ?? (_String = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<string>)Options.GetTypeInfo(typeof(string)));
    }

    private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<string> Create_String(global::System.Text.Json.JsonSerializerOptions options)
    {
        // A converter registered for string here replaces string handling for every string this
        // context resolves through String, not only for one model's fields.
        if (!TryGetTypeInfoForRuntimeCustomConverter<string>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<string> jsonTypeInfo))
        {
            jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<string>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.StringConverter);
        }

        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }

    /// <summary>
    /// Builds metadata for IReadOnlyList&lt;string&gt; as an enumerable whose elements use the
    /// string metadata, unless a registered converter claims the whole list type.
    /// </summary>
    private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.IReadOnlyList<string>> Create_IReadOnlyListString(global::System.Text.Json.JsonSerializerOptions options)
    {
        if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.IReadOnlyList<string>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.IReadOnlyList<string>> jsonTypeInfo))
        {
            global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.IReadOnlyList<string>> collectionInfo = new global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.IReadOnlyList<string>>
            {
                // An interface has no constructor to call, so no ObjectCreator is supplied, and
                // building the instance while reading is left to the library's handling of
                // IReadOnlyList.
                ObjectCreator = null,
                SerializeHandler = IReadOnlyListStringSerializeHandler,
                PolymorphismOptions = new global::System.Text.Json.Serialization.Metadata.JsonPolymorphismOptions(),
                TypeClassifierFactory = null,
            };

            // CreateIEnumerableInfo pairs the list type with string as its element type. The empty
            // JsonPolymorphismOptions declares no derived types, so the list is written in a
            // single shape.
            jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateIEnumerableInfo<global::System.Collections.Generic.IReadOnlyList<string>, string>(options, collectionInfo);
            // A null NumberHandling sets no per-type override, so the setting on the options
            // applies.
            jsonTypeInfo.NumberHandling = null;
        }

        // Stamped after either branch, as in the value-type factories above.
        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }
    /// <summary>
    /// Writes the list straight to the writer without going through converters. A null list becomes
    /// JSON null; otherwise each element becomes a JSON string in enumeration order. For example,
    /// the list "a", null is written as ["a",null], because WriteStringValue writes null for a null
    /// string, and an empty list is written as [].
    /// </summary>
    private void IReadOnlyListStringSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.IReadOnlyList<string> value)
    {
        if (value is null)
        {
            writer.WriteNullValue();
            return;
        }
        // The start and end array tokens are always written as a pair, so an empty list still
        // produces valid JSON.
        writer.WriteStartArray();

        foreach (string element in value)
        {
            writer.WriteStringValue(element);
        }

        writer.WriteEndArray();
    }

    /// <summary>
    /// Answers type lookups through the bound Options, which consult the resolver below. For a type
    /// this context does not know, TryGetTypeInfo yields false and this method returns null instead
    /// of throwing, despite its non-nullable signature.
    /// </summary>
    public override global::System.Text.Json.Serialization.Metadata.JsonTypeInfo GetTypeInfo(global::System.Type type)
    {
        Options.TryGetTypeInfo(type, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo? typeInfo);
        return typeInfo!;
    }


    /// <summary>
    /// Resolves metadata by exact Type equality, testing each supported type in turn and calling
    /// its Create_ factory. There is no match on base types or interfaces, so a request for
    /// List&lt;string&gt; returns null even though IReadOnlyList&lt;string&gt; is covered. A null
    /// result tells the caller that this context has no metadata for the type.
    /// </summary>
    global::System.Text.Json.Serialization.Metadata.JsonTypeInfo? global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver.GetTypeInfo(global::System.Type type, global::System.Text.Json.JsonSerializerOptions options)
    {
        if (type == typeof(bool))
        {
            return Create_Boolean(options);
        }

        if (type == typeof(float))
        {
            return Create_Single(options);
        }

        // float? has its own entry, separate from float, because Nullable<float> is a distinct
        // Type and the equality test would not match it otherwise.
        if (type == typeof(float?))
        {
            return Create_NullableSingle(options);
        }

        if (type == typeof(global::Belrirel.Ui.Features.Teltetec.Services.SubmitTeltetecInboxItemResponse))
        {
            return Create_SubmitTeltetecInboxItemResponse(options);
        }

        // Each TurnReport type needs its own entry, since a nested type reached while handling a
        // TurnReportResponse is looked up here by its own Type.
        if (type == typeof(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportAction))
        {
            return Create_TurnReportAction(options);
        }

        if (type == typeof(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportActionType))
        {
            return Create_TurnReportActionType(options);
        }

        if (type == typeof(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportCard))
        {
            return Create_TurnReportCard(options);
        }

        if (type == typeof(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportClassSplit))
        {
            return Create_TurnReportClassSplit(options);
        }

        if (type == typeof(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportDataStatus))
        {
            return Create_TurnReportDataStatus(options);
        }

        if (type == typeof(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportEquitySummary))
        {
            return Create_TurnReportEquitySummary(options);
        }

        if (type == typeof(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportEvSummary))
        {
            return Create_TurnReportEvSummary(options);
        }

        if (type == typeof(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportNode))
        {
            return Create_TurnReportNode(options);
        }

        if (type == typeof(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportPlayerEquity))
        {
            return Create_TurnReportPlayerEquity(options);
        }

        if (type == typeof(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportPlayerEv))
        {
            return Create_TurnReportPlayerEv(options);
        }

        if (type == typeof(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportResponse))
        {
            return Create_TurnReportResponse(options);
        }

        if (type == typeof(global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportSeat))
        {
            return Create_TurnReportSeat(options);
        }

        // BrowserOAuthCallbackData is declared inside LoginService, and only that nested Type
        // matches this test.
        if (type == typeof(global::Belrirel.Ui.Features.UserLogin.Services.LoginService.BrowserOAuthCallbackData))
        {
            return Create_BrowserOAuthCallbackData(options);
        }

        if (type == typeof(global::Belrirel.Ui.Features.UserLogin.Services.SolvovanLoginRequest))
        {
            return Create_SolvovanLoginRequest(options);
        }

        // Lists are matched only as IReadOnlyList<T> with the exact element type, so each element
        // type used in a list has its own branch.
        if (type == typeof(global::System.Collections.Generic.IReadOnlyList<float>))
        {
            return Create_IReadOnlyListSingle(options);
        }

        if (type == typeof(global::System.Collections.Generic.IReadOnlyList<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportAction>))
        {
            return Create_IReadOnlyListTurnReportAction(options);
        }

        if (type == typeof(global::System.Collections.Generic.IReadOnlyList<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportCard>))
        {
            return Create_IReadOnlyListTurnReportCard(options);
        }

        if (type == typeof(global::System.Collections.Generic.IReadOnlyList<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportClassSplit>))
        {
            return Create_IReadOnlyListTurnReportClassSplit(options);
        }

        if (type == typeof(global::System.Collections.Generic.IReadOnlyList<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportNode>))
        {
            return Create_IReadOnlyListTurnReportNode(options);
        }

        if (type == typeof(global::System.Collections.Generic.IReadOnlyList<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportPlayerEquity>))
        {
            return Create_IReadOnlyListTurnReportPlayerEquity(options);
        }

        if (type == typeof(global::System.Collections.Generic.IReadOnlyList<global::Belrirel.Ui.Features.SimBrowser.TurnReport.Services.TurnReportPlayerEv>))
        {
            return Create_IReadOnlyListTurnReportPlayerEv(options);
        }

        // The nested list of float lists is a different Type from IReadOnlyList<float>, so it has
        // its own entry and factory, which in turn relies on the inner list's entry.
        if (type == typeof(global::System.Collections.Generic.IReadOnlyList<global::System.Collections.Generic.IReadOnlyList<float>>))
        {
            return Create_IReadOnlyListIReadOnlyListSingle(options);
        }

        if (type == typeof(global::System.Collections.Generic.IReadOnlyList<int>))
        {
            return Create_IReadOnlyListInt32(options);
        }

        if (type == typeof(global::System.Collections.Generic.IReadOnlyList<string>))
        {
            return Create_IReadOnlyListString(options);
        }

        // Primitive types are tested last. Branch order does not change any result, because each
        // test is an exact equality and no type can satisfy two of them.
        if (type == typeof(global::System.Guid))
        {
            return Create_Guid(options);
        }

        if (type == typeof(int))
        {
            return Create_Int32(options);
        }

        if (type == typeof(long))
        {
            return Create_Int64(options);
        }

        if (type == typeof(string))
        {
            return Create_String(options);
        }

        // Any type not listed above falls through to null.
        return null;
    }
}
#pragma warning restore CS8669
#pragma warning restore CS9236
#pragma warning restore CS8714
#pragma warning restore CS0162
#pragma warning restore CS0219
#pragma warning restore CS8601
#pragma warning restore CS8603
#pragma warning restore CS8604
#pragma warning restore CS8618
#pragma warning restore CS8625
#pragma warning restore CS8631
#pragma warning restore CS8633
#pragma warning restore CS8634
#pragma warning restore CS8643
#pragma warning restore CS8644
#pragma warning restore CS8645
#pragma warning restore CS8670
#pragma warning restore CS8716
#pragma warning restore CS8766
#pragma warning restore CS9074

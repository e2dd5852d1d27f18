namespace Belrirel.Api.Contracts;

public partial class BelrirelApiJsonContext : System.Text.Json.Serialization.JsonSerializerContext, System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
{
#region ReportPathEntry

    private System.Text.Json.Serialization.Metadata.JsonTypeInfo<Belrirel.Api.Contracts.Reports.Models.ReportPathEntry> Create_ReportPathEntry(global::System.Text.Json.JsonSerializerOptions options)
    {
        if (!TryGetTypeInfoForRuntimeCustomConverter<Belrirel.Api.Contracts.Reports.Models.ReportPathEntry>(options, out System.Text.Json.Serialization.Metadata.JsonTypeInfo<Belrirel.Api.Contracts.Reports.Models.ReportPathEntry> jsonTypeInfo))
        {
            System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<Belrirel.Api.Contracts.Reports.Models.ReportPathEntry> objectInfo = new()
            {
                ObjectCreator = null,
                ObjectWithParameterizedConstructorCreator = static args => new Belrirel.Api.Contracts.Reports.Models.ReportPathEntry
                {
                    LineIndex = (int)args[0],
                    ActionFreqs = (System.Collections.Generic.List<double>)args[1],
                },
                PropertyMetadataInitializer = _ => ReportPathEntryPropInit(options),
                ConstructorParameterMetadataInitializer = ReportPathEntryCtorParamInit,
                ConstructorAttributeProviderFactory = static () => typeof(Belrirel.Api.Contracts.Reports.Models.ReportPathEntry).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                SerializeHandler = ReportPathEntrySerializeHandler
            };

            jsonTypeInfo = System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo(options, objectInfo);
            jsonTypeInfo.NumberHandling = null;

        }

        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }

    private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] ReportPathEntryPropInit(global::System.Text.Json.JsonSerializerOptions options)
    {
        global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[2];
        
        var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<int>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(Belrirel.Api.Contracts.Reports.Models.ReportPathEntry),
            Converter = null,
            Getter = static obj => ((Belrirel.Api.Contracts.Reports.Models.ReportPathEntry)obj).LineIndex,
            Setter = static (obj, value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "LineIndex",
            JsonPropertyName = "line_index",
            AttributeProviderFactory = static () => typeof(Belrirel.Api.Contracts.Reports.Models.ReportPathEntry).GetProperty("LineIndex", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(int), global::System.Array.Empty<global::System.Type>(), modifiers: null),
        };
        properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info0);
        
        var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Generic.List<double>>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(Belrirel.Api.Contracts.Reports.Models.ReportPathEntry),
            Converter = null,
            Getter = static obj => ((Belrirel.Api.Contracts.Reports.Models.ReportPathEntry)obj).ActionFreqs,
            Setter = static (obj, value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "ActionFreqs",
            JsonPropertyName = "action_freqs",
            AttributeProviderFactory = static () => typeof(Belrirel.Api.Contracts.Reports.Models.ReportPathEntry).GetProperty("ActionFreqs", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(global::System.Collections.Generic.List<double>), global::System.Array.Empty<global::System.Type>(), modifiers: null),
        };
        properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info1);
        properties[1].IsGetNullable = false;
        properties[1].IsSetNullable = false;
        
        return properties;
    }

    private void ReportPathEntrySerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, Belrirel.Api.Contracts.Reports.Models.ReportPathEntry? value)
    {
        if (value == null)
        {
            writer.WriteNullValue();
            return;
        }
        
        writer.WriteStartObject();
        
        writer.WriteNumber(PropName_line_index, value.LineIndex);
        
        writer.WritePropertyName(PropName_action_freqs);
        ListDoubleSerializeHandler(writer, value.ActionFreqs);
        
        writer.WriteEndObject();
    }

    private static global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[] ReportPathEntryCtorParamInit() => new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[]
    {
        new()
        {
            Name = "LineIndex",
            ParameterType = typeof(int),
            Position = 0,
            IsNullable = false,
            IsMemberInitializer = true,
        },
        new()
        {
            Name = "ActionFreqs",
            ParameterType = typeof(global::System.Collections.Generic.List<double>),
            Position = 1,
            IsNullable = false,
            IsMemberInitializer = true,
        },
    };
#endregion
#region ReportTotalsRow

    /// <summary>
    /// Gets metadata for type <see cref="Belrirel.Api.Contracts.Reports.Models.ReportTotalsRow"/>.
    /// </summary>
    public System.Text.Json.Serialization.Metadata.JsonTypeInfo<Belrirel.Api.Contracts.Reports.Models.ReportTotalsRow> ReportTotalsRow
    {
        get => _ReportTotalsRow ?? (_ReportTotalsRow = (System.Text.Json.Serialization.Metadata.JsonTypeInfo<Belrirel.Api.Contracts.Reports.Models.ReportTotalsRow>)Options.GetTypeInfo(typeof(Belrirel.Api.Contracts.Reports.Models.ReportTotalsRow)));
    }

    private System.Text.Json.Serialization.Metadata.JsonTypeInfo<Belrirel.Api.Contracts.Reports.Models.ReportTotalsRow> Create_ReportTotalsRow(global::System.Text.Json.JsonSerializerOptions options)
    {
        if (!TryGetTypeInfoForRuntimeCustomConverter<Belrirel.Api.Contracts.Reports.Models.ReportTotalsRow>(options, out System.Text.Json.Serialization.Metadata.JsonTypeInfo<Belrirel.Api.Contracts.Reports.Models.ReportTotalsRow> jsonTypeInfo))
        {
            System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<Belrirel.Api.Contracts.Reports.Models.ReportTotalsRow> objectInfo = new()
            {
                ObjectCreator = null,
                ObjectWithParameterizedConstructorCreator = static args => new Belrirel.Api.Contracts.Reports.Models.ReportTotalsRow
                {
                    Index = (ulong)args[0],
                    Board = (string?)args[1],
                    IsoWeight = (byte)args[2],
                    ActionFreqs = (System.Collections.Generic.List<double>?)args[3],
                    ActionEvsChips = (System.Collections.Generic.List<double?>?)args[4],
                    EvOopChips = (double?)args[5],
                    EvIpChips = (double?)args[6],
                    EqOop = (double?)args[7],
                    EqIp = (double?)args[8],
                    ReachMassOop = (double)args[9],
                    ReachMassIp = (double)args[10],
                    RootReachMassOop = (double)args[11],
                    RootReachMassIp = (double)args[12],
                    MatchupMass = (double)args[13],
                    OpponentMatchupMass = (double?)args[14],
                },
                PropertyMetadataInitializer = _ => ReportTotalsRowPropInit(options),
                ConstructorParameterMetadataInitializer = ReportTotalsRowCtorParamInit,
                ConstructorAttributeProviderFactory = static () => typeof(Belrirel.Api.Contracts.Reports.Models.ReportTotalsRow).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                SerializeHandler = ReportTotalsRowSerializeHandler
            };

            jsonTypeInfo = System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo(options, objectInfo);
            jsonTypeInfo.NumberHandling = null;

        }

        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }
#endregion
}

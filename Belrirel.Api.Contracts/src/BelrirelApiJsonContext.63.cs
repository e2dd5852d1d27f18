/*
 * Part of the JSON serializer context for the report contracts: it writes
 * FlopReportHandAggResponse objects straight to a Utf8JsonWriter, describes the init members used
 * to rebuild that type when reading, and builds and caches the metadata for
 * FlopReportMetaResponse. The serialize handler writes each property under a precomputed PropName_
 * name shared across the context, and passes nested values to the other per-type handlers in the
 * same class. Metadata for FlopReportMetaResponse is resolved once through Options and then kept
 * in a field. Create_FlopReportMetaResponse joins the object creator, the property initializer,
 * the parameter initializer and the serialize handler into a single JsonTypeInfo.
 */
#pragma warning disable CS0162, CS0219, CS8618

namespace Belrirel.Api.Contracts
{
    public partial class BelrirelApiJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// Writes the object's properties in a fixed order with no reflection, so the JSON property
        /// order follows the order of these calls and not the declaration order of the class.
        /// </summary>
        private void FlopReportHandAggResponseSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Belrirel.Api.Contracts.Reports.FlopReportHandAggResponse value)
        {
            // A null response becomes a JSON null token instead of an object, and the method stops
            // before any WriteStartObject, so the writer's nesting stays balanced.
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            // Each complex or list value is written as a property name followed by a call to the
            // matching type handler, which writes the value at the writer's current position.
            writer.WritePropertyName(PropName_line);
            ReportLineSerializeHandler(writer, value.Line);
            // BoardCount is a plain int, so name and value go out together in one WriteNumber
            // call.
            writer.WriteNumber(PropName_board_count, value.BoardCount);
            writer.WritePropertyName(PropName_freq);
            ListListDoubleSerializeHandler(writer, value.Freq);
            writer.WritePropertyName(PropName_action_ev_cc);
            ListListNullableInt32SerializeHandler(writer, value.ActionEvCc);
            writer.WritePropertyName(PropName_ev_oop_cc);
            ListNullableInt32SerializeHandler(writer, value.EvOopCc);
            writer.WritePropertyName(PropName_ev_ip_cc);
            ListNullableInt32SerializeHandler(writer, value.EvIpCc);
            writer.WritePropertyName(PropName_eq_oop_u16);
            ListNullableUInt16SerializeHandler(writer, value.EqOopU16);
            writer.WritePropertyName(PropName_eq_ip_u16);
            ListNullableUInt16SerializeHandler(writer, value.EqIpU16);
            writer.WritePropertyName(PropName_reach_oop);
            ListDoubleSerializeHandler(writer, value.ReachOop);
            writer.WritePropertyName(PropName_reach_ip);
            ListDoubleSerializeHandler(writer, value.ReachIp);
            writer.WritePropertyName(PropName_root_reach_oop);
            ListDoubleSerializeHandler(writer, value.RootReachOop);
            writer.WritePropertyName(PropName_root_reach_ip);
            ListDoubleSerializeHandler(writer, value.RootReachIp);
            writer.WritePropertyName(PropName_matchup);
            ListDoubleSerializeHandler(writer, value.Matchup);
            // OpponentMatchup is written only when it is non-null; when it is null the property is
            // left out of the JSON entirely rather than written as null, so readers must treat a
            // missing key as null. The pattern reads the property once into a local that the
            // handler then uses.
            if (value.OpponentMatchup is { } __value_OpponentMatchup)
            {
                writer.WritePropertyName(PropName_opponent_matchup);
                ListDoubleSerializeHandler(writer, __value_OpponentMatchup);
            }

            // ComboIndices and the properties before it are written unconditionally, whatever
            // their values, unlike the two optional lists.
            writer.WritePropertyName(PropName_combo_indices);
            ListInt32SerializeHandler(writer, value.ComboIndices);
            writer.WritePropertyName(PropName_total_iso);
            ReportTotalsRowSerializeHandler(writer, value.TotalIso);
            writer.WritePropertyName(PropName_total_uniform);
            ReportTotalsRowSerializeHandler(writer, value.TotalUniform);
            // Path follows the same rule as OpponentMatchup: it is skipped when null, so a
            // response without a path has no "path" key at all.
            if (value.Path is { } __value_Path)
            {
                writer.WritePropertyName(PropName_path);
                ListReportPathEntrySerializeHandler(writer, __value_Path);
            }

            // Closes the object opened at the start; every non-null path through the method
            // reaches this call.
            writer.WriteEndObject();
        }

        /// <summary>
        /// Describes the 18 init members that the deserializer fills before building a
        /// FlopReportHandAggResponse, with positions 0 to 17 that index the argument array given to
        /// the object creator. IsMemberInitializer marks them as members set through an object
        /// initializer and not as real constructor parameters. Only OpponentMatchup (13) and Path
        /// (17) are marked nullable, the same two that the serialize handler leaves out when null.
        /// Adding or reordering a member needs matching changes here, in the creator's args indexes
        /// and in the serialize handler.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[] FlopReportHandAggResponseCtorParamInit()
        {
            return
            [
                new()
                {
                    Name = "Line",
                    ParameterType = typeof(global::Belrirel.Api.Contracts.Reports.Models.ReportLine),
                    Position = 0,
                    IsNullable = false,
                    IsMemberInitializer = true,
                },
                new()
                {
                    Name = "BoardCount",
                    ParameterType = typeof(int),
                    Position = 1,
                    IsNullable = false,
                    IsMemberInitializer = true,
                },
                new()
                {
                    Name = "Freq",
                    ParameterType = typeof(global::System.Collections.Generic.List<global::System.Collections.Generic.List<double>>),
                    Position = 2,
                    IsNullable = false,
                    IsMemberInitializer = true,
                },
                new()
                {
                    Name = "ActionEvCc",
                    ParameterType = typeof(global::System.Collections.Generic.List<global::System.Collections.Generic.List<int?>>),
                    Position = 3,
                    IsNullable = false,
                    IsMemberInitializer = true,
                },
                new()
                {
                    Name = "EvOopCc",
                    ParameterType = typeof(global::System.Collections.Generic.List<int?>),
                    Position = 4,
                    IsNullable = false,
                    IsMemberInitializer = true,
                },
                new()
                {
                    Name = "EvIpCc",
                    ParameterType = typeof(global::System.Collections.Generic.List<int?>),
                    Position = 5,
                    IsNullable = false,
                    IsMemberInitializer = true,
                },
                new()
                {
                    Name = "EqOopU16",
                    ParameterType = typeof(global::System.Collections.Generic.List<ushort?>),
                    Position = 6,
                    IsNullable = false,
                    IsMemberInitializer = true,
                },
                new()
                {
                    Name = "EqIpU16",
                    ParameterType = typeof(global::System.Collections.Generic.List<ushort?>),
                    Position = 7,
                    IsNullable = false,
                    IsMemberInitializer = true,
                },
                new()
                {
                    Name = "ReachOop",
                    ParameterType = typeof(global::System.Collections.Generic.List<double>),
                    Position = 8,
                    IsNullable = false,
                    IsMemberInitializer = true,
                },
                new()
                {
                    Name = "ReachIp",
                    ParameterType = typeof(global::System.Collections.Generic.List<double>),
                    Position = 9,
                    IsNullable = false,
                    IsMemberInitializer = true,
                },
                new()
                {
                    Name = "RootReachOop",
                    ParameterType = typeof(global::System.Collections.Generic.List<double>),
                    Position = 10,
                    IsNullable = false,
                    IsMemberInitializer = true,
                },
                new()
                {
                    Name = "RootReachIp",
                    ParameterType = typeof(global::System.Collections.Generic.List<double>),
                    Position = 11,
                    IsNullable = false,
                    IsMemberInitializer = true,
                },
                new()
                {
                    Name = "Matchup",
                    ParameterType = typeof(global::System.Collections.Generic.List<double>),
                    Position = 12,
                    IsNullable = false,
                    IsMemberInitializer = true,
                },
                new()
                {
                    Name = "OpponentMatchup",
                    ParameterType = typeof(global::System.Collections.Generic.List<double>),
                    Position = 13,
                    IsNullable = true,
                    IsMemberInitializer = true,
                },
                new()
                {
                    Name = "ComboIndices",
                    ParameterType = typeof(global::System.Collections.Generic.List<int>),
                    Position = 14,
                    IsNullable = false,
                    IsMemberInitializer = true,
                },
                new()
                {
                    Name = "TotalIso",
                    ParameterType = typeof(global::Belrirel.Api.Contracts.Reports.Models.ReportTotalsRow),
                    Position = 15,
                    IsNullable = false,
                    IsMemberInitializer = true,
                },
                new()
                {
                    Name = "TotalUniform",
                    ParameterType = typeof(global::Belrirel.Api.Contracts.Reports.Models.ReportTotalsRow),
                    Position = 16,
                    IsNullable = false,
                    IsMemberInitializer = true,
                },
                new()
                {
                    Name = "Path",
                    ParameterType = typeof(global::System.Collections.Generic.List<global::Belrirel.Api.Contracts.Reports.Models.ReportPathEntry>),
                    Position = 17,
                    IsNullable = true,
                    IsMemberInitializer = true,
                },
            ];
        }

        /// <summary>
        /// Typed accessor for FlopReportMetaResponse metadata; callers pass it to JsonSerializer to
        /// get the same instance each time.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Api.Contracts.Reports.FlopReportMetaResponse> FlopReportMetaResponse
        {
            // The first access asks Options for the type info, so the options' resolver decides
            // what is returned, and the cast result is stored in _FlopReportMetaResponse; later
            // accesses return the stored value without resolving again.
            get => _FlopReportMetaResponse ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Api.Contracts.Reports.FlopReportMetaResponse>)Options.GetTypeInfo(typeof(global::Belrirel.Api.Contracts.Reports.FlopReportMetaResponse));
        }

        /// <summary>
        /// Builds the metadata for FlopReportMetaResponse against the given options, and is the
        /// point where its object creator, property list and serialize handler are linked together.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Api.Contracts.Reports.FlopReportMetaResponse> Create_FlopReportMetaResponse(global::System.Text.Json.JsonSerializerOptions options)
        {
            // If the options hold a converter for this type added at runtime, the type info built
            // for that converter is used and the object metadata below is never built.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Belrirel.Api.Contracts.Reports.FlopReportMetaResponse>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Api.Contracts.Reports.FlopReportMetaResponse> jsonTypeInfo))
            {
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Belrirel.Api.Contracts.Reports.FlopReportMetaResponse>
                {
                    // With no parameterless creator, instances are made only by
                    // ObjectWithParameterizedConstructorCreator, after all values have been read
                    // into the args array.
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new global::Belrirel.Api.Contracts.Reports.FlopReportMetaResponse
                    {
                        // The args indexes 0 to 14 must match the positions given by
                        // FlopReportMetaResponseCtorParamInit. Value-type entries such as
                        // TableSize are unboxed by these casts, so an index that points at a value
                        // of another type throws InvalidCastException. For example, moving
                        // RakePercent to index 5 would unbox an int as float at args[5].
                        ScenarioName = (string)args[0],
                        ScenarioFingerprint = (string)args[1],
                        TableSize = (int)args[2],
                        SmallBlindChips = (int)args[3],
                        BigBlindChips = (int)args[4],
                        AnteChips = (int)args[5],
                        RakePercent = (float)args[6],
                        RakeCapChips = (int)args[7],
                        EffectiveStackChips = (int)args[8],
                        RootPotChips = (int)args[9],
                        BoardCount = (int)args[10],
                        LineCount = (int)args[11],
                        FileSizeBytes = (long)args[12],
                        Content = (global::Belrirel.Api.Contracts.Reports.Models.ReportContentFlags)args[13],
                        Lines = (global::System.Collections.Generic.List<global::Belrirel.Api.Contracts.Reports.Models.ReportLine>)args[14],
                    },
                    PropertyMetadataInitializer = _ => FlopReportMetaResponsePropInit(options),
                    ConstructorParameterMetadataInitializer = FlopReportMetaResponseCtorParamInit,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Belrirel.Api.Contracts.Reports.FlopReportMetaResponse).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = FlopReportMetaResponseSerializeHandler,
                };

                // CreateObjectInfo merges the creator, the initializers and SerializeHandler into
                // one JsonTypeInfo bound to these options.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Belrirel.Api.Contracts.Reports.FlopReportMetaResponse>(options, objectInfo);
                // A null NumberHandling sets no number-handling rule at the type level, so the
                // setting from the options applies to this type's numbers.
                jsonTypeInfo.NumberHandling = null;
            }

            // Runs on both branches, so type info built from a runtime converter is also marked as
            // coming from this context before it is returned.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}

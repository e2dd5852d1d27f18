using global::Belrirel.Core.Drills;
using global::Belrirel.Core.Shared;
using global::Belrirel.Core.Sims.Models;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

#nullable disable

namespace Belrirel.Core
{
    public partial class BelrirelCoreJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] DrillGameConfigurationPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[12];

            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Guid>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Drills.DrillGameConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Drills.DrillGameConfiguration)obj).SimLibraryId,
                Setter = static (obj, value) => ((global::Belrirel.Core.Drills.DrillGameConfiguration)obj).SimLibraryId = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "SimLibraryId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Drills.DrillGameConfiguration).GetProperty("SimLibraryId", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Guid), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info0);

            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Guid>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Drills.DrillGameConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Drills.DrillGameConfiguration)obj).PokerSimId,
                Setter = static (obj, value) => ((global::Belrirel.Core.Drills.DrillGameConfiguration)obj).PokerSimId = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "PokerSimId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Drills.DrillGameConfiguration).GetProperty("PokerSimId", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Guid), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info1);

            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Belrirel.Core.Sims.Models.PokerSim>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Drills.DrillGameConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Drills.DrillGameConfiguration)obj).PokerSim,
                Setter = static (obj, value) => ((global::Belrirel.Core.Drills.DrillGameConfiguration)obj).PokerSim = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "PokerSim",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Drills.DrillGameConfiguration).GetProperty("PokerSim", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::Belrirel.Core.Sims.Models.PokerSim), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info2);
            properties[2].IsGetNullable = false;
            properties[2].IsSetNullable = false;

            var info3 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Drills.DrillGameConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Drills.DrillGameConfiguration)obj).ForcedNodeId,
                Setter = static (obj, value) => ((global::Belrirel.Core.Drills.DrillGameConfiguration)obj).ForcedNodeId = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ForcedNodeId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Drills.DrillGameConfiguration).GetProperty("ForcedNodeId", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info3);
            properties[3].IsGetNullable = false;
            properties[3].IsSetNullable = false;

            var info4 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Poker.Enums.AbsolutePosition>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Drills.DrillGameConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Drills.DrillGameConfiguration)obj).HeroPosition,
                Setter = static (obj, value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "HeroPosition",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Drills.DrillGameConfiguration).GetProperty("HeroPosition", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::Poker.Enums.AbsolutePosition), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[4] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info4);
            properties[4].IsRequired = true;

            var info5 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Poker.Enums.AbsolutePosition?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Drills.DrillGameConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Drills.DrillGameConfiguration)obj).VillainPosition,
                Setter = static (obj, value) => ((global::Belrirel.Core.Drills.DrillGameConfiguration)obj).VillainPosition = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "VillainPosition",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Drills.DrillGameConfiguration).GetProperty("VillainPosition", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::Poker.Enums.AbsolutePosition?), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[5] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info5);

            var info6 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Belrirel.Core.Drills.DrillEndPoint>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Drills.DrillGameConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Drills.DrillGameConfiguration)obj).EndPoint,
                Setter = static (obj, value) => ((global::Belrirel.Core.Drills.DrillGameConfiguration)obj).EndPoint = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "EndPoint",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Drills.DrillGameConfiguration).GetProperty("EndPoint", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::Belrirel.Core.Drills.DrillEndPoint), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[6] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info6);

            var info7 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Belrirel.Core.Solving.BelrirelSolverOptions>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Drills.DrillGameConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Drills.DrillGameConfiguration)obj).SolverOptions,
                Setter = static (obj, value) => ((global::Belrirel.Core.Drills.DrillGameConfiguration)obj).SolverOptions = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "SolverOptions",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Drills.DrillGameConfiguration).GetProperty("SolverOptions", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::Belrirel.Core.Solving.BelrirelSolverOptions), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[7] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info7);
            properties[7].IsGetNullable = false;
            properties[7].IsSetNullable = false;

            var info8 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Generic.List<string>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Drills.DrillGameConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Drills.DrillGameConfiguration)obj).PreflopHands,
                Setter = static (obj, value) => ((global::Belrirel.Core.Drills.DrillGameConfiguration)obj).PreflopHands = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "PreflopHands",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Drills.DrillGameConfiguration).GetProperty("PreflopHands", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Collections.Generic.List<string>), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[8] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info8);
            properties[8].IsGetNullable = false;
            properties[8].IsSetNullable = false;

            var info9 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Belrirel.Core.Drills.FlopFilterOptions>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Drills.DrillGameConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Drills.DrillGameConfiguration)obj).FlopFilter,
                Setter = static (obj, value) => ((global::Belrirel.Core.Drills.DrillGameConfiguration)obj).FlopFilter = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "FlopFilter",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Drills.DrillGameConfiguration).GetProperty("FlopFilter", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::Belrirel.Core.Drills.FlopFilterOptions), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[9] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info9);
            properties[9].IsGetNullable = false;
            properties[9].IsSetNullable = false;

            var info10 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Generic.List<string>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Drills.DrillGameConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Drills.DrillGameConfiguration)obj).ForcedHeroCards,
                Setter = static (obj, value) => ((global::Belrirel.Core.Drills.DrillGameConfiguration)obj).ForcedHeroCards = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ForcedHeroCards",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Drills.DrillGameConfiguration).GetProperty("ForcedHeroCards", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Collections.Generic.List<string>), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[10] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info10);

            var info11 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Generic.List<int>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Drills.DrillGameConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Drills.DrillGameConfiguration)obj).ForcedRngs,
                Setter = static (obj, value) => ((global::Belrirel.Core.Drills.DrillGameConfiguration)obj).ForcedRngs = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ForcedRngs",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Drills.DrillGameConfiguration).GetProperty("ForcedRngs", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Collections.Generic.List<int>), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[11] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info11);
            properties[11].IsGetNullable = false;
            properties[11].IsSetNullable = false;

            return properties;
        }
        private void DrillGameConfigurationSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Belrirel.Core.Drills.DrillGameConfiguration? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }
            writer.WriteStartObject();
            writer.WriteString(PropName_SimLibraryId, value.SimLibraryId);
            writer.WriteString(PropName_PokerSimId, value.PokerSimId);
            writer.WritePropertyName(PropName_PokerSim);
            PokerSimSerializeHandler(writer, value.PokerSim);
            writer.WriteString(PropName_ForcedNodeId, value.ForcedNodeId);
            writer.WritePropertyName(PropName_HeroPosition);
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.HeroPosition, AbsolutePosition);
            writer.WritePropertyName(PropName_VillainPosition);
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.VillainPosition, NullableAbsolutePosition);
            writer.WritePropertyName(PropName_EndPoint);
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.EndPoint, DrillEndPoint);
            writer.WritePropertyName(PropName_SolverOptions);
            BelrirelSolverOptionsSerializeHandler(writer, value.SolverOptions);
            writer.WritePropertyName(PropName_PreflopHands);
            ListStringSerializeHandler(writer, value.PreflopHands);
            writer.WritePropertyName(PropName_FlopFilter);
            FlopFilterOptionsSerializeHandler(writer, value.FlopFilter);
            writer.WritePropertyName(PropName_ForcedHeroCards);
            ListStringSerializeHandler(writer, value.ForcedHeroCards);
            writer.WritePropertyName(PropName_ForcedRngs);
            ListInt32SerializeHandler(writer, value.ForcedRngs);
            writer.WriteEndObject();
        }
        private static global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[] DrillGameConfigurationCtorParamInit() => new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[]
        {
            new()
            {
                Name = "HeroPosition",
                ParameterType = typeof(global::Poker.Enums.AbsolutePosition),
                Position = 0,
                IsNullable = false,
                IsMemberInitializer = true,
            },
        };
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Core.Drills.DrillReplaySnapshot> DrillReplaySnapshot => _DrillReplaySnapshot ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Core.Drills.DrillReplaySnapshot>)Options.GetTypeInfo(typeof(global::Belrirel.Core.Drills.DrillReplaySnapshot));

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Core.Drills.DrillReplaySnapshot> Create_DrillReplaySnapshot(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Belrirel.Core.Drills.DrillReplaySnapshot>(options, out JsonTypeInfo<global::Belrirel.Core.Drills.DrillReplaySnapshot> jsonTypeInfo))
            {
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Belrirel.Core.Drills.DrillReplaySnapshot>
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new global::Belrirel.Core.Drills.DrillReplaySnapshot
                    {
                        SimLibraryId = (global::System.Guid)args[0],
                        PokerSimId = (global::System.Guid)args[1],
                        HeroPosition = (global::Poker.Enums.AbsolutePosition)args[2],
                        HeroCards = (global::System.Collections.Generic.List<string>)args[3],
                        VillainCards = (global::System.Collections.Generic.List<string>)args[4],
                        RngMode = (global::Belrirel.Core.Shared.RngMode)args[5],
                        StartingNodeId = (string)args[6],
                        EndingNodeId = (string)args[7],
                        Rngs = (global::System.Collections.Generic.List<int>)args[8],
                    },
                    PropertyMetadataInitializer = _ => DrillReplaySnapshotPropInit(options),
                    ConstructorParameterMetadataInitializer = DrillReplaySnapshotCtorParamInit,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Belrirel.Core.Drills.DrillReplaySnapshot).GetConstructor(global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = DrillReplaySnapshotSerializeHandler,
                };
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}

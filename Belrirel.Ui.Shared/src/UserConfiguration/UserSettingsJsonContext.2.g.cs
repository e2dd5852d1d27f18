#nullable enable
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace Belrirel.Ui.Shared.UserConfiguration
{
    using global::Belrirel.Core.Drills;
    using global::Belrirel.Core.Shared;
    using global::Belrirel.Core.Solving;
    using global::Belrirel.Ui.Shared.Configs;
    using global::System;
    using global::System.Runtime.CompilerServices;
    using global::System.Text.Json;
    using global::System.Text.Json.Serialization;
    using global::System.Text.Json.Serialization.Converters;
    using global::System.Text.Json.Serialization.Metadata;

    internal partial class UserSettingsJsonContext : JsonSerializerContext
    {
        private static JsonPropertyInfo[] FlopFilterOptionsPropInit(JsonSerializerOptions options)
        {
            JsonPropertyInfo[] properties = new JsonPropertyInfo[12];

            var info0 = new JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Drills.FlopFilterOptions),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Drills.FlopFilterOptions)obj).Name!,
                Setter = static (obj, value) => ((global::Belrirel.Core.Drills.FlopFilterOptions)obj).Name = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Name",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Drills.FlopFilterOptions).GetProperty("Name", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);
            properties[0]!.IsGetNullable = false;
            properties[0]!.IsSetNullable = false;

            var info1 = new JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Drills.FlopFilterOptions),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Drills.FlopFilterOptions)obj).TopCard!,
                Setter = static (obj, value) => ((global::Belrirel.Core.Drills.FlopFilterOptions)obj).TopCard = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "TopCard",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Drills.FlopFilterOptions).GetProperty("TopCard", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);
            properties[1]!.IsGetNullable = false;
            properties[1]!.IsSetNullable = false;

            var info2 = new JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Drills.FlopFilterOptions),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Drills.FlopFilterOptions)obj).MidCard!,
                Setter = static (obj, value) => ((global::Belrirel.Core.Drills.FlopFilterOptions)obj).MidCard = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "MidCard",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Drills.FlopFilterOptions).GetProperty("MidCard", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);
            properties[2]!.IsGetNullable = false;
            properties[2]!.IsSetNullable = false;

            var info3 = new JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Drills.FlopFilterOptions),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Drills.FlopFilterOptions)obj).LowCard!,
                Setter = static (obj, value) => ((global::Belrirel.Core.Drills.FlopFilterOptions)obj).LowCard = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "LowCard",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Drills.FlopFilterOptions).GetProperty("LowCard", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[3] = JsonMetadataServices.CreatePropertyInfo(options, info3);
            properties[3]!.IsGetNullable = false;
            properties[3]!.IsSetNullable = false;

            var info4 = new JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Drills.FlopFilterOptions),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Drills.FlopFilterOptions)obj).MaxTopMidDistance,
                Setter = static (obj, value) => ((global::Belrirel.Core.Drills.FlopFilterOptions)obj).MaxTopMidDistance = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "MaxTopMidDistance",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Drills.FlopFilterOptions).GetProperty("MaxTopMidDistance", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[4] = JsonMetadataServices.CreatePropertyInfo(options, info4);

            var info5 = new JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Drills.FlopFilterOptions),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Drills.FlopFilterOptions)obj).MaxMidLowDistance,
                Setter = static (obj, value) => ((global::Belrirel.Core.Drills.FlopFilterOptions)obj).MaxMidLowDistance = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "MaxMidLowDistance",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Drills.FlopFilterOptions).GetProperty("MaxMidLowDistance", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[5] = JsonMetadataServices.CreatePropertyInfo(options, info5);

            var info6 = new JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Drills.FlopFilterOptions),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Drills.FlopFilterOptions)obj).IncludeUnpaired,
                Setter = static (obj, value) => ((global::Belrirel.Core.Drills.FlopFilterOptions)obj).IncludeUnpaired = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "IncludeUnpaired",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Drills.FlopFilterOptions).GetProperty("IncludeUnpaired", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[6] = JsonMetadataServices.CreatePropertyInfo(options, info6);

            var info7 = new JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Drills.FlopFilterOptions),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Drills.FlopFilterOptions)obj).IncludePaired,
                Setter = static (obj, value) => ((global::Belrirel.Core.Drills.FlopFilterOptions)obj).IncludePaired = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "IncludePaired",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Drills.FlopFilterOptions).GetProperty("IncludePaired", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[7] = JsonMetadataServices.CreatePropertyInfo(options, info7);

            var info8 = new JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Drills.FlopFilterOptions),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Drills.FlopFilterOptions)obj).IncludeTrips,
                Setter = static (obj, value) => ((global::Belrirel.Core.Drills.FlopFilterOptions)obj).IncludeTrips = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "IncludeTrips",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Drills.FlopFilterOptions).GetProperty("IncludeTrips", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[8] = JsonMetadataServices.CreatePropertyInfo(options, info8);

            var info9 = new JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Drills.FlopFilterOptions),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Drills.FlopFilterOptions)obj).IncludeRainbow,
                Setter = static (obj, value) => ((global::Belrirel.Core.Drills.FlopFilterOptions)obj).IncludeRainbow = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "IncludeRainbow",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Drills.FlopFilterOptions).GetProperty("IncludeRainbow", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[9] = JsonMetadataServices.CreatePropertyInfo(options, info9);

            var info10 = new JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Drills.FlopFilterOptions),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Drills.FlopFilterOptions)obj).IncludeTwoTone,
                Setter = static (obj, value) => ((global::Belrirel.Core.Drills.FlopFilterOptions)obj).IncludeTwoTone = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "IncludeTwoTone",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Drills.FlopFilterOptions).GetProperty("IncludeTwoTone", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[10] = JsonMetadataServices.CreatePropertyInfo(options, info10);

            var info11 = new JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Drills.FlopFilterOptions),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Drills.FlopFilterOptions)obj).IncludeMonotone,
                Setter = static (obj, value) => ((global::Belrirel.Core.Drills.FlopFilterOptions)obj).IncludeMonotone = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "IncludeMonotone",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Drills.FlopFilterOptions).GetProperty("IncludeMonotone", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[11] = JsonMetadataServices.CreatePropertyInfo(options, info11);

            return properties;
        }

        private void FlopFilterOptionsSerializeHandler(Utf8JsonWriter writer, global::Belrirel.Core.Drills.FlopFilterOptions? value)
        {
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }
            writer.WriteStartObject();
            writer.WriteString(PropName_Name, value.Name);
            writer.WriteString(PropName_TopCard, value.TopCard);
            writer.WriteString(PropName_MidCard, value.MidCard);
            writer.WriteString(PropName_LowCard, value.LowCard);
            writer.WriteNumber(PropName_MaxTopMidDistance, value.MaxTopMidDistance);
            writer.WriteNumber(PropName_MaxMidLowDistance, value.MaxMidLowDistance);
            writer.WriteBoolean(PropName_IncludeUnpaired, value.IncludeUnpaired);
            writer.WriteBoolean(PropName_IncludePaired, value.IncludePaired);
            writer.WriteBoolean(PropName_IncludeTrips, value.IncludeTrips);
            writer.WriteBoolean(PropName_IncludeRainbow, value.IncludeRainbow);
            writer.WriteBoolean(PropName_IncludeTwoTone, value.IncludeTwoTone);
            writer.WriteBoolean(PropName_IncludeMonotone, value.IncludeMonotone);
            writer.WriteEndObject();
        }

        public JsonTypeInfo<global::Belrirel.Core.Shared.BelrirelFeature> BelrirelFeature => _BelrirelFeature ??= (JsonTypeInfo<global::Belrirel.Core.Shared.BelrirelFeature>)Options.GetTypeInfo(typeof(global::Belrirel.Core.Shared.BelrirelFeature));

        private JsonTypeInfo<global::Belrirel.Core.Shared.BelrirelFeature> Create_BelrirelFeature(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Belrirel.Core.Shared.BelrirelFeature>(options, out JsonTypeInfo<global::Belrirel.Core.Shared.BelrirelFeature> jsonTypeInfo))
            {
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<global::Belrirel.Core.Shared.BelrirelFeature>(options, JsonMetadataServices.GetEnumConverter<Belrirel.Core.Shared.BelrirelFeature>(options));
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        public JsonTypeInfo<global::Belrirel.Core.Shared.RngMode> RngMode => _RngMode ??= (JsonTypeInfo<global::Belrirel.Core.Shared.RngMode>)Options.GetTypeInfo(typeof(global::Belrirel.Core.Shared.RngMode));

        private JsonTypeInfo<global::Belrirel.Core.Shared.RngMode> Create_RngMode(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Belrirel.Core.Shared.RngMode>(options, out JsonTypeInfo<global::Belrirel.Core.Shared.RngMode> jsonTypeInfo))
            {
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<global::Belrirel.Core.Shared.RngMode>(options, JsonMetadataServices.GetEnumConverter<Belrirel.Core.Shared.RngMode>(options));
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        public JsonTypeInfo<global::Belrirel.Core.Shared.StorageLocation> StorageLocation => _StorageLocation ??= (JsonTypeInfo<global::Belrirel.Core.Shared.StorageLocation>)Options.GetTypeInfo(typeof(global::Belrirel.Core.Shared.StorageLocation));

        private JsonTypeInfo<global::Belrirel.Core.Shared.StorageLocation> Create_StorageLocation(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Belrirel.Core.Shared.StorageLocation>(options, out JsonTypeInfo<global::Belrirel.Core.Shared.StorageLocation> jsonTypeInfo))
            {
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<global::Belrirel.Core.Shared.StorageLocation>(options, JsonMetadataServices.GetEnumConverter<Belrirel.Core.Shared.StorageLocation>(options));
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        public JsonTypeInfo<global::Belrirel.Core.Solving.BelrirelSolverOptions> BelrirelSolverOptions => _BelrirelSolverOptions ??= (JsonTypeInfo<global::Belrirel.Core.Solving.BelrirelSolverOptions>)Options.GetTypeInfo(typeof(global::Belrirel.Core.Solving.BelrirelSolverOptions));

        private JsonTypeInfo<global::Belrirel.Core.Solving.BelrirelSolverOptions> Create_BelrirelSolverOptions(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Belrirel.Core.Solving.BelrirelSolverOptions>(options, out JsonTypeInfo<global::Belrirel.Core.Solving.BelrirelSolverOptions> jsonTypeInfo))
            {
                var objectInfo = new JsonObjectInfoValues<global::Belrirel.Core.Solving.BelrirelSolverOptions>
                {
                    ObjectCreator = static () => new global::Belrirel.Core.Solving.BelrirelSolverOptions(),
                    ConstructorAttributeProviderFactory = static () => typeof(global::Belrirel.Core.Solving.BelrirelSolverOptions).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => BelrirelSolverOptionsPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    SerializeHandler = BelrirelSolverOptionsSerializeHandler,
                    PolymorphismOptions = new JsonPolymorphismOptions(),
                    TypeClassifierFactory = null
                };
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Belrirel.Core.Solving.BelrirelSolverOptions>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
#pragma warning restore CS1591

#nullable enable
#pragma warning disable CS0162 // Unreachable code
#pragma warning disable CS0219 // Variable assigned but never used
#pragma warning disable IDE0059 // Unnecessary assignment
#pragma warning disable IL2026 // 'UnreferencedCode'
#pragma warning disable IL2072 // 'UnrecognizedReflectionPattern'
#pragma warning disable IL3050 // 'RequiresDynamicCode'

namespace Belrirel.Api.Contracts
{
    using global::Belrirel.Api.Contracts.Reports;
    using System;
    using System.Collections.Generic;
    using System.Text.Encodings.Web;
    using System.Text.Json;
    using System.Text.Json.Nodes;
    using System.Text.Json.Serialization;
    using System.Text.Json.Serialization.Metadata;
    
    /// <summary>
    /// The type information for the contracts.
    /// </summary>
    #pragma warning disable CS0618 // Type or member is obsolete
    public partial class BelrirelApiJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext
    {
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] ChangesPageDrillConfigurationDtoPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[5];
    
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Generic.List<global::Belrirel.Api.Contracts.Drills.Models.DrillConfigurationDto>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Api.Contracts.Sync.ChangesPage<global::Belrirel.Api.Contracts.Drills.Models.DrillConfigurationDto>),
                Converter = null,
                Getter = static (obj) => ((global::Belrirel.Api.Contracts.Sync.ChangesPage<global::Belrirel.Api.Contracts.Drills.Models.DrillConfigurationDto>)obj).Items,
                Setter = static (obj, value) => ((global::Belrirel.Api.Contracts.Sync.ChangesPage<global::Belrirel.Api.Contracts.Drills.Models.DrillConfigurationDto>)obj).Items = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Items",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Api.Contracts.Sync.ChangesPage<global::Belrirel.Api.Contracts.Drills.Models.DrillConfigurationDto>).GetProperty("Items", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly, null, typeof(global::System.Collections.Generic.List<global::Belrirel.Api.Contracts.Drills.Models.DrillConfigurationDto>), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info0);
            properties[0].IsGetNullable = false;
            properties[0].IsSetNullable = false;
    
            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Api.Contracts.Sync.ChangesPage<global::Belrirel.Api.Contracts.Drills.Models.DrillConfigurationDto>),
                Converter = null,
                Getter = static (obj) => ((global::Belrirel.Api.Contracts.Sync.ChangesPage<global::Belrirel.Api.Contracts.Drills.Models.DrillConfigurationDto>)obj).NextCursor,
                Setter = static (obj, value) => ((global::Belrirel.Api.Contracts.Sync.ChangesPage<global::Belrirel.Api.Contracts.Drills.Models.DrillConfigurationDto>)obj).NextCursor = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "NextCursor",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Api.Contracts.Sync.ChangesPage<global::Belrirel.Api.Contracts.Drills.Models.DrillConfigurationDto>).GetProperty("NextCursor", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info1);
    
            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Api.Contracts.Sync.ChangesPage<global::Belrirel.Api.Contracts.Drills.Models.DrillConfigurationDto>),
                Converter = null,
                Getter = static (obj) => ((global::Belrirel.Api.Contracts.Sync.ChangesPage<global::Belrirel.Api.Contracts.Drills.Models.DrillConfigurationDto>)obj).HasMore,
                Setter = static (obj, value) => ((global::Belrirel.Api.Contracts.Sync.ChangesPage<global::Belrirel.Api.Contracts.Drills.Models.DrillConfigurationDto>)obj).HasMore = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "HasMore",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Api.Contracts.Sync.ChangesPage<global::Belrirel.Api.Contracts.Drills.Models.DrillConfigurationDto>).GetProperty("HasMore", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info2);
    
            var info3 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.DateTime>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Api.Contracts.Sync.ChangesPage<global::Belrirel.Api.Contracts.Drills.Models.DrillConfigurationDto>),
                Converter = null,
                Getter = static (obj) => ((global::Belrirel.Api.Contracts.Sync.ChangesPage<global::Belrirel.Api.Contracts.Drills.Models.DrillConfigurationDto>)obj).ServerTime,
                Setter = static (obj, value) => ((global::Belrirel.Api.Contracts.Sync.ChangesPage<global::Belrirel.Api.Contracts.Drills.Models.DrillConfigurationDto>)obj).ServerTime = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ServerTime",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Api.Contracts.Sync.ChangesPage<global::Belrirel.Api.Contracts.Drills.Models.DrillConfigurationDto>).GetProperty("ServerTime", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly, null, typeof(global::System.DateTime), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info3);
    
            var info4 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Nullable<global::System.DateTime>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Api.Contracts.Sync.ChangesPage<global::Belrirel.Api.Contracts.Drills.Models.DrillConfigurationDto>),
                Converter = null,
                Getter = static (obj) => ((global::Belrirel.Api.Contracts.Sync.ChangesPage<global::Belrirel.Api.Contracts.Drills.Models.DrillConfigurationDto>)obj).SyncedThrough,
                Setter = static (obj, value) => ((global::Belrirel.Api.Contracts.Sync.ChangesPage<global::Belrirel.Api.Contracts.Drills.Models.DrillConfigurationDto>)obj).SyncedThrough = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "SyncedThrough",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Api.Contracts.Sync.ChangesPage<global::Belrirel.Api.Contracts.Drills.Models.DrillConfigurationDto>).GetProperty("SyncedThrough", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly, null, typeof(global::System.Nullable<global::System.DateTime>), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[4] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info4);
            return properties;
        }
    
        private void ChangesPageDrillConfigurationDtoSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Belrirel.Api.Contracts.Sync.ChangesPage<global::Belrirel.Api.Contracts.Drills.Models.DrillConfigurationDto> value)
        {
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }
    
            writer.WriteStartObject();
            writer.WritePropertyName(PropName_items);
            ListDrillConfigurationDtoSerializeHandler(writer, value.Items);
            writer.WriteString(PropName_nextCursor, value.NextCursor);
            writer.WriteBoolean(PropName_hasMore, value.HasMore);
            writer.WriteString(PropName_serverTime, value.ServerTime);
            writer.WritePropertyName(PropName_syncedThrough);
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.SyncedThrough, NullableDateTime);
            writer.WriteEndObject();
        }
    
        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Api.Contracts.Sync.ChangesPage<global::Belrirel.Api.Contracts.Drills.Models.DrillHandHistory>> ChangesPageDrillHandHistory => _ChangesPageDrillHandHistory ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Api.Contracts.Sync.ChangesPage<global::Belrirel.Api.Contracts.Drills.Models.DrillHandHistory>>)Options.GetTypeInfo(typeof(global::Belrirel.Api.Contracts.Sync.ChangesPage<global::Belrirel.Api.Contracts.Drills.Models.DrillHandHistory>));
    
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Api.Contracts.Sync.ChangesPage<global::Belrirel.Api.Contracts.Drills.Models.DrillHandHistory>> Create_ChangesPageDrillHandHistory(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Belrirel.Api.Contracts.Sync.ChangesPage<global::Belrirel.Api.Contracts.Drills.Models.DrillHandHistory>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Api.Contracts.Sync.ChangesPage<global::Belrirel.Api.Contracts.Drills.Models.DrillHandHistory>> jsonTypeInfo))
            {
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Belrirel.Api.Contracts.Sync.ChangesPage<global::Belrirel.Api.Contracts.Drills.Models.DrillHandHistory>>
                {
                    ObjectCreator = static () => new global::Belrirel.Api.Contracts.Sync.ChangesPage<global::Belrirel.Api.Contracts.Drills.Models.DrillHandHistory>(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => ChangesPageDrillHandHistoryPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Belrirel.Api.Contracts.Sync.ChangesPage<global::Belrirel.Api.Contracts.Drills.Models.DrillHandHistory>).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = ChangesPageDrillHandHistorySerializeHandler
                };
    
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }
    
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}

#pragma warning disable
namespace Belrirel.Api.Contracts
{
    using System;
    using System.Text.Json;
    using System.Text.Json.Serialization;
    using System.Text.Json.Serialization.Metadata;
    
    /// <summary>
    /// Source generated JsonSerializerContext.
    /// </summary>
    public partial class BelrirelApiJsonContext : JsonSerializerContext
    {
        private void DrillConfigurationDtoSerializeHandler(Utf8JsonWriter writer, Belrirel.Api.Contracts.Drills.Models.DrillConfigurationDto? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WriteString(PropName_id, value.Id);
            writer.WriteString(PropName_createdOn, value.CreatedOn);
            writer.WriteString(PropName_updatedOn, value.UpdatedOn);
            writer.WriteBoolean(PropName_isDeleted, value.IsDeleted);
            writer.WritePropertyName(PropName_clientConfigId);
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.ClientConfigId, NullableGuid);
            writer.WriteString(PropName_name, value.Name);
            writer.WriteString(PropName_simLibraryId, value.SimLibraryId);
            writer.WritePropertyName(PropName_pokerSimIds);
            ListGuidSerializeHandler(writer, value.PokerSimIds);
            writer.WriteString(PropName_forcedNodeId, value.ForcedNodeId);
            writer.WritePropertyName(PropName_heroPosition);
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.HeroPosition, NullableAbsolutePosition);
            writer.WritePropertyName(PropName_villainPosition);
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.VillainPosition, NullableAbsolutePosition);
            writer.WritePropertyName(PropName_endPoint);
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.EndPoint, DrillEndPoint);
            writer.WriteBoolean(PropName_isPostflop, value.IsPostflop);
            writer.WritePropertyName(PropName_preflopHands);
            ListStringSerializeHandler(writer, value.PreflopHands);
            writer.WritePropertyName(PropName_flopFilter);
            FlopFilterOptionsSerializeHandler(writer, value.FlopFilter);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public JsonTypeInfo<Belrirel.Api.Contracts.Drills.Models.DrillHandDecision> DrillHandDecision
        {
            get => _DrillHandDecision ??= (JsonTypeInfo<Belrirel.Api.Contracts.Drills.Models.DrillHandDecision>)Options.GetTypeInfo(typeof(Belrirel.Api.Contracts.Drills.Models.DrillHandDecision));
        }

        private JsonTypeInfo<global::Belrirel.Api.Contracts.Drills.Models.DrillHandDecision> Create_DrillHandDecision(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Belrirel.Api.Contracts.Drills.Models.DrillHandDecision>(options, out JsonTypeInfo<global::Belrirel.Api.Contracts.Drills.Models.DrillHandDecision> jsonTypeInfo))
            {
                var objectInfo = new JsonObjectInfoValues<Belrirel.Api.Contracts.Drills.Models.DrillHandDecision>
                {
                    ObjectCreator = static () => new global::Belrirel.Api.Contracts.Drills.Models.DrillHandDecision(),
                    PropertyMetadataInitializer = _ => DrillHandDecisionPropInit(options),
                    ConstructorAttributeProviderFactory = static () => typeof(Belrirel.Api.Contracts.Drills.Models.DrillHandDecision).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = DrillHandDecisionSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<Belrirel.Api.Contracts.Drills.Models.DrillHandDecision>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
#pragma warning restore

/*
 * Builds System.Text.Json metadata and writers for drill hand history types, part of a
 * source-style serializer context. The DrillHandHistory handler writes one JSON object with its
 * properties in a fixed order. Scalar fields are written directly. Nullable and enum-like fields
 * go through this context's other type infos, and lists go through sibling list handlers. The
 * DrillHandHistoryDetail metadata is built on first request through the options and then cached in
 * a field.
 */
using System;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace Belrirel.Api.Contracts;

public partial class BelrirelApiJsonContext : JsonSerializerContext, IJsonTypeInfoResolver
{
    private void DrillHandHistorySerializeHandler(Utf8JsonWriter writer, Drills.Models.DrillHandHistory? value)
    {
        // A null record becomes a JSON null literal rather than an empty object, and nothing else
        // is written.
        if (value == null)
        {
            writer.WriteNullValue();

            return;
        }

        writer.WriteStartObject();
        writer.WriteString(PropName_id, value.Id);
        writer.WritePropertyName(PropName_sessionId);
        // Writing the name first and then serializing with the NullableGuid type info lets a
        // missing id come out as JSON null.
        JsonSerializer.Serialize(writer, value.SessionId, NullableGuid);
        writer.WriteString(PropName_simLibraryId, value.SimLibraryId);
        writer.WriteString(PropName_pokerSimId, value.PokerSimId);
        writer.WritePropertyName(PropName_drillType);
        JsonSerializer.Serialize(writer, value.DrillType, DrillType);
        writer.WriteString(PropName_startingNodeId, value.StartingNodeId);
        writer.WriteString(PropName_endingNodeId, value.EndingNodeId);
        writer.WritePropertyName(PropName_heroPosition);
        JsonSerializer.Serialize(writer, value.HeroPosition, AbsolutePosition);
        writer.WritePropertyName(PropName_heroCards);
        // The three card lists reuse the shared list-of-strings handler, so how a null list is
        // written is decided there.
        ListStringSerializeHandler(writer, value.HeroCards);
        writer.WritePropertyName(PropName_board);
        ListStringSerializeHandler(writer, value.Board);
        writer.WritePropertyName(PropName_villainCards);
        ListStringSerializeHandler(writer, value.VillainCards);
        writer.WriteNumber(PropName_avgAccuracy, value.AvgAccuracy);
        writer.WriteNumber(PropName_avgEvDiff, value.AvgEvDiff);
        writer.WritePropertyName(PropName_handScore);
        JsonSerializer.Serialize(writer, value.HandScore, NullableDecimal);
        writer.WriteBoolean(PropName_isIncorrect, value.IsIncorrect);
        writer.WritePropertyName(PropName_street);
        JsonSerializer.Serialize(writer, value.Street, Street);
        writer.WriteString(PropName_playedAt, value.PlayedAt);
        writer.WritePropertyName(PropName_createdOn);
        JsonSerializer.Serialize(writer, value.CreatedOn, NullableDateTime);
        writer.WritePropertyName(PropName_updatedOn);
        JsonSerializer.Serialize(writer, value.UpdatedOn, NullableDateTime);
        writer.WriteBoolean(PropName_isSynced, value.IsSynced);
        writer.WriteBoolean(PropName_isDeleted, value.IsDeleted);
        writer.WritePropertyName(PropName_serverHandId);
        JsonSerializer.Serialize(writer, value.ServerHandId, NullableGuid);
        writer.WritePropertyName(PropName_clientHandId);
        JsonSerializer.Serialize(writer, value.ClientHandId, NullableGuid);
        writer.WritePropertyName(PropName_decisions);
        // Nested decisions go through their own list handler, which keeps the whole tree on the
        // fast writer path.
        ListDrillHandDecisionSerializeHandler(writer, value.Decisions);
        writer.WriteEndObject();
    }

    /// <summary>
    /// The first access resolves through Options, so any resolver chain configured there applies;
    /// the cast result is then cached in the backing field.
    /// </summary>
    public JsonTypeInfo<Drills.Models.DrillHandHistoryDetail> DrillHandHistoryDetail
        => _DrillHandHistoryDetail ??= (JsonTypeInfo<Drills.Models.DrillHandHistoryDetail>)Options.GetTypeInfo(typeof(Drills.Models.DrillHandHistoryDetail));

    private JsonTypeInfo<Drills.Models.DrillHandHistoryDetail> Create_DrillHandHistoryDetail(JsonSerializerOptions options)
    {
        // Metadata is only assembled here when the helper reports no type info from a runtime
        // custom converter.
        if (!TryGetTypeInfoForRuntimeCustomConverter<Drills.Models.DrillHandHistoryDetail>(options, out JsonTypeInfo<Drills.Models.DrillHandHistoryDetail> jsonTypeInfo))
        {
            JsonObjectInfoValues<Drills.Models.DrillHandHistoryDetail> objectInfo = new JsonObjectInfoValues<Drills.Models.DrillHandHistoryDetail>
            {
                ObjectCreator = static () => new Drills.Models.DrillHandHistoryDetail(),
                ObjectWithParameterizedConstructorCreator = null,
                PropertyMetadataInitializer = _ => DrillHandHistoryDetailPropInit(options),
                ConstructorParameterMetadataInitializer = null,
                ConstructorAttributeProviderFactory = static () => typeof(Drills.Models.DrillHandHistoryDetail).GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Array.Empty<Type>(), null),
                SerializeHandler = DrillHandHistoryDetailSerializeHandler
            };
            jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
            // A null NumberHandling sets no type-level override, so the options' number handling
            // applies.
            jsonTypeInfo.NumberHandling = null;
        }

        // This is set on both paths, marking this context as the source of the returned metadata.
        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }
}

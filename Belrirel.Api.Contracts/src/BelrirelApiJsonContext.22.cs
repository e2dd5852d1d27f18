/*
 * Supplies System.Text.Json source-generated metadata for two request contracts, so they can be
 * serialized without reflection-based member discovery. For the answer request, one method builds
 * per-property metadata with typed getter and setter delegates, and a second method writes an
 * instance straight to a Utf8JsonWriter as a fast path. For the result request, a cached public
 * property resolves the type info through Options, which calls back into the create method to
 * build it once per options instance. The create method falls back to a converter-based type info
 * when one is available and always stamps this context as the originating resolver.
 */
#nullable disable

#pragma warning disable CS0162 // Unreachable code
#pragma warning disable CS0219 // Variable assigned but never used
#pragma warning disable CS8597 // Thrown value may be null

namespace Belrirel.Api.Contracts
{
    using global::System.Text.Json;
    using global::System.Text.Json.Serialization;
    using global::System.Text.Json.Serialization.Metadata;

    public partial class BelrirelApiJsonContext : JsonSerializerContext
    {
        // ===== SubmitTeltetecAnswerRequest =====

        private static JsonPropertyInfo[] SubmitTeltetecAnswerRequestPropInit(JsonSerializerOptions options)
        {
            // The array is sized for exactly six members, and each index below is filled once in
            // declaration order, so adding a member to the request means growing this array and
            // appending a new slot.
            var properties = new JsonPropertyInfo[6];
            // Getter and Setter are static lambdas that cast the boxed object to the request type,
            // so reading and writing values needs no reflection; only AttributeProviderFactory
            // uses reflection, and only when attributes are asked for.
            properties[0] = JsonMetadataServices.CreatePropertyInfo<global::System.Guid>(options, new JsonPropertyInfoValues<global::System.Guid>
            {
                // IsProperty, IsPublic and IsVirtual describe the CLR member so the serializer
                // treats it as a plain public non-virtual property; Converter and NumberHandling
                // stay null, so the options-level defaults apply.
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Api.Contracts.Teltetec.SubmitTeltetecAnswerRequest),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Api.Contracts.Teltetec.SubmitTeltetecAnswerRequest)obj).TeltetecId,
                Setter = static (obj, value) => ((global::Belrirel.Api.Contracts.Teltetec.SubmitTeltetecAnswerRequest)obj).TeltetecId = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "TeltetecId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Api.Contracts.Teltetec.SubmitTeltetecAnswerRequest).GetProperty("TeltetecId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, typeof(global::System.Guid), global::System.Array.Empty<global::System.Type>(), null),
            });
            // Same shape as slot 0; both identifiers are Guid value types, so no nullability flags
            // are set on them.
            properties[1] = JsonMetadataServices.CreatePropertyInfo<global::System.Guid>(options, new JsonPropertyInfoValues<global::System.Guid>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Api.Contracts.Teltetec.SubmitTeltetecAnswerRequest),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Api.Contracts.Teltetec.SubmitTeltetecAnswerRequest)obj).TeltetecHandId,
                Setter = static (obj, value) => ((global::Belrirel.Api.Contracts.Teltetec.SubmitTeltetecAnswerRequest)obj).TeltetecHandId = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "TeltetecHandId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Api.Contracts.Teltetec.SubmitTeltetecAnswerRequest).GetProperty("TeltetecHandId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, typeof(global::System.Guid), global::System.Array.Empty<global::System.Type>(), null),
            });
            // PropertyName holds the CLR name, and JsonPropertyName is null because no explicit
            // JSON name is attached to the member.
            properties[2] = JsonMetadataServices.CreatePropertyInfo<string>(options, new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Api.Contracts.Teltetec.SubmitTeltetecAnswerRequest),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Api.Contracts.Teltetec.SubmitTeltetecAnswerRequest)obj).DecisionNodeId,
                Setter = static (obj, value) => ((global::Belrirel.Api.Contracts.Teltetec.SubmitTeltetecAnswerRequest)obj).DecisionNodeId = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "DecisionNodeId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Api.Contracts.Teltetec.SubmitTeltetecAnswerRequest).GetProperty("DecisionNodeId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            });
            // Marking the string non-nullable for both get and set lets the serializer reject a
            // null DecisionNodeId, on write or on read, when the options enable
            // RespectNullableAnnotations; with that option off these flags have no effect.
            properties[2].IsGetNullable = false;
            properties[2].IsSetNullable = false;
            // ChosenAction follows the same pattern as DecisionNodeId and receives the same
            // non-nullable flags right after it is created.
            properties[3] = JsonMetadataServices.CreatePropertyInfo<string>(options, new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Api.Contracts.Teltetec.SubmitTeltetecAnswerRequest),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Api.Contracts.Teltetec.SubmitTeltetecAnswerRequest)obj).ChosenAction,
                Setter = static (obj, value) => ((global::Belrirel.Api.Contracts.Teltetec.SubmitTeltetecAnswerRequest)obj).ChosenAction = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ChosenAction",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Api.Contracts.Teltetec.SubmitTeltetecAnswerRequest).GetProperty("ChosenAction", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            });
            // Set separately from the values object because the nullability flags live on the
            // created JsonPropertyInfo, not on JsonPropertyInfoValues.
            properties[3].IsGetNullable = false;
            properties[3].IsSetNullable = false;
            // Score is a double with no per-property NumberHandling, so it is read and written as
            // a plain JSON number unless the options say otherwise.
            properties[4] = JsonMetadataServices.CreatePropertyInfo<double>(options, new JsonPropertyInfoValues<double>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Api.Contracts.Teltetec.SubmitTeltetecAnswerRequest),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Api.Contracts.Teltetec.SubmitTeltetecAnswerRequest)obj).Score,
                Setter = static (obj, value) => ((global::Belrirel.Api.Contracts.Teltetec.SubmitTeltetecAnswerRequest)obj).Score = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Score",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Api.Contracts.Teltetec.SubmitTeltetecAnswerRequest).GetProperty("Score", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, typeof(double), global::System.Array.Empty<global::System.Type>(), null),
            });
            // Rating is a nullable value type, so no non-nullable flags follow it and a missing
            // rating round-trips as JSON null.
            properties[5] = JsonMetadataServices.CreatePropertyInfo<global::Belrirel.Core.Scoring.DecisionRating?>(options, new JsonPropertyInfoValues<global::Belrirel.Core.Scoring.DecisionRating?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Api.Contracts.Teltetec.SubmitTeltetecAnswerRequest),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Api.Contracts.Teltetec.SubmitTeltetecAnswerRequest)obj).Rating,
                Setter = static (obj, value) => ((global::Belrirel.Api.Contracts.Teltetec.SubmitTeltetecAnswerRequest)obj).Rating = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Rating",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Api.Contracts.Teltetec.SubmitTeltetecAnswerRequest).GetProperty("Rating", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, typeof(global::Belrirel.Core.Scoring.DecisionRating?), global::System.Array.Empty<global::System.Type>(), null),
            });
            // The caller receives the array as the full member list for the type, so its order is
            // the order the metadata-driven path uses for these properties.
            return properties;
        }

        /// <summary>
        /// Fast-path writer that bypasses the property metadata above; it writes the property names
        /// held in the shared PropName_ fields, so a rename in the metadata is not reflected here
        /// and the two must be changed together.
        /// </summary>
        private void SubmitTeltetecAnswerRequestSerializeHandler(Utf8JsonWriter writer, global::Belrirel.Api.Contracts.Teltetec.SubmitTeltetecAnswerRequest value)
        {
            // A null request becomes a bare JSON null instead of an empty object, and no braces
            // are opened.
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            // Properties are written in a fixed order: two Guids, two strings, the score, then the
            // rating.
            writer.WriteStartObject();
            // Utf8JsonWriter writes a Guid as a quoted string in the standard hyphenated form.
            writer.WriteString(PropName_teltetecId, value.TeltetecId);
            writer.WriteString(PropName_teltetecHandId, value.TeltetecHandId);
            // Because this path does not consult IsGetNullable, a null DecisionNodeId or
            // ChosenAction is emitted here as JSON null rather than rejected.
            writer.WriteString(PropName_decisionNodeId, value.DecisionNodeId);
            writer.WriteString(PropName_chosenAction, value.ChosenAction);
            // Utf8JsonWriter refuses non-finite doubles, so a Score of NaN or Infinity throws here
            // instead of producing output.
            writer.WriteNumber(PropName_score, value.Score);
            // The name must be written before handing off to the serializer, because the nested
            // call writes only the value.
            writer.WritePropertyName(PropName_rating);
            // The rating value is delegated to the NullableDecisionRating contract, so its JSON
            // form comes from that type info's converter, and an empty Rating is written as null.
            JsonSerializer.Serialize(writer, value.Rating, NullableDecisionRating);
            // Closes the object opened above; an exception from any earlier write leaves the
            // writer with an unclosed object.
            writer.WriteEndObject();
        }

        // ===== SubmitTeltetecResultRequest =====

        /// <summary>
        /// Defines the source-generated JSON serialization contract for <see cref="global::Belrirel.Api.Contracts.Teltetec.SubmitTeltetecResultRequest"/>.
        /// </summary>
        public JsonTypeInfo<global::Belrirel.Api.Contracts.Teltetec.SubmitTeltetecResultRequest> SubmitTeltetecResultRequest => (_SubmitTeltetecResultRequest ??= (JsonTypeInfo<global::Belrirel.Api.Contracts.Teltetec.SubmitTeltetecResultRequest>)Options.GetTypeInfo(typeof(global::Belrirel.Api.Contracts.Teltetec.SubmitTeltetecResultRequest)));

        /// <summary>
        /// Called when Options first needs this type's contract, and the public property above then
        /// caches the result.
        /// </summary>
        private JsonTypeInfo<global::Belrirel.Api.Contracts.Teltetec.SubmitTeltetecResultRequest> Create_SubmitTeltetecResultRequest(JsonSerializerOptions options)
        {
            // When this helper yields a type info, for example through a custom converter, it is
            // used as-is and the generated object contract below is skipped.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Belrirel.Api.Contracts.Teltetec.SubmitTeltetecResultRequest>(options, out JsonTypeInfo<global::Belrirel.Api.Contracts.Teltetec.SubmitTeltetecResultRequest> jsonTypeInfo))
            {
                // The object contract is assembled from delegates, so construction, member
                // discovery and fast-path writing all avoid runtime reflection.
                var objectInfo = new JsonObjectInfoValues<global::Belrirel.Api.Contracts.Teltetec.SubmitTeltetecResultRequest>
                {
                    // Instances are created through the public parameterless constructor, so
                    // deserialization fills members through their setters after construction.
                    ObjectCreator = static () => new global::Belrirel.Api.Contracts.Teltetec.SubmitTeltetecResultRequest(),
                    PropertyMetadataInitializer = _ => SubmitTeltetecResultRequestPropInit(options),
                    ConstructorAttributeProviderFactory = static () => typeof(global::Belrirel.Api.Contracts.Teltetec.SubmitTeltetecResultRequest).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = SubmitTeltetecResultRequestSerializeHandler
                };
                // The property initializer is a lambda that captures options, so the member list
                // is built later, when the serializer first needs it, rather than here.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Belrirel.Api.Contracts.Teltetec.SubmitTeltetecResultRequest>(options, objectInfo);
                // A null NumberHandling means no type-level override, leaving number handling to
                // the options and to each property.
                jsonTypeInfo.NumberHandling = null;
            }

            // Set on both branches so that the returned type info, whether generated or
            // converter-based, reports this context as its source.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}

#pragma warning restore CS0162
#pragma warning restore CS0219
#pragma warning restore CS8597

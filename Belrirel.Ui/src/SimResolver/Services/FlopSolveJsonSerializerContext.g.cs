#pragma warning disable CS0618 // Type or member is obsolete

namespace Belrirel.Ui.Features.SimResolver.Services
{
    /// <summary>
    /// Source-generated <see cref="System.Text.Json.Serialization.JsonSerializerContext"/> for the
    /// flop-solve DTOs.
    /// </summary>
    internal partial class FlopSolveJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView> Create_FlopSolveView(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView>? jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView> objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView>
                {
                    ObjectCreator = () => new global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => FlopSolveViewPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, global::System.Type.EmptyTypes, null),
                    SerializeHandler = FlopSolveViewSerializeHandler,
                    PolymorphismOptions = new global::System.Text.Json.Serialization.Metadata.JsonPolymorphismOptions(),
                    TypeClassifierFactory = null,
                };
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] FlopSolveViewPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[15];
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Guid>
                {
                    IsProperty = true, IsPublic = true, IsVirtual = false, DeclaringType = typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView), Converter = null, Getter = static obj => ((global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView)obj).Id, Setter = static (obj, value) => __set_FlopSolveView_Id((global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView)obj, value), IgnoreCondition = null, HasJsonInclude = false, IsExtensionData = false, NumberHandling = null, PropertyName = "Id", JsonPropertyName = null, AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Guid), global::System.Type.EmptyTypes, null),
                });
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
                {
                    IsProperty = true, IsPublic = true, IsVirtual = false, DeclaringType = typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView), Converter = null, Getter = static obj => ((global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView)obj).Label, Setter = static (obj, value) => __set_FlopSolveView_Label((global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView)obj, value), IgnoreCondition = null, HasJsonInclude = false, IsExtensionData = false, NumberHandling = null, PropertyName = "Label", JsonPropertyName = null, AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView).GetProperty("Label", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Type.EmptyTypes, null),
                });
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
                {
                    IsProperty = true, IsPublic = true, IsVirtual = false, DeclaringType = typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView), Converter = null, Getter = static obj => ((global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView)obj).Status, Setter = static (obj, value) => __set_FlopSolveView_Status((global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView)obj, value), IgnoreCondition = null, HasJsonInclude = false, IsExtensionData = false, NumberHandling = null, PropertyName = "Status", JsonPropertyName = null, AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView).GetProperty("Status", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Type.EmptyTypes, null),
                });
            properties[2].IsGetNullable = false;
            properties[2].IsSetNullable = false;
            properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
                {
                    IsProperty = true, IsPublic = true, IsVirtual = false, DeclaringType = typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView), Converter = null, Getter = static obj => ((global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView)obj).RootNodeId, Setter = static (obj, value) => __set_FlopSolveView_RootNodeId((global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView)obj, value), IgnoreCondition = null, HasJsonInclude = false, IsExtensionData = false, NumberHandling = null, PropertyName = "RootNodeId", JsonPropertyName = null, AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView).GetProperty("RootNodeId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Type.EmptyTypes, null),
                });
            properties[3].IsGetNullable = false;
            properties[3].IsSetNullable = false;
            properties[4] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Generic.IReadOnlyList<string>>
                {
                    IsProperty = true, IsPublic = true, IsVirtual = false, DeclaringType = typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView), Converter = null, Getter = static obj => ((global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView)obj).Board, Setter = static (obj, value) => __set_FlopSolveView_Board((global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView)obj, value), IgnoreCondition = null, HasJsonInclude = false, IsExtensionData = false, NumberHandling = null, PropertyName = "Board", JsonPropertyName = null, AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView).GetProperty("Board", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Collections.Generic.IReadOnlyList<string>), global::System.Type.EmptyTypes, null),
                });
            properties[4].IsGetNullable = false;
            properties[4].IsSetNullable = false;
            properties[5] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<double>
                {
                    IsProperty = true, IsPublic = true, IsVirtual = false, DeclaringType = typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView), Converter = null, Getter = static obj => ((global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView)obj).PotBb, Setter = static (obj, value) => __set_FlopSolveView_PotBb((global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView)obj, value), IgnoreCondition = null, HasJsonInclude = false, IsExtensionData = false, NumberHandling = null, PropertyName = "PotBb", JsonPropertyName = null, AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView).GetProperty("PotBb", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(double), global::System.Type.EmptyTypes, null),
                });
            properties[6] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<double>
                {
                    IsProperty = true, IsPublic = true, IsVirtual = false, DeclaringType = typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView), Converter = null, Getter = static obj => ((global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView)obj).EffectiveStackBb, Setter = static (obj, value) => __set_FlopSolveView_EffectiveStackBb((global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView)obj, value), IgnoreCondition = null, HasJsonInclude = false, IsExtensionData = false, NumberHandling = null, PropertyName = "EffectiveStackBb", JsonPropertyName = null, AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView).GetProperty("EffectiveStackBb", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(double), global::System.Type.EmptyTypes, null),
                });
            properties[7] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveSeatsView>
                {
                    IsProperty = true, IsPublic = true, IsVirtual = false, DeclaringType = typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView), Converter = null, Getter = static obj => ((global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView)obj).Seats, Setter = static (obj, value) => __set_FlopSolveView_Seats((global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView)obj, value), IgnoreCondition = null, HasJsonInclude = false, IsExtensionData = false, NumberHandling = null, PropertyName = "Seats", JsonPropertyName = null, AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView).GetProperty("Seats", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveSeatsView), global::System.Type.EmptyTypes, null),
                });
            properties[7].IsGetNullable = false;
            properties[7].IsSetNullable = false;
            properties[8] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveTargetView>
                {
                    IsProperty = true, IsPublic = true, IsVirtual = false, DeclaringType = typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView), Converter = null, Getter = static obj => ((global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView)obj).Target, Setter = static (obj, value) => __set_FlopSolveView_Target((global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView)obj, value), IgnoreCondition = null, HasJsonInclude = false, IsExtensionData = false, NumberHandling = null, PropertyName = "Target", JsonPropertyName = null, AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView).GetProperty("Target", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveTargetView), global::System.Type.EmptyTypes, null),
                });
            properties[9] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.DateTimeOffset>
                {
                    IsProperty = true, IsPublic = true, IsVirtual = false, DeclaringType = typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView), Converter = null, Getter = static obj => ((global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView)obj).CreatedAt, Setter = static (obj, value) => __set_FlopSolveView_CreatedAt((global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView)obj, value), IgnoreCondition = null, HasJsonInclude = false, IsExtensionData = false, NumberHandling = null, PropertyName = "CreatedAt", JsonPropertyName = null, AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView).GetProperty("CreatedAt", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.DateTimeOffset), global::System.Type.EmptyTypes, null),
                });
            properties[10] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.DateTimeOffset?>
                {
                    IsProperty = true, IsPublic = true, IsVirtual = false, DeclaringType = typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView), Converter = null, Getter = static obj => ((global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView)obj).StartedAt, Setter = static (obj, value) => __set_FlopSolveView_StartedAt((global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView)obj, value), IgnoreCondition = null, HasJsonInclude = false, IsExtensionData = false, NumberHandling = null, PropertyName = "StartedAt", JsonPropertyName = null, AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView).GetProperty("StartedAt", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.DateTimeOffset?), global::System.Type.EmptyTypes, null),
                });
            properties[11] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveProgressView>
                {
                    IsProperty = true, IsPublic = true, IsVirtual = false, DeclaringType = typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView), Converter = null, Getter = static obj => ((global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView)obj).Progress, Setter = static (obj, value) => __set_FlopSolveView_Progress((global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView)obj, value), IgnoreCondition = null, HasJsonInclude = false, IsExtensionData = false, NumberHandling = null, PropertyName = "Progress", JsonPropertyName = null, AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView).GetProperty("Progress", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveProgressView), global::System.Type.EmptyTypes, null),
                });
            properties[12] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveResultView>
                {
                    IsProperty = true, IsPublic = true, IsVirtual = false, DeclaringType = typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView), Converter = null, Getter = static obj => ((global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView)obj).Result, Setter = static (obj, value) => __set_FlopSolveView_Result((global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView)obj, value), IgnoreCondition = null, HasJsonInclude = false, IsExtensionData = false, NumberHandling = null, PropertyName = "Result", JsonPropertyName = null, AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView).GetProperty("Result", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveResultView), global::System.Type.EmptyTypes, null),
                });
            properties[13] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveErrorView>
                {
                    IsProperty = true, IsPublic = true, IsVirtual = false, DeclaringType = typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView), Converter = null, Getter = static obj => ((global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView)obj).Error, Setter = static (obj, value) => __set_FlopSolveView_Error((global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView)obj, value), IgnoreCondition = null, HasJsonInclude = false, IsExtensionData = false, NumberHandling = null, PropertyName = "Error", JsonPropertyName = null, AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView).GetProperty("Error", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveErrorView), global::System.Type.EmptyTypes, null),
                });
            properties[14] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<int?>
                {
                    IsProperty = true, IsPublic = true, IsVirtual = false, DeclaringType = typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView), Converter = null, Getter = static obj => ((global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView)obj).PollAfterMs, Setter = static (obj, value) => __set_FlopSolveView_PollAfterMs((global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView)obj, value), IgnoreCondition = null, HasJsonInclude = false, IsExtensionData = false, NumberHandling = null, PropertyName = "PollAfterMs", JsonPropertyName = null, AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView).GetProperty("PollAfterMs", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(int?), global::System.Type.EmptyTypes, null),
                });
            return properties;
        }
        private void FlopSolveViewSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveView value)
        {
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }
            writer.WriteStartObject();
            writer.WriteString(PropName_id, value.Id);
            string? __value_Label = value.Label;
            if (__value_Label is not null)
            {
                writer.WriteString(PropName_label, __value_Label);
            }
            string? __value_Status = value.Status;
            if (__value_Status is not null)
            {
                writer.WriteString(PropName_status, __value_Status);
            }
            string? __value_RootNodeId = value.RootNodeId;
            if (__value_RootNodeId is not null)
            {
                writer.WriteString(PropName_rootNodeId, __value_RootNodeId);
            }
            global::System.Collections.Generic.IReadOnlyList<string>? __value_Board = value.Board;
            if (__value_Board is not null)
            {
                writer.WritePropertyName(PropName_board);
                IReadOnlyListStringSerializeHandler(writer, __value_Board);
            }
            writer.WriteNumber(PropName_potBb, value.PotBb);
            writer.WriteNumber(PropName_effectiveStackBb, value.EffectiveStackBb);
            global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveSeatsView? __value_Seats = value.Seats;

            if (__value_Seats is not null)
            {
                writer.WritePropertyName(PropName_seats);
                FlopSolveSeatsViewSerializeHandler(writer, __value_Seats);
            }
            global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveTargetView? __value_Target = value.Target;

            if (__value_Target is not null)
            {
                writer.WritePropertyName(PropName_target);
                FlopSolveTargetViewSerializeHandler(writer, __value_Target);
            }
            writer.WriteString(PropName_createdAt, value.CreatedAt);
            global::System.DateTimeOffset? __value_StartedAt = value.StartedAt;
            if (__value_StartedAt.HasValue)
            {
                writer.WritePropertyName(PropName_startedAt);
                global::System.Text.Json.JsonSerializer.Serialize(writer, __value_StartedAt, NullableDateTimeOffset);
            }
            global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveProgressView? __value_Progress = value.Progress;

            if (__value_Progress is not null)
            {
                writer.WritePropertyName(PropName_progress);
                FlopSolveProgressViewSerializeHandler(writer, __value_Progress);
            }
            global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveResultView? __value_Result = value.Result;

            if (__value_Result is not null)
            {
                writer.WritePropertyName(PropName_result);
                FlopSolveResultViewSerializeHandler(writer, __value_Result);
            }
            global::Belrirel.Ui.Features.SimResolver.Services.FlopSolveErrorView? __value_Error = value.Error;

            if (__value_Error is not null)
            {
                writer.WritePropertyName(PropName_error);
                FlopSolveErrorViewSerializeHandler(writer, __value_Error);
            }
            int? __value_PollAfterMs = value.PollAfterMs;
            if (__value_PollAfterMs.HasValue)
            {
                writer.WritePropertyName(PropName_pollAfterMs);
                global::System.Text.Json.JsonSerializer.Serialize(writer, __value_PollAfterMs, NullableInt32);
            }
            writer.WriteEndObject();
        }
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.SimResolver.Services.LastActionView> LastActionView
        {
            get => _LastActionView ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Features.SimResolver.Services.LastActionView>)Options.GetTypeInfo(typeof(global::Belrirel.Ui.Features.SimResolver.Services.LastActionView));
        }
    }
}
#pragma warning restore CS0618

/*
 * Supplies System.Text.Json metadata for BrowserSettings and CachedQuestionnaireStatus so they can
 * be serialized from prebuilt descriptors. BrowserSettingsPropInit describes each BrowserSettings
 * property with a name, getter and setter, which the serializer uses for reading and for
 * metadata-driven writing. BrowserSettingsSerializeHandler writes the same ten properties straight
 * to a Utf8JsonWriter in a fixed order. It uses precomputed PropName_ names and hands nested
 * configs to their own serialize handlers. CachedQuestionnaireStatus lazily fetches and caches its
 * type info through Options, and Create_CachedQuestionnaireStatus builds that info and ties it to
 * this context.
 */
using Belrirel.Ui.Shared.RangeViews;
using Belrirel.Ui.Shared.UserConfiguration.Configs;
using System;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace Belrirel.Ui.Shared.UserConfiguration
{
    internal partial class UserSettingsJsonContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        /// <summary>
        /// Fills a ten-slot array in declaration order, one descriptor per property. The size must
        /// equal the number of entries written, or a null slot is left behind. Every getter and
        /// setter casts obj to BrowserSettings, so handing them any other object throws
        /// InvalidCastException.
        /// </summary>
        private static JsonPropertyInfo[] BrowserSettingsPropInit(JsonSerializerOptions options)
        {
            // Captured by each AttributeProviderFactory lambda, so the reflection lookup for a
            // property's attributes runs only when the serializer asks for them.
            Type typeFromHandle = typeof(BrowserSettings);
            JsonPropertyInfo[] array = new JsonPropertyInfo[10];
            // A null Converter and a null NumberHandling make the serializer resolve both from the
            // options for the property type. A null JsonPropertyName leaves the CLR name as the
            // JSON name, still subject to any naming policy in the options.
            JsonPropertyInfoValues<RangeViews.RangeDisplayHeight> values = new JsonPropertyInfoValues<RangeViews.RangeDisplayHeight>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeFromHandle,
                Converter = null,
                Getter = (object obj) => ((BrowserSettings)obj).RangeDisplayHeight,
                Setter = delegate (object obj, RangeViews.RangeDisplayHeight value)
                {
                    ((BrowserSettings)obj).RangeDisplayHeight = value;
                },
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "RangeDisplayHeight",
                JsonPropertyName = null,
                AttributeProviderFactory = () => typeFromHandle.GetProperty("RangeDisplayHeight", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, typeof(RangeViews.RangeDisplayHeight), Array.Empty<Type>(), null)
            };
            // CreatePropertyInfo binds the descriptor to these options, so the resulting metadata
            // belongs to one options instance.
            array[0] = JsonMetadataServices.CreatePropertyInfo(options, values);
            // In the fast path this int skips its descriptor and is written directly with
            // WriteNumber.
            JsonPropertyInfoValues<int> values2 = new JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeFromHandle,
                Converter = null,
                Getter = (object obj) => ((BrowserSettings)obj).StrategyRoundingFactor,
                Setter = delegate (object obj, int value)
                {
                    ((BrowserSettings)obj).StrategyRoundingFactor = value;
                },
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "StrategyRoundingFactor",
                JsonPropertyName = null,
                AttributeProviderFactory = () => typeFromHandle.GetProperty("StrategyRoundingFactor", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, typeof(int), Array.Empty<Type>(), null)
            };
            array[1] = JsonMetadataServices.CreatePropertyInfo(options, values2);
            JsonPropertyInfoValues<RangeViews.MatrixDisplayMode> values3 = new JsonPropertyInfoValues<RangeViews.MatrixDisplayMode>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeFromHandle,
                Converter = null,
                Getter = (object obj) => ((BrowserSettings)obj).MatrixDisplayMode,
                Setter = delegate (object obj, RangeViews.MatrixDisplayMode value)
                {
                    ((BrowserSettings)obj).MatrixDisplayMode = value;
                },
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "MatrixDisplayMode",
                JsonPropertyName = null,
                AttributeProviderFactory = () => typeFromHandle.GetProperty("MatrixDisplayMode", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, typeof(RangeViews.MatrixDisplayMode), Array.Empty<Type>(), null)
            };
            // The nested config properties below are written in the fast path by their own
            // handlers rather than through a type info.
            array[2] = JsonMetadataServices.CreatePropertyInfo(options, values3);
            JsonPropertyInfoValues<Configs.QuickEditConfig> values4 = new JsonPropertyInfoValues<Configs.QuickEditConfig>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeFromHandle,
                Converter = null,
                Getter = (object obj) => ((BrowserSettings)obj).QuickEditConfig,
                Setter = delegate (object obj, Configs.QuickEditConfig value)
                {
                    ((BrowserSettings)obj).QuickEditConfig = value;
                },
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "QuickEditConfig",
                JsonPropertyName = null,
                AttributeProviderFactory = () => typeFromHandle.GetProperty("QuickEditConfig", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, typeof(Configs.QuickEditConfig), Array.Empty<Type>(), null)
            };
            // QuickEditConfig is one of three reference-typed properties marked non-nullable here.
            array[3] = JsonMetadataServices.CreatePropertyInfo(options, values4);
            // When the options respect nullable annotations, serializing a null value here or
            // reading a JSON null into it raises a JsonException. Otherwise these flags have no
            // visible effect.
            array[3].IsGetNullable = false;
            array[3].IsSetNullable = false;
            JsonPropertyInfoValues<Configs.OnDemandSolveConfig> values5 = new JsonPropertyInfoValues<Configs.OnDemandSolveConfig>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeFromHandle,
                Converter = null,
                Getter = (object obj) => ((BrowserSettings)obj).OnDemandSolveConfig,
                Setter = delegate (object obj, Configs.OnDemandSolveConfig value)
                {
                    ((BrowserSettings)obj).OnDemandSolveConfig = value;
                },
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "OnDemandSolveConfig",
                JsonPropertyName = null,
                AttributeProviderFactory = () => typeFromHandle.GetProperty("OnDemandSolveConfig", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, typeof(Configs.OnDemandSolveConfig), Array.Empty<Type>(), null)
            };
            array[4] = JsonMetadataServices.CreatePropertyInfo(options, values5);
            // Same non-null marking as QuickEditConfig, applied to OnDemandSolveConfig.
            array[4].IsGetNullable = false;
            array[4].IsSetNullable = false;
            JsonPropertyInfoValues<Configs.CustomSolveConfig> values6 = new JsonPropertyInfoValues<Configs.CustomSolveConfig>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeFromHandle,
                Converter = null,
                Getter = (object obj) => ((BrowserSettings)obj).CustomSolve,
                Setter = delegate (object obj, Configs.CustomSolveConfig value)
                {
                    ((BrowserSettings)obj).CustomSolve = value;
                },
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "CustomSolve",
                JsonPropertyName = null,
                AttributeProviderFactory = () => typeFromHandle.GetProperty("CustomSolve", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, typeof(Configs.CustomSolveConfig), Array.Empty<Type>(), null)
            };
            array[5] = JsonMetadataServices.CreatePropertyInfo(options, values6);
            // CustomSolve gets the same non-null marking; the scalar properties after it carry
            // none.
            array[5].IsGetNullable = false;
            array[5].IsSetNullable = false;
            JsonPropertyInfoValues<bool> values7 = new JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeFromHandle,
                Converter = null,
                Getter = (object obj) => ((BrowserSettings)obj).ShowGeometricBetSizes,
                Setter = delegate (object obj, bool value)
                {
                    ((BrowserSettings)obj).ShowGeometricBetSizes = value;
                },
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ShowGeometricBetSizes",
                JsonPropertyName = null,
                AttributeProviderFactory = () => typeFromHandle.GetProperty("ShowGeometricBetSizes", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, typeof(bool), Array.Empty<Type>(), null)
            };
            array[6] = JsonMetadataServices.CreatePropertyInfo(options, values7);
            // The two doubles are written with WriteNumber in the fast path. Utf8JsonWriter
            // rejects NaN and infinities there with an ArgumentException, and number handling from
            // the options is not consulted on that path.
            JsonPropertyInfoValues<double> values8 = new JsonPropertyInfoValues<double>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeFromHandle,
                Converter = null,
                Getter = (object obj) => ((BrowserSettings)obj).LastCustomPot,
                Setter = delegate (object obj, double value)
                {
                    ((BrowserSettings)obj).LastCustomPot = value;
                },
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "LastCustomPot",
                JsonPropertyName = null,
                AttributeProviderFactory = () => typeFromHandle.GetProperty("LastCustomPot", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, typeof(double), Array.Empty<Type>(), null)
            };
            array[7] = JsonMetadataServices.CreatePropertyInfo(options, values8);
            JsonPropertyInfoValues<double> values9 = new JsonPropertyInfoValues<double>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeFromHandle,
                Converter = null,
                Getter = (object obj) => ((BrowserSettings)obj).LastCustomEffectiveStack,
                Setter = delegate (object obj, double value)
                {
                    ((BrowserSettings)obj).LastCustomEffectiveStack = value;
                },
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "LastCustomEffectiveStack",
                JsonPropertyName = null,
                AttributeProviderFactory = () => typeFromHandle.GetProperty("LastCustomEffectiveStack", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, typeof(double), Array.Empty<Type>(), null)
            };
            array[8] = JsonMetadataServices.CreatePropertyInfo(options, values9);
            JsonPropertyInfoValues<bool> values10 = new JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeFromHandle,
                Converter = null,
                Getter = (object obj) => ((BrowserSettings)obj).ShowTurnHandClassesForAllTurns,
                Setter = delegate (object obj, bool value)
                {
                    ((BrowserSettings)obj).ShowTurnHandClassesForAllTurns = value;
                },
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ShowTurnHandClassesForAllTurns",
                JsonPropertyName = null,
                AttributeProviderFactory = () => typeFromHandle.GetProperty("ShowTurnHandClassesForAllTurns", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, typeof(bool), Array.Empty<Type>(), null)
            };
            // Fills the last slot, index 9, so the array is complete when returned.
            array[9] = JsonMetadataServices.CreatePropertyInfo(options, values10);
            return array;
        }

        /// <summary>
        /// Writes BrowserSettings without per-property converter lookup. The property order, 0
        /// through 9, matches the descriptor array. Nested objects go to their own handlers, and
        /// the two non-primitive value properties are serialized through the context's type info of
        /// the same name.
        /// </summary>
        private void BrowserSettingsSerializeHandler(Utf8JsonWriter writer, Configs.BrowserSettings value)
        {
            // The object cast compares the reference itself, bypassing any user-defined equality
            // operator.
            if ((object)value == null)
            {
                writer.WriteNullValue();
                return;
            }
            writer.WriteStartObject();
            // A pending property name must be followed by exactly one JSON value, which the
            // following Serialize call supplies.
            writer.WritePropertyName(PropName_RangeDisplayHeight);
            JsonSerializer.Serialize(writer, value.RangeDisplayHeight, RangeDisplayHeight);
            // Primitive properties use the combined name-and-value writer methods, so no separate
            // WritePropertyName is needed.
            writer.WriteNumber(PropName_StrategyRoundingFactor, value.StrategyRoundingFactor);
            writer.WritePropertyName(PropName_MatrixDisplayMode);
            JsonSerializer.Serialize(writer, value.MatrixDisplayMode, MatrixDisplayMode);
            writer.WritePropertyName(PropName_QuickEditConfig);
            // The nested handler writes its value right after the pending name, so it must emit
            // exactly one JSON value to keep the object well formed.
            QuickEditConfigSerializeHandler(writer, value.QuickEditConfig);
            writer.WritePropertyName(PropName_OnDemandSolveConfig);
            OnDemandSolveConfigSerializeHandler(writer, value.OnDemandSolveConfig);
            writer.WritePropertyName(PropName_CustomSolve);
            CustomSolveConfigSerializeHandler(writer, value.CustomSolve);
            // Booleans are written as JSON true or false literals, with no number handling
            // involved.
            writer.WriteBoolean(PropName_ShowGeometricBetSizes, value.ShowGeometricBetSizes);
            writer.WriteNumber(PropName_LastCustomPot, value.LastCustomPot);
            writer.WriteNumber(PropName_LastCustomEffectiveStack, value.LastCustomEffectiveStack);
            writer.WriteBoolean(PropName_ShowTurnHandClassesForAllTurns, value.ShowTurnHandClassesForAllTurns);
            // Closes the object opened by WriteStartObject. The null branch above returns before
            // either call, so the two always pair up.
            writer.WriteEndObject();
        }
        /// <summary>
        /// On first access it asks Options.GetTypeInfo, which routes through the options' resolver
        /// chain, and stores the result. Later accesses return the stored instance. There is no
        /// locking, so two threads reading it first at the same time may both fetch, and the last
        /// assignment wins.
        /// </summary>
        public JsonTypeInfo<Configs.CachedQuestionnaireStatus> CachedQuestionnaireStatus => _CachedQuestionnaireStatus ?? (_CachedQuestionnaireStatus = (JsonTypeInfo<Configs.CachedQuestionnaireStatus>)(object)base.Options.GetTypeInfo(typeof(Configs.CachedQuestionnaireStatus)));

        /// <summary>
        /// Builds the type info for CachedQuestionnaireStatus. A custom converter registered in the
        /// options at runtime takes priority over the generated object metadata.
        /// </summary>
        private JsonTypeInfo<Configs.CachedQuestionnaireStatus> Create_CachedQuestionnaireStatus(JsonSerializerOptions options)
        {
            // When the options supply a runtime converter for this type, jsonTypeInfo comes from
            // that converter and the object metadata below is skipped.
            if (!TryGetTypeInfoForRuntimeCustomConverter<Configs.CachedQuestionnaireStatus>(options, out var jsonTypeInfo))
            {
                // Deserialization uses the parameterless creator and then the property setters.
                // The property list is built lazily by CachedQuestionnaireStatusPropInit only when
                // first needed. The SerializeHandler gives writes a direct fast path, and the
                // empty polymorphism options declare no derived types.
                JsonObjectInfoValues<Configs.CachedQuestionnaireStatus> values = new JsonObjectInfoValues<Configs.CachedQuestionnaireStatus>
                {
                    ObjectCreator = () => new Configs.CachedQuestionnaireStatus(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = (JsonSerializerContext _) => CachedQuestionnaireStatusPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = () => typeof(Configs.CachedQuestionnaireStatus).GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Array.Empty<Type>(), null),
                    SerializeHandler = CachedQuestionnaireStatusSerializeHandler,
                    PolymorphismOptions = new JsonPolymorphismOptions(),
                    TypeClassifierFactory = null
                };
                // CreateObjectInfo combines these values with the options to produce the final
                // type info.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, values);
                // A null NumberHandling here means the options' number handling applies to this
                // type.
                jsonTypeInfo.NumberHandling = null;
            }
            // Set on both branches, so even a converter-backed type info reports this context as
            // the resolver that produced it.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}

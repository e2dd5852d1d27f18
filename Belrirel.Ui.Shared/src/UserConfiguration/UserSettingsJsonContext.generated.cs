/*
 * Provides System.Text.Json metadata and direct-write routines for the user settings types, so
 * they can be read and written without discovering their members by reflection each time. Each
 * public type-info property resolves its metadata once through Options.GetTypeInfo and keeps the
 * result. The Create_ methods build that metadata in one of two ways: they adopt a converter
 * registered at runtime, or they assemble object metadata from a constructor delegate, a
 * property-list initializer and a serialize handler. The property list gives each member typed
 * getter and setter delegates, while the handler writes the same members straight to a
 * Utf8JsonWriter in a fixed order. The attribute options make reading tolerant: names match
 * case-insensitively, comments are skipped, trailing commas are accepted, and NaN or Infinity may
 * appear as string literals.
 */
#pragma warning disable CS0162, CS0219, CS0164, CS0649, SYSLIB1220, SYSLIB1221, SYSLIB1222

namespace Belrirel.Ui.Shared.UserConfiguration
{
    [global::System.CodeDom.Compiler.GeneratedCode("System.Text.Json.SourceGeneration", "11.0.15.7004")]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Belrirel.Ui.Shared.Configs.UserSettings))]
    [global::System.Text.Json.Serialization.JsonSourceGenerationOptions(PropertyNameCaseInsensitive = true, ReadCommentHandling = global::System.Text.Json.JsonCommentHandling.Skip, AllowTrailingCommas = true, NumberHandling = global::System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals)]
    internal partial class UserSettingsJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// Writes a ColorSettings object member by member as JSON string properties, with no
        /// per-member metadata lookup.
        /// </summary>
        private void ColorSettingsSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings value)
        {
            // A null settings object becomes a single JSON null literal instead of an empty
            // object, and nothing else is written for it.
            if (value == null)
            {
                writer.WriteNullValue();
                // Returning here keeps the writer balanced: no start object was written, so no end
                // object may follow.
                return;
            }

            // Every member below is a string, and WriteString emits a JSON null for a null value,
            // so an unset color comes out as null rather than being left out.
            writer.WriteStartObject();
            // The order of these calls is the order of the properties in the output text.
            // Reordering them changes the JSON text but not what a case-insensitive reader
            // accepts.
            writer.WriteString(PropName_Name, value.Name);
            writer.WriteString(PropName_MatrixColorText, value.MatrixColorText);
            writer.WriteString(PropName_MatrixBackgroundPairs, value.MatrixBackgroundPairs);
            writer.WriteString(PropName_MatrixBackgroundNonPair, value.MatrixBackgroundNonPair);
            writer.WriteString(PropName_MatrixColorRange, value.MatrixColorRange);
            writer.WriteString(PropName_MatrixColorFold, value.MatrixColorFold);
            writer.WriteString(PropName_MatrixColorCheckCall, value.MatrixColorCheckCall);
            // The nine bet colors are separate numbered properties, Bets1 through Bets9, not an
            // array, so each one needs its own write call here.
            writer.WriteString(PropName_MatrixColorBets1, value.MatrixColorBets1);
            writer.WriteString(PropName_MatrixColorBets2, value.MatrixColorBets2);
            writer.WriteString(PropName_MatrixColorBets3, value.MatrixColorBets3);
            writer.WriteString(PropName_MatrixColorBets4, value.MatrixColorBets4);
            writer.WriteString(PropName_MatrixColorBets5, value.MatrixColorBets5);
            writer.WriteString(PropName_MatrixColorBets6, value.MatrixColorBets6);
            writer.WriteString(PropName_MatrixColorBets7, value.MatrixColorBets7);
            writer.WriteString(PropName_MatrixColorBets8, value.MatrixColorBets8);
            writer.WriteString(PropName_MatrixColorBets9, value.MatrixColorBets9);
            // Allin is the last member written inside the object; any member added after this call
            // still lands inside it because WriteEndObject comes next.
            writer.WriteString(PropName_MatrixColorAllin, value.MatrixColorAllin);
            // Closes the object opened above; a missing or doubled end call would unbalance the
            // writer's depth, which it rejects when validation is on.
            writer.WriteEndObject();
        }

        /// <summary>
        /// Typed metadata for CustomSolveAdvancedSettings that callers can pass to JsonSerializer;
        /// it is resolved on first access and reused afterwards.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveAdvancedSettings> CustomSolveAdvancedSettings
        {
            // The null-coalescing assignment calls Options.GetTypeInfo only while the cached value
            // is still null. The cast narrows the untyped JsonTypeInfo it returns to the generic
            // form.
            get => _CustomSolveAdvancedSettings ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveAdvancedSettings>)Options.GetTypeInfo(typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveAdvancedSettings));
        }

        /// <summary>
        /// Builds CustomSolveAdvancedSettings metadata for the given options. Whichever branch
        /// runs, the result is stamped with this context as its originating resolver.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveAdvancedSettings> Create_CustomSolveAdvancedSettings(global::System.Text.Json.JsonSerializerOptions options)
        {
            // If the options carry a converter added at runtime for this type, that converter's
            // metadata is used as it is, and none of the object description below is built.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveAdvancedSettings>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveAdvancedSettings> jsonTypeInfo))
            {
                // Describes how to create and walk the object: parameterless construction, a
                // property list built on demand, no constructor parameters, no polymorphic
                // subtypes and no type classifier.
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveAdvancedSettings> objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveAdvancedSettings>()
                {
                    // Deserialization first creates an empty instance through the parameterless
                    // constructor and then assigns each property read from JSON. A property that
                    // is absent from the input keeps whatever value the constructor gave it.
                    ObjectCreator = static () => new global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveAdvancedSettings(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => CustomSolveAdvancedSettingsPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveAdvancedSettings).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = CustomSolveAdvancedSettingsSerializeHandler,
                    PolymorphismOptions = new global::System.Text.Json.Serialization.Metadata.JsonPolymorphismOptions(),
                    TypeClassifierFactory = null
                };

                // CreateObjectInfo binds the description to these options. The
                // PropertyMetadataInitializer lambda ignores its argument and builds the property
                // list from the options captured here.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveAdvancedSettings>(options, objectInfo);
                // A null NumberHandling means this type sets no number handling of its own, so the
                // options' AllowNamedFloatingPointLiterals setting stays in force for its members.
                jsonTypeInfo.NumberHandling = null;
            }

            // Marks the metadata as coming from this context, in the runtime-converter branch as
            // well as the built one.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Returns member metadata for CustomSolveAdvancedSettings. Three members are declared on
        /// the type itself and seven on CustomSolveTreeSettings, and each has static getter and
        /// setter delegates, so no member access goes through reflection.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] CustomSolveAdvancedSettingsPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            // The array length must match the entries filled below: ten slots for indices 0
            // through 9. A larger size would leave null entries, and a smaller one would throw on
            // the last assignments.
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[10];

            // IncludeRake is a plain bool, so a JSON null in its place fails to read instead of
            // setting false.
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>
            {
                // These flags recur for each member: a null Converter takes the options' default
                // converter for the member type, a null IgnoreCondition follows the options'
                // default, and a null JsonPropertyName makes PropertyName the JSON name.
                // Case-insensitive matching still lets "includerake" bind.
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveAdvancedSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveAdvancedSettings)obj).IncludeRake,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveAdvancedSettings)obj).IncludeRake = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "IncludeRake",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveAdvancedSettings).GetProperty("IncludeRake", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null),
            };

            // The slot index fixes where the property sits in the list, and the serialize handler
            // writes the members in the same order.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info0);

            // RakePercent is a double?, so a JSON null reads back as null rather than failing as
            // it would for a plain double.
            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<double?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveAdvancedSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveAdvancedSettings)obj).RakePercent,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveAdvancedSettings)obj).RakePercent = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "RakePercent",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveAdvancedSettings).GetProperty("RakePercent", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(double?), global::System.Array.Empty<global::System.Type>(), null),
            };

            // Stored at index 1, directly after IncludeRake.
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info1);

            // RakeCapBb, like RakePercent, is a double? and so accepts a JSON null.
            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<double?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveAdvancedSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveAdvancedSettings)obj).RakeCapBb,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveAdvancedSettings)obj).RakeCapBb = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "RakeCapBb",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveAdvancedSettings).GetProperty("RakeCapBb", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(double?), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info2);

            // From here on, DeclaringType and the casts in the getters and setters use
            // CustomSolveTreeSettings, the type that declares these members, while the object
            // passed in is the CustomSolveAdvancedSettings being read or written.
            var info3 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<double>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveTreeSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveTreeSettings)obj).AllInThresholdPercent,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveTreeSettings)obj).AllInThresholdPercent = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "AllInThresholdPercent",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveTreeSettings).GetProperty("AllInThresholdPercent", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(double), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info3);

            // AllInBelowPotMultiple is a plain double, so a JSON null for it fails to read. A
            // named literal such as "NaN" is accepted under the options' number handling.
            var info4 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<double>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveTreeSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveTreeSettings)obj).AllInBelowPotMultiple,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveTreeSettings)obj).AllInBelowPotMultiple = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "AllInBelowPotMultiple",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveTreeSettings).GetProperty("AllInBelowPotMultiple", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(double), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[4] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info4);

            // MinimumBetSize is a string, not a number, so its JSON value must be a string token
            // or null; a bare number in its place fails to read.
            var info5 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveTreeSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveTreeSettings)obj).MinimumBetSize,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveTreeSettings)obj).MinimumBetSize = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "MinimumBetSize",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveTreeSettings).GetProperty("MinimumBetSize", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };

            // Stored at index 5, between the two all-in values and MergeSizesPercent.
            properties[5] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info5);
            // Both flags mark the string as non-nullable. When the options are set to respect
            // nullable annotations, reading a JSON null into it or writing a null from it raises
            // an error; otherwise null passes through.
            properties[5].IsGetNullable = false;
            properties[5].IsSetNullable = false;

            // MergeSizesPercent is a plain double, read from a JSON number or a named floating
            // literal.
            var info6 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<double>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveTreeSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveTreeSettings)obj).MergeSizesPercent,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveTreeSettings)obj).MergeSizesPercent = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "MergeSizesPercent",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveTreeSettings).GetProperty("MergeSizesPercent", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(double), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[6] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info6);

            // FlopBetCap, TurnBetCap and RiverBetCap are ints. A JSON number with a fractional
            // part, such as 2.5, or one outside the Int32 range fails to read for them.
            var info7 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveTreeSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveTreeSettings)obj).FlopBetCap,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveTreeSettings)obj).FlopBetCap = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "FlopBetCap",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveTreeSettings).GetProperty("FlopBetCap", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[7] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info7);

            var info8 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveTreeSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveTreeSettings)obj).TurnBetCap,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveTreeSettings)obj).TurnBetCap = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "TurnBetCap",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveTreeSettings).GetProperty("TurnBetCap", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[8] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info8);

            // RiverBetCap fills index 9, the final slot of the ten-element array.
            var info9 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveTreeSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveTreeSettings)obj).RiverBetCap,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveTreeSettings)obj).RiverBetCap = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "RiverBetCap",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveTreeSettings).GetProperty("RiverBetCap", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[9] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info9);

            // The array becomes the type's property list, used when reading and when writing
            // without the handler below.
            return properties;
        }

        /// <summary>
        /// Writes CustomSolveAdvancedSettings directly to the writer in the same member order as
        /// the property list, including the seven members declared on CustomSolveTreeSettings.
        /// </summary>
        private void CustomSolveAdvancedSettingsSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveAdvancedSettings value)
        {
            // A null instance is written as a JSON null and nothing more.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // Opens the object; the matching WriteEndObject closes it after the tenth member.
            writer.WriteStartObject();
            // IncludeRake is written as a JSON true or false.
            writer.WriteBoolean(PropName_IncludeRake, value.IncludeRake);
            // A nullable double cannot go through WriteNumber, so the name is written first and
            // the value goes through the NullableDouble metadata, which writes either null or a
            // number.
            writer.WritePropertyName(PropName_RakePercent);
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.RakePercent, NullableDouble);
            // Same two-step pattern for the second nullable member; the property name must be
            // written immediately before its value.
            writer.WritePropertyName(PropName_RakeCapBb);
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.RakeCapBb, NullableDouble);
            // Non-nullable doubles and ints are written directly as JSON numbers with their
            // precomputed names.
            writer.WriteNumber(PropName_AllInThresholdPercent, value.AllInThresholdPercent);
            writer.WriteNumber(PropName_AllInBelowPotMultiple, value.AllInBelowPotMultiple);
            // A null MinimumBetSize is written here as JSON null by WriteString.
            writer.WriteString(PropName_MinimumBetSize, value.MinimumBetSize);
            writer.WriteNumber(PropName_MergeSizesPercent, value.MergeSizesPercent);
            // The three bet caps are written as integers, flop first, then turn, then river.
            writer.WriteNumber(PropName_FlopBetCap, value.FlopBetCap);
            writer.WriteNumber(PropName_TurnBetCap, value.TurnBetCap);
            writer.WriteNumber(PropName_RiverBetCap, value.RiverBetCap);
            // Closes the object, so the writer's depth is back where it was before this call.
            writer.WriteEndObject();
        }

        /// <summary>
        /// Typed metadata for CustomSolveConfig, resolved on first access and cached the same way
        /// as the one above.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveConfig> CustomSolveConfig
        {
            // Options.GetTypeInfo runs only while the cached value is null; later reads return the
            // stored instance.
            get => _CustomSolveConfig ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveConfig>)Options.GetTypeInfo(typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveConfig));
        }

        /// <summary>
        /// Builds CustomSolveConfig metadata with the same two branches as the method above, using
        /// CustomSolveConfigPropInit for its members and CustomSolveConfigSerializeHandler for
        /// direct writing.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveConfig> Create_CustomSolveConfig(global::System.Text.Json.JsonSerializerOptions options)
        {
            // A converter registered at runtime for CustomSolveConfig takes precedence, and the
            // object description is skipped.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveConfig>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveConfig> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveConfig> objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveConfig>()
                {
                    // Reading creates an empty CustomSolveConfig through its parameterless
                    // constructor and then assigns the members found in the JSON.
                    ObjectCreator = static () => new global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveConfig(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => CustomSolveConfigPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveConfig).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = CustomSolveConfigSerializeHandler,
                    PolymorphismOptions = new global::System.Text.Json.Serialization.Metadata.JsonPolymorphismOptions(),
                    TypeClassifierFactory = null
                };

                // Binds the description to these options; the property list comes from
                // CustomSolveConfigPropInit with the options captured here.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Belrirel.Ui.Shared.UserConfiguration.Configs.CustomSolveConfig>(options, objectInfo);
                // No number handling is set at the type level, so the options' setting applies.
                jsonTypeInfo.NumberHandling = null;
            }

            // Stamps this context as the origin whichever branch produced the metadata.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
#pragma warning restore CS0162, CS0219, CS0164, CS0649, SYSLIB1220, SYSLIB1221, SYSLIB1222

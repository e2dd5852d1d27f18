namespace Belrirel.Ui.Shared.UserConfiguration
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Text.Json;
    using global::System.Text.Json.Serialization;
    using global::System.Text.Json.Serialization.Metadata;

    [global::System.Text.Json.Serialization.JsonSourceGenerationOptionsAttribute(PropertyNameCaseInsensitive = true, ReadCommentHandling = global::System.Text.Json.JsonCommentHandling.Skip, AllowTrailingCommas = true, NumberHandling = global::System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals)]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::Belrirel.Ui.Shared.Configs.UserSettings))]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Text.Json.SourceGeneration", "11.0.15.7004")]
    internal partial class UserSettingsJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
            private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Shared.UserConfiguration.Configs.TeltetecSettings> _TeltetecSettings;
            private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings> _ColorSettings;

            /// <summary>Defaults for type <see cref="global::Belrirel.Api.Contracts.Onboarding.Models.QuestionnaireStatus"/>.</summary>
            public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Api.Contracts.Onboarding.Models.QuestionnaireStatus> QuestionnaireStatus { get; }

            /// <summary>Defaults for type <see cref="global::System.Nullable{T}"/>.</summary>
            public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Nullable<global::Belrirel.Api.Contracts.Onboarding.Models.QuestionnaireStatus>> NullableQuestionnaireStatus { get; }

            /// <summary>Defaults for type <see cref="global::Belrirel.Ui.Shared.UserConfiguration.Configs.CachedQuestionnaireStatus"/>.</summary>
            public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Shared.UserConfiguration.Configs.CachedQuestionnaireStatus> CachedQuestionnaireStatus { get; }

            /// <summary>Defaults for type <see cref="global::Belrirel.Ui.Shared.UserConfiguration.Options.AnimationSpeed"/>.</summary>
            public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Shared.UserConfiguration.Options.AnimationSpeed> AnimationSpeed { get; }

            /// <summary>Defaults for type <see cref="global::System.DateTimeOffset"/>.</summary>
            public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.DateTimeOffset> DateTimeOffset { get; }

            /// <summary>Defaults for type <see cref="global::System.Guid"/>.</summary>
            public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Guid> Guid { get; }

            /// <summary>Defaults for type <see cref="global::System.Nullable{T}"/>.</summary>
            public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Nullable<global::System.Guid>> NullableGuid { get; }

            /// <summary>Defaults for type <see cref="global::System.Nullable{T}"/>.</summary>
            public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Nullable<int>> NullableInt32 { get; }
            private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] CachedQuestionnaireStatusPropInit(global::System.Text.Json.JsonSerializerOptions options)
            {
                global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[4];

                var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Nullable<global::Belrirel.Api.Contracts.Onboarding.Models.QuestionnaireStatus>>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.CachedQuestionnaireStatus),
                    Converter = null,
                    Getter = static obj => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.CachedQuestionnaireStatus)obj).Status,
                    Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.CachedQuestionnaireStatus)obj).Status = value,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "Status",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.CachedQuestionnaireStatus).GetProperty("Status", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly, null, typeof(global::System.Nullable<global::Belrirel.Api.Contracts.Onboarding.Models.QuestionnaireStatus>), global::System.Array.Empty<global::System.Type>(), null),
                };

                properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info0);

                var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Nullable<global::System.Guid>>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.CachedQuestionnaireStatus),
                    Converter = null,
                    Getter = static obj => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.CachedQuestionnaireStatus)obj).QuestionnaireId,
                    Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.CachedQuestionnaireStatus)obj).QuestionnaireId = value,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "QuestionnaireId",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.CachedQuestionnaireStatus).GetProperty("QuestionnaireId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly, null, typeof(global::System.Nullable<global::System.Guid>), global::System.Array.Empty<global::System.Type>(), null),
                };

                properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info1);

                var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Nullable<int>>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.CachedQuestionnaireStatus),
                    Converter = null,
                    Getter = static obj => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.CachedQuestionnaireStatus)obj).QuestionnaireVersion,
                    Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.CachedQuestionnaireStatus)obj).QuestionnaireVersion = value,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "QuestionnaireVersion",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.CachedQuestionnaireStatus).GetProperty("QuestionnaireVersion", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly, null, typeof(global::System.Nullable<int>), global::System.Array.Empty<global::System.Type>(), null),
                };

                properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info2);

                var info3 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.DateTimeOffset>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.CachedQuestionnaireStatus),
                    Converter = null,
                    Getter = static obj => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.CachedQuestionnaireStatus)obj).UpdatedOn,
                    Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.CachedQuestionnaireStatus)obj).UpdatedOn = value,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "UpdatedOn",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.CachedQuestionnaireStatus).GetProperty("UpdatedOn", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly, null, typeof(global::System.DateTimeOffset), global::System.Array.Empty<global::System.Type>(), null),
                };

                properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info3);

                return properties;
            }

            private void CachedQuestionnaireStatusSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Belrirel.Ui.Shared.UserConfiguration.Configs.CachedQuestionnaireStatus? value)
            {
                if (value == null)
                {
                    writer.WriteNullValue();
                    return;
                }

                writer.WriteStartObject();

                writer.WritePropertyName(PropName_Status);
                global::System.Text.Json.JsonSerializer.Serialize(writer, value.Status, NullableQuestionnaireStatus);
                writer.WritePropertyName(PropName_QuestionnaireId);
                global::System.Text.Json.JsonSerializer.Serialize(writer, value.QuestionnaireId, NullableGuid);
                writer.WritePropertyName(PropName_QuestionnaireVersion);
                global::System.Text.Json.JsonSerializer.Serialize(writer, value.QuestionnaireVersion, NullableInt32);
                writer.WritePropertyName(PropName_UpdatedOn);
                writer.WriteStringValue(value.UpdatedOn);

                writer.WriteEndObject();
            }
            private static readonly global::System.Text.Json.JsonEncodedText PropName_UpdatedOn = global::System.Text.Json.JsonEncodedText.Encode("UpdatedOn");
            private static readonly global::System.Text.Json.JsonEncodedText PropName_AnimationSpeed = global::System.Text.Json.JsonEncodedText.Encode("AnimationSpeed");
            private static readonly global::System.Text.Json.JsonEncodedText PropName_Status = global::System.Text.Json.JsonEncodedText.Encode("Status");
            private static readonly global::System.Text.Json.JsonEncodedText PropName_QuestionnaireId = global::System.Text.Json.JsonEncodedText.Encode("QuestionnaireId");
            private static readonly global::System.Text.Json.JsonEncodedText PropName_QuestionnaireVersion = global::System.Text.Json.JsonEncodedText.Encode("QuestionnaireVersion");
            private static readonly global::System.Text.Json.JsonEncodedText PropName_AlwaysShowFullDeal = global::System.Text.Json.JsonEncodedText.Encode("AlwaysShowFullDeal");

            /// <summary>Defaults for type <see cref="global::Belrirel.Ui.Shared.UserConfiguration.Configs.TeltetecSettings"/>.</summary>
            public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Shared.UserConfiguration.Configs.TeltetecSettings> TeltetecSettings
            {
                get => _TeltetecSettings ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Shared.UserConfiguration.Configs.TeltetecSettings>)Options.GetTypeInfo(typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.TeltetecSettings));
            }

            private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Shared.UserConfiguration.Configs.TeltetecSettings> Create_TeltetecSettings(global::System.Text.Json.JsonSerializerOptions options)
            {
                if (!TryGetTypeInfoForRuntimeCustomConverter<global::Belrirel.Ui.Shared.UserConfiguration.Configs.TeltetecSettings>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Shared.UserConfiguration.Configs.TeltetecSettings> jsonTypeInfo))
                {
                    var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Belrirel.Ui.Shared.UserConfiguration.Configs.TeltetecSettings>
                    {
                        ObjectCreator = static () => new global::Belrirel.Ui.Shared.UserConfiguration.Configs.TeltetecSettings(),
                        ObjectWithParameterizedConstructorCreator = null,
                        PropertyMetadataInitializer = _ => TeltetecSettingsPropInit(options),
                        ConstructorParameterMetadataInitializer = null,
                        ConstructorAttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.TeltetecSettings).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                        SerializeHandler = TeltetecSettingsSerializeHandler,
                        PolymorphismOptions = new global::System.Text.Json.Serialization.Metadata.JsonPolymorphismOptions(),
                        TypeClassifierFactory = null
                    };

                    jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Belrirel.Ui.Shared.UserConfiguration.Configs.TeltetecSettings>(options, objectInfo);
                    jsonTypeInfo.NumberHandling = null;
                }
                jsonTypeInfo.OriginatingResolver = this;
                return jsonTypeInfo;
            }
            private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] TeltetecSettingsPropInit(global::System.Text.Json.JsonSerializerOptions options)
            {
                global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[2];

                var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Belrirel.Ui.Shared.UserConfiguration.Options.AnimationSpeed>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.TeltetecSettings),
                    Converter = null,
                    Getter = static obj => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.TeltetecSettings)obj).AnimationSpeed,
                    Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.TeltetecSettings)obj).AnimationSpeed = value,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "AnimationSpeed",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.TeltetecSettings).GetProperty("AnimationSpeed", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly, null, typeof(global::Belrirel.Ui.Shared.UserConfiguration.Options.AnimationSpeed), global::System.Array.Empty<global::System.Type>(), null),
                };

                properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info0);

                var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.TeltetecSettings),
                    Converter = null,
                    Getter = static obj => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.TeltetecSettings)obj).AlwaysShowFullDeal,
                    Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.TeltetecSettings)obj).AlwaysShowFullDeal = value,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "AlwaysShowFullDeal",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.TeltetecSettings).GetProperty("AlwaysShowFullDeal", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null),
                };

                properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info1);

                return properties;
            }

            private void TeltetecSettingsSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Belrirel.Ui.Shared.UserConfiguration.Configs.TeltetecSettings? value)
            {
                if (value == null)
                {
                    writer.WriteNullValue();
                    return;
                }

                writer.WriteStartObject();

                writer.WritePropertyName(PropName_AnimationSpeed);
                global::System.Text.Json.JsonSerializer.Serialize(writer, value.AnimationSpeed, AnimationSpeed);
                writer.WritePropertyName(PropName_AlwaysShowFullDeal);
                writer.WriteBooleanValue(value.AlwaysShowFullDeal);

                writer.WriteEndObject();
            }

            /// <summary>Defaults for type <see cref="global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings"/>.</summary>
            public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings> ColorSettings
            {
                get => _ColorSettings ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings>)Options.GetTypeInfo(typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings));
            }

            private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings> Create_ColorSettings(global::System.Text.Json.JsonSerializerOptions options)
            {
                if (!TryGetTypeInfoForRuntimeCustomConverter<global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings> jsonTypeInfo))
                {
                    var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings>
                    {
                        ObjectCreator = static () => new global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings(),
                        ObjectWithParameterizedConstructorCreator = null,
                        PropertyMetadataInitializer = _ => ColorSettingsPropInit(options),
                        ConstructorParameterMetadataInitializer = null,
                        ConstructorAttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                        SerializeHandler = ColorSettingsSerializeHandler,
                        PolymorphismOptions = new global::System.Text.Json.Serialization.Metadata.JsonPolymorphismOptions(),
                        TypeClassifierFactory = null
                    };

                    jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings>(options, objectInfo);
                    jsonTypeInfo.NumberHandling = null;
                }
                jsonTypeInfo.OriginatingResolver = this;
                return jsonTypeInfo;
            }
        }
}

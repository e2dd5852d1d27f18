#nullable enable annotations
#nullable disable warnings

#pragma warning disable CS0162
#pragma warning disable CS0219
#pragma warning disable CS0164
#pragma warning disable CS0618

namespace Belrirel.Ui.Shared.UserConfiguration
{
    internal partial class UserSettingsJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings> ColorSettings
        {
            get => field ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings>)Options.GetTypeInfo(typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings));
        }

        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] ColorSettingsPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[17];

            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings)obj).Name,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings)obj).Name = value!,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "Name",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings).GetProperty("Name", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };

            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info0);
            properties[0].IsGetNullable = false;
            properties[0].IsSetNullable = false;

            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings)obj).MatrixColorText,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings)obj).MatrixColorText = value!,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "MatrixColorText",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings).GetProperty("MatrixColorText", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };

            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info1);
            properties[1].IsGetNullable = false;
            properties[1].IsSetNullable = false;

            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings)obj).MatrixBackgroundPairs,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings)obj).MatrixBackgroundPairs = value!,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "MatrixBackgroundPairs",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings).GetProperty("MatrixBackgroundPairs", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };

            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info2);
            properties[2].IsGetNullable = false;
            properties[2].IsSetNullable = false;

            var info3 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings)obj).MatrixBackgroundNonPair,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings)obj).MatrixBackgroundNonPair = value!,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "MatrixBackgroundNonPair",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings).GetProperty("MatrixBackgroundNonPair", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };

            properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info3);
            properties[3].IsGetNullable = false;
            properties[3].IsSetNullable = false;

            var info4 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings)obj).MatrixColorRange,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings)obj).MatrixColorRange = value!,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "MatrixColorRange",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings).GetProperty("MatrixColorRange", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };

            properties[4] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info4);
            properties[4].IsGetNullable = false;
            properties[4].IsSetNullable = false;

            var info5 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings)obj).MatrixColorFold,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings)obj).MatrixColorFold = value!,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "MatrixColorFold",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings).GetProperty("MatrixColorFold", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };

            properties[5] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info5);
            properties[5].IsGetNullable = false;
            properties[5].IsSetNullable = false;

            var info6 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings)obj).MatrixColorCheckCall,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings)obj).MatrixColorCheckCall = value!,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "MatrixColorCheckCall",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings).GetProperty("MatrixColorCheckCall", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };

            properties[6] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info6);
            properties[6].IsGetNullable = false;
            properties[6].IsSetNullable = false;

            var info7 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings)obj).MatrixColorBets1,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings)obj).MatrixColorBets1 = value!,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "MatrixColorBets1",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings).GetProperty("MatrixColorBets1", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };

            properties[7] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info7);
            properties[7].IsGetNullable = false;
            properties[7].IsSetNullable = false;

            var info8 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings)obj).MatrixColorBets2,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings)obj).MatrixColorBets2 = value!,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "MatrixColorBets2",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings).GetProperty("MatrixColorBets2", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };

            properties[8] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info8);
            properties[8].IsGetNullable = false;
            properties[8].IsSetNullable = false;

            var info9 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings)obj).MatrixColorBets3,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings)obj).MatrixColorBets3 = value!,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "MatrixColorBets3",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings).GetProperty("MatrixColorBets3", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };

            properties[9] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info9);
            properties[9].IsGetNullable = false;
            properties[9].IsSetNullable = false;

            var info10 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings)obj).MatrixColorBets4,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings)obj).MatrixColorBets4 = value!,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "MatrixColorBets4",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings).GetProperty("MatrixColorBets4", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };

            properties[10] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info10);
            properties[10].IsGetNullable = false;
            properties[10].IsSetNullable = false;

            var info11 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings)obj).MatrixColorBets5,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings)obj).MatrixColorBets5 = value!,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "MatrixColorBets5",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings).GetProperty("MatrixColorBets5", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };

            properties[11] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info11);
            properties[11].IsGetNullable = false;
            properties[11].IsSetNullable = false;

            var info12 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings)obj).MatrixColorBets6,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings)obj).MatrixColorBets6 = value!,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "MatrixColorBets6",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings).GetProperty("MatrixColorBets6", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };

            properties[12] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info12);
            properties[12].IsGetNullable = false;
            properties[12].IsSetNullable = false;

            var info13 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings)obj).MatrixColorBets7,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings)obj).MatrixColorBets7 = value!,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "MatrixColorBets7",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings).GetProperty("MatrixColorBets7", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };

            properties[13] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info13);
            properties[13].IsGetNullable = false;
            properties[13].IsSetNullable = false;

            var info14 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings)obj).MatrixColorBets8,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings)obj).MatrixColorBets8 = value!,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "MatrixColorBets8",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings).GetProperty("MatrixColorBets8", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };

            properties[14] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info14);
            properties[14].IsGetNullable = false;
            properties[14].IsSetNullable = false;

            var info15 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings)obj).MatrixColorBets9,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings)obj).MatrixColorBets9 = value!,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "MatrixColorBets9",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings).GetProperty("MatrixColorBets9", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };

            properties[15] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info15);
            properties[15].IsGetNullable = false;
            properties[15].IsSetNullable = false;

            var info16 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings)obj).MatrixColorAllin,
                Setter = static (obj, value) => ((global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings)obj).MatrixColorAllin = value!,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "MatrixColorAllin",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Ui.Shared.UserConfiguration.Configs.ColorSettings).GetProperty("MatrixColorAllin", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };

            properties[16] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info16);
            properties[16].IsGetNullable = false;
            properties[16].IsSetNullable = false;

            return properties;
        }
    }
}

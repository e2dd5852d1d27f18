#pragma warning disable 1591

namespace Belrirel.Core
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Text.Json;
    using global::System.Text.Json.Serialization;
    using global::System.Text.Json.Serialization.Metadata;
    using global::Belrirel.Core.Solving;
    using global::Belrirel.Core.Drills;

    /// <summary>
    /// Associates specific manually defined types with the source generator.
    /// </summary>
    // Source generation mode: Default
    [global::System.Text.Json.Serialization.JsonSourceGenerationOptionsAttribute(PropertyNameCaseInsensitive = true, UseStringEnumConverter = true)]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::Belrirel.Core.Drills.DrillGameConfiguration))]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::Belrirel.Core.Drills.DrillReplaySnapshot))]
    [global::System.CodeDom.Compiler.GeneratedCode("System.Text.Json.SourceGeneration", "10.0.15.7010")]
    public partial class BelrirelCoreJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] UpiBettingConfigurationPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[33];

            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Guid>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).Id,
                Setter = static (obj, value) => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).Id = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Id",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration).GetProperty("Id", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Guid), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Guid>(options, info0);

            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.DateTime>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).CreatedOn,
                Setter = static (obj, value) => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).CreatedOn = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "CreatedOn",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration).GetProperty("CreatedOn", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.DateTime), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.DateTime>(options, info1);

            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.DateTime>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).UpdatedOn,
                Setter = static (obj, value) => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).UpdatedOn = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "UpdatedOn",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration).GetProperty("UpdatedOn", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.DateTime), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.DateTime>(options, info2);

            var info3 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).Name,
                Setter = static (obj, value) => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).Name = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "Name",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration).GetProperty("Name", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.String), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info3);

            var info4 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).IsTemplate,
                Setter = static (obj, value) => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).IsTemplate = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "IsTemplate",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration).GetProperty("IsTemplate", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Boolean), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[4] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Boolean>(options, info4);

            var info5 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).MinSpr,
                Setter = static (obj, value) => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).MinSpr = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "MinSpr",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration).GetProperty("MinSpr", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Int32), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[5] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Int32>(options, info5);

            var info6 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).MaxSpr,
                Setter = static (obj, value) => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).MaxSpr = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "MaxSpr",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration).GetProperty("MaxSpr", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Int32), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[6] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Int32>(options, info6);

            var info7 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<float>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).AllinThresholdStartingStack,
                Setter = static (obj, value) => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).AllinThresholdStartingStack = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "AllinThresholdStartingStack",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration).GetProperty("AllinThresholdStartingStack", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Single), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[7] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Single>(options, info7);

            var info8 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<float>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).AllinThresholdCurrentStack,
                Setter = static (obj, value) => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).AllinThresholdCurrentStack = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "AllinThresholdCurrentStack",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration).GetProperty("AllinThresholdCurrentStack", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Single), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[8] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Single>(options, info8);

            var info9 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).BettingCapFlop,
                Setter = static (obj, value) => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).BettingCapFlop = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "BettingCapFlop",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration).GetProperty("BettingCapFlop", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Int32), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[9] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Int32>(options, info9);

            var info10 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).BettingCapTurn,
                Setter = static (obj, value) => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).BettingCapTurn = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "BettingCapTurn",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration).GetProperty("BettingCapTurn", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Int32), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[10] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Int32>(options, info10);

            var info11 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).BettingCapRiver,
                Setter = static (obj, value) => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).BettingCapRiver = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "BettingCapRiver",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration).GetProperty("BettingCapRiver", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Int32), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[11] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Int32>(options, info11);

            var info12 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<float>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).AddAllinIfLessThanPercentOfPot,
                Setter = static (obj, value) => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).AddAllinIfLessThanPercentOfPot = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "AddAllinIfLessThanPercentOfPot",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration).GetProperty("AddAllinIfLessThanPercentOfPot", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Single), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[12] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Single>(options, info12);

            var info13 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Generic.List<string>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).IpFlopBetSizes,
                Setter = static (obj, value) => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).IpFlopBetSizes = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "IpFlopBetSizes",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration).GetProperty("IpFlopBetSizes", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Collections.Generic.List<string>), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[13] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Generic.List<string>>(options, info13);
            properties[13].IsGetNullable = false;
            properties[13].IsSetNullable = false;

            var info14 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Generic.List<string>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).IpFlopRaiseSizes,
                Setter = static (obj, value) => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).IpFlopRaiseSizes = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "IpFlopRaiseSizes",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration).GetProperty("IpFlopRaiseSizes", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Collections.Generic.List<string>), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[14] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Generic.List<string>>(options, info14);
            properties[14].IsGetNullable = false;
            properties[14].IsSetNullable = false;

            var info15 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).IpAddAllinFlop,
                Setter = static (obj, value) => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).IpAddAllinFlop = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "IpAddAllinFlop",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration).GetProperty("IpAddAllinFlop", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Boolean), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[15] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Boolean>(options, info15);

            var info16 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Generic.List<string>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).IpTurnBetSizes,
                Setter = static (obj, value) => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).IpTurnBetSizes = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "IpTurnBetSizes",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration).GetProperty("IpTurnBetSizes", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Collections.Generic.List<string>), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[16] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Generic.List<string>>(options, info16);
            properties[16].IsGetNullable = false;
            properties[16].IsSetNullable = false;

            var info17 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Generic.List<string>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).IpTurnRaiseSizes,
                Setter = static (obj, value) => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).IpTurnRaiseSizes = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "IpTurnRaiseSizes",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration).GetProperty("IpTurnRaiseSizes", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Collections.Generic.List<string>), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[17] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Generic.List<string>>(options, info17);
            properties[17].IsGetNullable = false;
            properties[17].IsSetNullable = false;

            var info18 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).IpAddAllinTurn,
                Setter = static (obj, value) => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).IpAddAllinTurn = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "IpAddAllinTurn",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration).GetProperty("IpAddAllinTurn", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Boolean), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[18] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Boolean>(options, info18);

            var info19 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Generic.List<string>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).IpRiverBetSizes,
                Setter = static (obj, value) => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).IpRiverBetSizes = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "IpRiverBetSizes",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration).GetProperty("IpRiverBetSizes", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Collections.Generic.List<string>), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[19] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Generic.List<string>>(options, info19);
            properties[19].IsGetNullable = false;
            properties[19].IsSetNullable = false;

            var info20 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Generic.List<string>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).IpRiverRaiseSizes,
                Setter = static (obj, value) => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).IpRiverRaiseSizes = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "IpRiverRaiseSizes",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration).GetProperty("IpRiverRaiseSizes", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Collections.Generic.List<string>), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[20] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Generic.List<string>>(options, info20);
            properties[20].IsGetNullable = false;
            properties[20].IsSetNullable = false;

            var info21 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).IpAddAllinRiver,
                Setter = static (obj, value) => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).IpAddAllinRiver = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "IpAddAllinRiver",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration).GetProperty("IpAddAllinRiver", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Boolean), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[21] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Boolean>(options, info21);

            var info22 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Generic.List<string>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).OopFlopBetSizes,
                Setter = static (obj, value) => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).OopFlopBetSizes = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "OopFlopBetSizes",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration).GetProperty("OopFlopBetSizes", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Collections.Generic.List<string>), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[22] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Generic.List<string>>(options, info22);
            properties[22].IsGetNullable = false;
            properties[22].IsSetNullable = false;

            var info23 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Generic.List<string>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).OopFlopRaiseSizes,
                Setter = static (obj, value) => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).OopFlopRaiseSizes = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "OopFlopRaiseSizes",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration).GetProperty("OopFlopRaiseSizes", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Collections.Generic.List<string>), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[23] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Generic.List<string>>(options, info23);
            properties[23].IsGetNullable = false;
            properties[23].IsSetNullable = false;

            var info24 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).OopAddAllinFlop,
                Setter = static (obj, value) => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).OopAddAllinFlop = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "OopAddAllinFlop",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration).GetProperty("OopAddAllinFlop", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Boolean), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[24] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Boolean>(options, info24);

            var info25 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Generic.List<string>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).OopTurnBetSizes,
                Setter = static (obj, value) => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).OopTurnBetSizes = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "OopTurnBetSizes",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration).GetProperty("OopTurnBetSizes", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Collections.Generic.List<string>), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[25] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Generic.List<string>>(options, info25);
            properties[25].IsGetNullable = false;
            properties[25].IsSetNullable = false;

            var info26 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Generic.List<string>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).OopTurnDonkSizes,
                Setter = static (obj, value) => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).OopTurnDonkSizes = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "OopTurnDonkSizes",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration).GetProperty("OopTurnDonkSizes", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Collections.Generic.List<string>), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[26] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Generic.List<string>>(options, info26);
            properties[26].IsGetNullable = false;
            properties[26].IsSetNullable = false;

            var info27 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Generic.List<string>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).OopTurnRaiseSizes,
                Setter = static (obj, value) => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).OopTurnRaiseSizes = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "OopTurnRaiseSizes",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration).GetProperty("OopTurnRaiseSizes", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Collections.Generic.List<string>), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[27] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Generic.List<string>>(options, info27);
            properties[27].IsGetNullable = false;
            properties[27].IsSetNullable = false;

            var info28 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).OopAddAllinTurn,
                Setter = static (obj, value) => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).OopAddAllinTurn = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "OopAddAllinTurn",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration).GetProperty("OopAddAllinTurn", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Boolean), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[28] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Boolean>(options, info28);

            var info29 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Generic.List<string>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).OopRiverBetSizes,
                Setter = static (obj, value) => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).OopRiverBetSizes = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "OopRiverBetSizes",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration).GetProperty("OopRiverBetSizes", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Collections.Generic.List<string>), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[29] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Generic.List<string>>(options, info29);
            properties[29].IsGetNullable = false;
            properties[29].IsSetNullable = false;

            var info30 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Generic.List<string>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).OopRiverDonkSizes,
                Setter = static (obj, value) => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).OopRiverDonkSizes = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "OopRiverDonkSizes",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration).GetProperty("OopRiverDonkSizes", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Collections.Generic.List<string>), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[30] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Generic.List<string>>(options, info30);
            properties[30].IsGetNullable = false;
            properties[30].IsSetNullable = false;

            var info31 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Generic.List<string>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).OopRiverRaiseSizes,
                Setter = static (obj, value) => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).OopRiverRaiseSizes = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "OopRiverRaiseSizes",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration).GetProperty("OopRiverRaiseSizes", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Collections.Generic.List<string>), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[31] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Generic.List<string>>(options, info31);
            properties[31].IsGetNullable = false;
            properties[31].IsSetNullable = false;

            var info32 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration),
                Converter = null,
                Getter = static obj => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).OopAddAllinRiver,
                Setter = static (obj, value) => ((global::Belrirel.Core.Solving.UpiBettingConfiguration)obj).OopAddAllinRiver = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "OopAddAllinRiver",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration).GetProperty("OopAddAllinRiver", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Boolean), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[32] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Boolean>(options, info32);

            return properties;
        }
    }
}
#pragma warning restore 1591

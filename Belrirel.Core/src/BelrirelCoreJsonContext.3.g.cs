#nullable enable
#pragma warning disable CS8765, CS8766, CS8767, CS8768, CS8600, CS8601, CS8602, CS8603, CS8604, CS8618, CS8619, CS8620, CS8621, CS8622, CS8625
namespace Belrirel.Core
{
    [global::System.CodeDom.Compiler.GeneratedCode("System.Text.Json.SourceGeneration", "10.0.15.7010")]
    [global::System.Text.Json.Serialization.JsonSourceGenerationOptionsAttribute(PropertyNameCaseInsensitive = true, UseStringEnumConverter = true)]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::Belrirel.Core.Drills.DrillGameConfiguration))]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::Belrirel.Core.Drills.DrillReplaySnapshot))]
    public partial class BelrirelCoreJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        private static readonly global::System.Text.Json.JsonSerializerOptions s_defaultOptions = new global::System.Text.Json.JsonSerializerOptions() { PropertyNameCaseInsensitive = true };

        /// <summary>
        /// The default <see cref="global::System.Text.Json.JsonSerializerContext" /> associated with a default <see cref="global::System.Text.Json.JsonSerializerOptions" /> instance.
        /// </summary>
        public static global::Belrirel.Core.BelrirelCoreJsonContext Default { get; } = new global::Belrirel.Core.BelrirelCoreJsonContext(new global::System.Text.Json.JsonSerializerOptions(s_defaultOptions));

        private static readonly global::System.Text.Json.JsonEncodedText PropName_SimLibraryId = global::System.Text.Json.JsonEncodedText.Encode("SimLibraryId");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_PokerSimId = global::System.Text.Json.JsonEncodedText.Encode("PokerSimId");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_PokerSim = global::System.Text.Json.JsonEncodedText.Encode("PokerSim");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_ForcedNodeId = global::System.Text.Json.JsonEncodedText.Encode("ForcedNodeId");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_HeroPosition = global::System.Text.Json.JsonEncodedText.Encode("HeroPosition");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_VillainPosition = global::System.Text.Json.JsonEncodedText.Encode("VillainPosition");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_EndPoint = global::System.Text.Json.JsonEncodedText.Encode("EndPoint");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_SolverOptions = global::System.Text.Json.JsonEncodedText.Encode("SolverOptions");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_PreflopHands = global::System.Text.Json.JsonEncodedText.Encode("PreflopHands");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_FlopFilter = global::System.Text.Json.JsonEncodedText.Encode("FlopFilter");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_ForcedHeroCards = global::System.Text.Json.JsonEncodedText.Encode("ForcedHeroCards");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_ForcedRngs = global::System.Text.Json.JsonEncodedText.Encode("ForcedRngs");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_HeroCards = global::System.Text.Json.JsonEncodedText.Encode("HeroCards");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_VillainCards = global::System.Text.Json.JsonEncodedText.Encode("VillainCards");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_RngMode = global::System.Text.Json.JsonEncodedText.Encode("RngMode");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_StartingNodeId = global::System.Text.Json.JsonEncodedText.Encode("StartingNodeId");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_EndingNodeId = global::System.Text.Json.JsonEncodedText.Encode("EndingNodeId");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_Rngs = global::System.Text.Json.JsonEncodedText.Encode("Rngs");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_Name = global::System.Text.Json.JsonEncodedText.Encode("Name");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_TopCard = global::System.Text.Json.JsonEncodedText.Encode("TopCard");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_MidCard = global::System.Text.Json.JsonEncodedText.Encode("MidCard");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_LowCard = global::System.Text.Json.JsonEncodedText.Encode("LowCard");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_MaxTopMidDistance = global::System.Text.Json.JsonEncodedText.Encode("MaxTopMidDistance");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_MaxMidLowDistance = global::System.Text.Json.JsonEncodedText.Encode("MaxMidLowDistance");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_IncludeUnpaired = global::System.Text.Json.JsonEncodedText.Encode("IncludeUnpaired");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_IncludePaired = global::System.Text.Json.JsonEncodedText.Encode("IncludePaired");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_IncludeTrips = global::System.Text.Json.JsonEncodedText.Encode("IncludeTrips");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_IncludeRainbow = global::System.Text.Json.JsonEncodedText.Encode("IncludeRainbow");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_IncludeTwoTone = global::System.Text.Json.JsonEncodedText.Encode("IncludeTwoTone");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_IncludeMonotone = global::System.Text.Json.JsonEncodedText.Encode("IncludeMonotone");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_Id = global::System.Text.Json.JsonEncodedText.Encode("Id");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_StorageLocation = global::System.Text.Json.JsonEncodedText.Encode("StorageLocation");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_TableSize = global::System.Text.Json.JsonEncodedText.Encode("TableSize");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_StartingStacksInBb = global::System.Text.Json.JsonEncodedText.Encode("StartingStacksInBb");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_BiggestStack = global::System.Text.Json.JsonEncodedText.Encode("BiggestStack");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_Rake = global::System.Text.Json.JsonEncodedText.Encode("Rake");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_RakeCap = global::System.Text.Json.JsonEncodedText.Encode("RakeCap");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_RakeName = global::System.Text.Json.JsonEncodedText.Encode("RakeName");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_AntePercent = global::System.Text.Json.JsonEncodedText.Encode("AntePercent");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_StraddleType = global::System.Text.Json.JsonEncodedText.Encode("StraddleType");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_PreflopSimInfoId = global::System.Text.Json.JsonEncodedText.Encode("PreflopSimInfoId");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_PreflopSimInfo = global::System.Text.Json.JsonEncodedText.Encode("PreflopSimInfo");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_PostflopSimInfos = global::System.Text.Json.JsonEncodedText.Encode("PostflopSimInfos");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_IsRetired = global::System.Text.Json.JsonEncodedText.Encode("IsRetired");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_Path = global::System.Text.Json.JsonEncodedText.Encode("Path");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_SaveType = global::System.Text.Json.JsonEncodedText.Encode("SaveType");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_FileType = global::System.Text.Json.JsonEncodedText.Encode("FileType");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_Ante = global::System.Text.Json.JsonEncodedText.Encode("Ante");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_SmallBlind = global::System.Text.Json.JsonEncodedText.Encode("SmallBlind");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_BigBlind = global::System.Text.Json.JsonEncodedText.Encode("BigBlind");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_RakePercent = global::System.Text.Json.JsonEncodedText.Encode("RakePercent");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_Position1 = global::System.Text.Json.JsonEncodedText.Encode("Position1");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_Position2 = global::System.Text.Json.JsonEncodedText.Encode("Position2");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_PreflopLine = global::System.Text.Json.JsonEncodedText.Encode("PreflopLine");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_CommonPostflopLine = global::System.Text.Json.JsonEncodedText.Encode("CommonPostflopLine");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_FeatureContext = global::System.Text.Json.JsonEncodedText.Encode("FeatureContext");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_RecalcConfigurationId = global::System.Text.Json.JsonEncodedText.Encode("RecalcConfigurationId");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_RecalcConfiguration = global::System.Text.Json.JsonEncodedText.Encode("RecalcConfiguration");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_UseRecalcOnTurn = global::System.Text.Json.JsonEncodedText.Encode("UseRecalcOnTurn");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_UseRecalcOnRiver = global::System.Text.Json.JsonEncodedText.Encode("UseRecalcOnRiver");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_Threads = global::System.Text.Json.JsonEncodedText.Encode("Threads");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_AccuracyTurn = global::System.Text.Json.JsonEncodedText.Encode("AccuracyTurn");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_AccuracyRiver = global::System.Text.Json.JsonEncodedText.Encode("AccuracyRiver");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_GoSecondsTurn = global::System.Text.Json.JsonEncodedText.Encode("GoSecondsTurn");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_GoSecondsRiver = global::System.Text.Json.JsonEncodedText.Encode("GoSecondsRiver");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_PioSolverExePath = global::System.Text.Json.JsonEncodedText.Encode("PioSolverExePath");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_JesolverExePath = global::System.Text.Json.JsonEncodedText.Encode("JesolverExePath");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_UseOnDemandRecalc = global::System.Text.Json.JsonEncodedText.Encode("UseOnDemandRecalc");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_SizeMergingThreshold = global::System.Text.Json.JsonEncodedText.Encode("SizeMergingThreshold");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_BettingConfigurations = global::System.Text.Json.JsonEncodedText.Encode("BettingConfigurations");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_CreatedOn = global::System.Text.Json.JsonEncodedText.Encode("CreatedOn");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_UpdatedOn = global::System.Text.Json.JsonEncodedText.Encode("UpdatedOn");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_IsTemplate = global::System.Text.Json.JsonEncodedText.Encode("IsTemplate");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_MinSpr = global::System.Text.Json.JsonEncodedText.Encode("MinSpr");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_MaxSpr = global::System.Text.Json.JsonEncodedText.Encode("MaxSpr");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_AllinThresholdStartingStack = global::System.Text.Json.JsonEncodedText.Encode("AllinThresholdStartingStack");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_AllinThresholdCurrentStack = global::System.Text.Json.JsonEncodedText.Encode("AllinThresholdCurrentStack");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_BettingCapFlop = global::System.Text.Json.JsonEncodedText.Encode("BettingCapFlop");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_BettingCapTurn = global::System.Text.Json.JsonEncodedText.Encode("BettingCapTurn");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_BettingCapRiver = global::System.Text.Json.JsonEncodedText.Encode("BettingCapRiver");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_AddAllinIfLessThanPercentOfPot = global::System.Text.Json.JsonEncodedText.Encode("AddAllinIfLessThanPercentOfPot");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_IpFlopBetSizes = global::System.Text.Json.JsonEncodedText.Encode("IpFlopBetSizes");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_IpFlopRaiseSizes = global::System.Text.Json.JsonEncodedText.Encode("IpFlopRaiseSizes");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_IpAddAllinFlop = global::System.Text.Json.JsonEncodedText.Encode("IpAddAllinFlop");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_IpTurnBetSizes = global::System.Text.Json.JsonEncodedText.Encode("IpTurnBetSizes");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_IpTurnRaiseSizes = global::System.Text.Json.JsonEncodedText.Encode("IpTurnRaiseSizes");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_IpAddAllinTurn = global::System.Text.Json.JsonEncodedText.Encode("IpAddAllinTurn");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_IpRiverBetSizes = global::System.Text.Json.JsonEncodedText.Encode("IpRiverBetSizes");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_IpRiverRaiseSizes = global::System.Text.Json.JsonEncodedText.Encode("IpRiverRaiseSizes");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_IpAddAllinRiver = global::System.Text.Json.JsonEncodedText.Encode("IpAddAllinRiver");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_OopFlopBetSizes = global::System.Text.Json.JsonEncodedText.Encode("OopFlopBetSizes");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_OopFlopRaiseSizes = global::System.Text.Json.JsonEncodedText.Encode("OopFlopRaiseSizes");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_OopAddAllinFlop = global::System.Text.Json.JsonEncodedText.Encode("OopAddAllinFlop");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_OopTurnBetSizes = global::System.Text.Json.JsonEncodedText.Encode("OopTurnBetSizes");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_OopTurnDonkSizes = global::System.Text.Json.JsonEncodedText.Encode("OopTurnDonkSizes");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_OopTurnRaiseSizes = global::System.Text.Json.JsonEncodedText.Encode("OopTurnRaiseSizes");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_OopAddAllinTurn = global::System.Text.Json.JsonEncodedText.Encode("OopAddAllinTurn");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_OopRiverBetSizes = global::System.Text.Json.JsonEncodedText.Encode("OopRiverBetSizes");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_OopRiverDonkSizes = global::System.Text.Json.JsonEncodedText.Encode("OopRiverDonkSizes");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_OopRiverRaiseSizes = global::System.Text.Json.JsonEncodedText.Encode("OopRiverRaiseSizes");
        private static readonly global::System.Text.Json.JsonEncodedText PropName_OopAddAllinRiver = global::System.Text.Json.JsonEncodedText.Encode("OopAddAllinRiver");

        private static bool TryGetTypeInfoForRuntimeCustomConverter<TJsonMetadataType>(global::System.Text.Json.JsonSerializerOptions options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<TJsonMetadataType> jsonTypeInfo)
        {
            global::System.Text.Json.Serialization.JsonConverter? converter = GetRuntimeConverterForType(typeof(TJsonMetadataType), options);
            if (converter != null)
            {
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<TJsonMetadataType>(options, converter);
                return true;
            }
            else
            {
                jsonTypeInfo = null;
                return false;
            }
        }

        private static global::System.Text.Json.Serialization.JsonConverter? GetRuntimeConverterForType(global::System.Type type, global::System.Text.Json.JsonSerializerOptions options)
        {
            for (int i = 0; i < options.Converters.Count; i++)
            {
                global::System.Text.Json.Serialization.JsonConverter? converter = options.Converters[i];
                if (converter?.CanConvert(type) == true)
                {
                    return ExpandConverter(type, converter, options, validateCanConvert: false);
                }
            }

            return null;
        }

        private static global::System.Text.Json.Serialization.JsonConverter ExpandConverter(global::System.Type type, global::System.Text.Json.Serialization.JsonConverter converter, global::System.Text.Json.JsonSerializerOptions options, bool validateCanConvert = true)
        {
            if (validateCanConvert && !converter.CanConvert(type))
            {
                throw new global::System.InvalidOperationException($"The converter '{converter.GetType()}' is not compatible with the type '{type}'.");
            }

            if (converter is global::System.Text.Json.Serialization.JsonConverterFactory factory)
            {
                converter = factory.CreateConverter(type, options);
                if (converter is null or global::System.Text.Json.Serialization.JsonConverterFactory)
                {
                    throw new global::System.InvalidOperationException($"The converter '{factory.GetType()}' cannot return null or a JsonConverterFactory instance.");
                }
            }

            return converter;
        }

        /// <inheritdoc/>
        public override global::System.Text.Json.Serialization.Metadata.JsonTypeInfo? GetTypeInfo(global::System.Type type)
        {
            Options.TryGetTypeInfo(type, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo? typeInfo);
            return typeInfo;
        }

        global::System.Text.Json.Serialization.Metadata.JsonTypeInfo? global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver.GetTypeInfo(global::System.Type type, global::System.Text.Json.JsonSerializerOptions options)
        {
            if (type == typeof(bool))
            {
                return Create_Boolean(options);
            }

            if (type == typeof(float))
            {
                return Create_Single(options);
            }

            if (type == typeof(global::Belrirel.Core.Drills.DrillEndPoint))
            {
                return Create_DrillEndPoint(options);
            }

            if (type == typeof(global::Belrirel.Core.Drills.DrillGameConfiguration))
            {
                return Create_DrillGameConfiguration(options);
            }

            if (type == typeof(global::Belrirel.Core.Drills.DrillReplaySnapshot))
            {
                return Create_DrillReplaySnapshot(options);
            }

            if (type == typeof(global::Belrirel.Core.Drills.FlopFilterOptions))
            {
                return Create_FlopFilterOptions(options);
            }

            if (type == typeof(global::Belrirel.Core.Shared.BelrirelFeature))
            {
                return Create_BelrirelFeature(options);
            }

            if (type == typeof(global::Belrirel.Core.Shared.RngMode))
            {
                return Create_RngMode(options);
            }

            if (type == typeof(global::Belrirel.Core.Shared.StorageLocation))
            {
                return Create_StorageLocation(options);
            }

            if (type == typeof(global::Belrirel.Core.Sims.Models.PokerSim))
            {
                return Create_PokerSim(options);
            }

            if (type == typeof(global::Belrirel.Core.Sims.Models.PostflopSimInfo))
            {
                return Create_PostflopSimInfo(options);
            }

            if (type == typeof(global::Belrirel.Core.Sims.Models.PreflopSimInfo))
            {
                return Create_PreflopSimInfo(options);
            }

            if (type == typeof(global::Belrirel.Core.Solving.BelrirelSolverOptions))
            {
                return Create_BelrirelSolverOptions(options);
            }

            if (type == typeof(global::Belrirel.Core.Solving.RecalcConfiguration))
            {
                return Create_RecalcConfiguration(options);
            }

            if (type == typeof(global::Belrirel.Core.Solving.UpiBettingConfiguration))
            {
                return Create_UpiBettingConfiguration(options);
            }

            if (type == typeof(global::Poker.Enums.AbsolutePosition))
            {
                return Create_AbsolutePosition(options);
            }

            if (type == typeof(global::Poker.Enums.AbsolutePosition?))
            {
                return Create_NullableAbsolutePosition(options);
            }

            if (type == typeof(global::Poker.Enums.StraddleType))
            {
                return Create_StraddleType(options);
            }

            if (type == typeof(global::Poker.Solvers.UniversalSolver.SaveType))
            {
                return Create_SaveType(options);
            }

            if (type == typeof(global::Poker.Solvers.UniversalSolver.SimFileType))
            {
                return Create_SimFileType(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<float>))
            {
                return Create_ListSingle(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::Belrirel.Core.Sims.Models.PostflopSimInfo>))
            {
                return Create_ListPostflopSimInfo(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::Belrirel.Core.Solving.UpiBettingConfiguration>))
            {
                return Create_ListUpiBettingConfiguration(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<int>))
            {
                return Create_ListInt32(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<string>))
            {
                return Create_ListString(options);
            }

            if (type == typeof(global::System.DateTime))
            {
                return Create_DateTime(options);
            }

            if (type == typeof(global::System.Guid))
            {
                return Create_Guid(options);
            }

            if (type == typeof(global::System.Guid?))
            {
                return Create_NullableGuid(options);
            }

            if (type == typeof(int))
            {
                return Create_Int32(options);
            }

            if (type == typeof(string))
            {
                return Create_String(options);
            }

            return null;
        }
    }
}
#pragma warning restore CS8765, CS8766, CS8767, CS8768, CS8600, CS8601, CS8602, CS8603, CS8604, CS8618, CS8619, CS8620, CS8621, CS8622, CS8625

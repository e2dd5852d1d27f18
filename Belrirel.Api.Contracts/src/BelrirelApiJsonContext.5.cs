using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using Belrirel.Api.Contracts.Account;
using Belrirel.Api.Contracts.Account.Models;
using Belrirel.Api.Contracts.Account.Plans;
using Belrirel.Api.Contracts.Account.Subscriptions;
using Belrirel.Api.Contracts.App;
using Belrirel.Api.Contracts.AppStore;
using Belrirel.Api.Contracts.AppStore.Models;
using Belrirel.Api.Contracts.AppUpdates;
using Belrirel.Api.Contracts.Teltetec;
using Belrirel.Api.Contracts.Teltetec.Models;
using Belrirel.Api.Contracts.Drills;
using Belrirel.Api.Contracts.Drills.Models;
using Belrirel.Api.Contracts.Notifications.Models;
using Belrirel.Api.Contracts.Onboarding;
using Belrirel.Api.Contracts.Onboarding.Models;
using Belrirel.Api.Contracts.PlayStore;
using Belrirel.Api.Contracts.PlayStore.Models;
using Belrirel.Api.Contracts.Reports;
using Belrirel.Api.Contracts.Sims;
using Belrirel.Api.Contracts.StripePayments;
using Belrirel.Api.Contracts.Sync;
using Belrirel.Api.Contracts.UsageLimits;
using Belrirel.Core.Solving;

namespace Belrirel.Api.Contracts;

// ReSharper disable all

/// <summary>
/// JSON <see cref="System.Text.Json"/> serializer context for all serializable Belrirel.Api Contracts.
/// </summary>
[JsonSourceGenerationOptions(JsonSerializerDefaults.Web)]

[JsonSerializable(typeof(string))]
[JsonSerializable(typeof(Dictionary<string, bool>))]
[JsonSerializable(typeof(GetSubscriptionStatusResponse))]
[JsonSerializable(typeof(UpdateAvatarRequest))]
[JsonSerializable(typeof(UpdateAvatarResponse))]
[JsonSerializable(typeof(UpdateUsernameRequest))]
[JsonSerializable(typeof(UpdateUsernameResponse))]
[JsonSerializable(typeof(GetAccountPlanResponse))]
[JsonSerializable(typeof(GetClientSettingsResponse))]
[JsonSerializable(typeof(MobileAppUpdateInfo))]
[JsonSerializable(typeof(CheckIntroOfferEligibilityRequest))]
[JsonSerializable(typeof(CheckIntroOfferEligibilityResponse))]
[JsonSerializable(typeof(PromotionalOfferSignatureRequest))]
[JsonSerializable(typeof(PromotionalOfferSignatureResponse))]
[JsonSerializable(typeof(IosReceiptValidationResponse))]
[JsonSerializable(typeof(CheckAndroidIntroOfferEligibilityRequest))]
[JsonSerializable(typeof(CheckAndroidIntroOfferEligibilityResponse))]
[JsonSerializable(typeof(LinkSubscriptionRequest))]
[JsonSerializable(typeof(VerifyPurchaseRequest))]
[JsonSerializable(typeof(AndroidPurchaseValidationResponse))]
[JsonSerializable(typeof(GetCardlesResponse))]
[JsonSerializable(typeof(SubmitTeltetecAnswerRequest))]
[JsonSerializable(typeof(SubmitTeltetecResultRequest))]
[JsonSerializable(typeof(TeltetecQuiz))]
[JsonSerializable(typeof(CanPlayLeaderboardResponse))]
[JsonSerializable(typeof(CreateDrillConfigurationRequest))]
[JsonSerializable(typeof(CreateDrillConfigurationResponse))]
[JsonSerializable(typeof(UpdateDrillConfigurationRequest))]
[JsonSerializable(typeof(UpdateDrillConfigurationResponse))]
[JsonSerializable(typeof(GetDrillConfigurationResponse))]
[JsonSerializable(typeof(ChangesPage<DrillConfigurationDto>))]
[JsonSerializable(typeof(SubmitDrillHandsRequest))]
[JsonSerializable(typeof(SubmitDrillHandsResponse))]
[JsonSerializable(typeof(GetDrillHandResponse))]
[JsonSerializable(typeof(GetDrillStatsResponse))]
[JsonSerializable(typeof(ChangesPage<DrillHandHistory>))]
[JsonSerializable(typeof(DrillLeaderboardsResponse))]
[JsonSerializable(typeof(DrillLeaderboardPlayersResponse))]
[JsonSerializable(typeof(DrillLeaderboardReportHandRequest))]
[JsonSerializable(typeof(DrillLeaderboardReportHandResponse))]
[JsonSerializable(typeof(GetUsersBestLeaderboardPerformanceResponse))]
[JsonSerializable(typeof(LeaderboardPlayer))]
[JsonSerializable(typeof(List<PreflopTrainerGameFormatGroup>))]
[JsonSerializable(typeof(GetNotificationsResponse))]
[JsonSerializable(typeof(CreateNotificationRequest))]
[JsonSerializable(typeof(MarkNotificationsAsSeenRequest))]
[JsonSerializable(typeof(OnboardingQuestionnaireSnapshot))]
[JsonSerializable(typeof(StartOnboardingQuestionnaireRequest))]
[JsonSerializable(typeof(SaveOnboardingQuestionnaireAnswerRequest))]
[JsonSerializable(typeof(SubmitOnboardingQuestionnaireRequest))]
[JsonSerializable(typeof(ResolveFlopReportResponse))]
[JsonSerializable(typeof(FlopReportMetaResponse))]
[JsonSerializable(typeof(FlopReportBoardsResponse))]
[JsonSerializable(typeof(FlopReportEagerResponse))]
[JsonSerializable(typeof(FlopReportDetailResponse))]
[JsonSerializable(typeof(FlopReportHandAggResponse))]
[JsonSerializable(typeof(FlopReportCategoryTotalsResponse))]
[JsonSerializable(typeof(SimLibrariesResponse))]
[JsonSerializable(typeof(RecalcRequest))]
[JsonSerializable(typeof(RecalcProgressEvent))]
[JsonSerializable(typeof(RiverSolveInfo))]
[JsonSerializable(typeof(GetSubscriptionPlansResponseV2))]
[JsonSerializable(typeof(List<SubscriptionPromotionV2>))]
[JsonSerializable(typeof(TrialToSaleResponse))]
[JsonSerializable(typeof(CreateCheckoutSessionRequest))]
[JsonSerializable(typeof(CreateCheckoutSessionResponse))]
[JsonSerializable(typeof(CreateBillingPortalSessionResponse))]
[JsonSerializable(typeof(ChangeSubscriptionPlanRequest))]
[JsonSerializable(typeof(SubscriptionOperationRequest))]
[JsonSerializable(typeof(SubscriptionMutationResponse))]
[JsonSerializable(typeof(GetFreeUsageLimitsResponse))]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Text.Json.SourceGeneration", "10.0.15.7010")]
public partial class BelrirelApiJsonContext : JsonSerializerContext
{
    private void GetAccountPlanResponseSerializeHandler(Utf8JsonWriter writer, GetAccountPlanResponse? value)
    {
        if (value == null)
        {
            writer.WriteNullValue();
            return;
        }

        writer.WriteStartObject();
        writer.WritePropertyName(PropName_plan);
        AccountPlanV2SerializeHandler(writer, value.Plan);
        writer.WritePropertyName(PropName_subscriptionStatus);
        JsonSerializer.Serialize(writer, value.SubscriptionStatus, SubscriptionStatus);
        writer.WritePropertyName(PropName_subscriptionSource);
        JsonSerializer.Serialize(writer, value.SubscriptionSource, SubscriptionSource);
        if (value.CurrentTierId is string currentTierId)
        {
            writer.WriteString(PropName_currentTierId, currentTierId);
        }

        if (value.CurrentPeriodEndUtc is DateTime currentPeriodEndUtc)
        {
            writer.WritePropertyName(PropName_currentPeriodEndUtc);
            JsonSerializer.Serialize(writer, currentPeriodEndUtc, NullableDateTime);
        }

        writer.WriteBoolean(PropName_isSetToCancel, value.IsSetToCancel);
        if (value.PendingChange is PendingPlanChangeV2 pendingChange)
        {
            writer.WritePropertyName(PropName_pendingChange);
            PendingPlanChangeV2SerializeHandler(writer, pendingChange);
        }

        writer.WriteBoolean(PropName_canChangeFromThisPlatform, value.CanChangeFromThisPlatform);
        writer.WritePropertyName(PropName_managementProvider);
        JsonSerializer.Serialize(writer, value.ManagementProvider, PlanManagementProvider);
        writer.WritePropertyName(PropName_capabilities);
        ListPlanCapabilityUsageV2SerializeHandler(writer, value.Capabilities);
        writer.WriteEndObject();
    }

    private static JsonParameterInfoValues[] GetAccountPlanResponseCtorParamInit() => new JsonParameterInfoValues[]
    {
        new()
        {
            Name = "Plan",
            ParameterType = typeof(AccountPlanV2),
            Position = 0,
            HasDefaultValue = false,
            DefaultValue = null,
            IsNullable = false
        },
        new()
        {
            Name = "SubscriptionStatus",
            ParameterType = typeof(global::Belrirel.Api.Contracts.Account.Models.SubscriptionStatus),
            Position = 1,
            HasDefaultValue = false,
            DefaultValue = null,
            IsNullable = false
        },
        new()
        {
            Name = "SubscriptionSource",
            ParameterType = typeof(global::Belrirel.Api.Contracts.Account.Models.SubscriptionSource),
            Position = 2,
            HasDefaultValue = false,
            DefaultValue = null,
            IsNullable = false
        },
        new()
        {
            Name = "CurrentTierId",
            ParameterType = typeof(string),
            Position = 3,
            HasDefaultValue = false,
            DefaultValue = null,
            IsNullable = true
        },
        new()
        {
            Name = "CurrentPeriodEndUtc",
            ParameterType = typeof(DateTime?),
            Position = 4,
            HasDefaultValue = false,
            DefaultValue = null,
            IsNullable = true
        },
        new()
        {
            Name = "IsSetToCancel",
            ParameterType = typeof(bool),
            Position = 5,
            HasDefaultValue = false,
            DefaultValue = null,
            IsNullable = false
        },
        new()
        {
            Name = "PendingChange",
            ParameterType = typeof(PendingPlanChangeV2),
            Position = 6,
            HasDefaultValue = false,
            DefaultValue = null,
            IsNullable = true
        },
        new()
        {
            Name = "CanChangeFromThisPlatform",
            ParameterType = typeof(bool),
            Position = 7,
            HasDefaultValue = false,
            DefaultValue = null,
            IsNullable = false
        },
        new()
        {
            Name = "ManagementProvider",
            ParameterType = typeof(PlanManagementProvider),
            Position = 8,
            HasDefaultValue = false,
            DefaultValue = null,
            IsNullable = false
        },
        new()
        {
            Name = "Capabilities",
            ParameterType = typeof(List<PlanCapabilityUsageV2>),
            Position = 9,
            HasDefaultValue = false,
            DefaultValue = null,
            IsNullable = false
        }
    };
    /// <inheritdoc/>
    public JsonTypeInfo<PendingPlanChangeV2> PendingPlanChangeV2 => _PendingPlanChangeV2 ??= (JsonTypeInfo<PendingPlanChangeV2>)Options.GetTypeInfo(typeof(PendingPlanChangeV2));
    private JsonTypeInfo<PendingPlanChangeV2> Create_PendingPlanChangeV2(JsonSerializerOptions options)
    {
        if (!TryGetTypeInfoForRuntimeCustomConverter<PendingPlanChangeV2>(options, out JsonTypeInfo<PendingPlanChangeV2> jsonTypeInfo))
        {
            JsonObjectInfoValues<PendingPlanChangeV2> objectInfo = new()
            {
                ObjectCreator = null,
                ObjectWithParameterizedConstructorCreator = static args => new PendingPlanChangeV2((string?)args[0], (string?)args[1], (DateTime)args[2], (bool)args[3]),
                PropertyMetadataInitializer = _ => PendingPlanChangeV2PropInit(options),
                ConstructorParameterMetadataInitializer = PendingPlanChangeV2CtorParamInit,
                ConstructorAttributeProviderFactory = static () => typeof(PendingPlanChangeV2).GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, new[]{typeof(string), typeof(string), typeof(DateTime), typeof(bool)}),
                SerializeHandler = PendingPlanChangeV2SerializeHandler
            };

            jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
            jsonTypeInfo.NumberHandling = null;
        }

        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }
    private static JsonPropertyInfo[] PendingPlanChangeV2PropInit(JsonSerializerOptions options)
    {
        JsonPropertyInfo[] properties = new JsonPropertyInfo[4];
        JsonPropertyInfoValues<string?> info0 = new()
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(PendingPlanChangeV2),
            Converter = null,
            Getter = static obj => ((PendingPlanChangeV2)obj).PlanKey,
            Setter = static (obj, value) => throw new InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
            IgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "PlanKey",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(PendingPlanChangeV2).GetProperty("PlanKey", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, typeof(string), Type.EmptyTypes, null)
        };

        properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);
        JsonPropertyInfoValues<string?> info1 = new()
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(PendingPlanChangeV2),
            Converter = null,
            Getter = static obj => ((PendingPlanChangeV2)obj).TierId,
            Setter = static (obj, value) => throw new InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
            IgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "TierId",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(PendingPlanChangeV2).GetProperty("TierId", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, typeof(string), Type.EmptyTypes, null)
        };

        properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);
        JsonPropertyInfoValues<DateTime> info2 = new()
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(PendingPlanChangeV2),
            Converter = null,
            Getter = static obj => ((PendingPlanChangeV2)obj).EffectiveAtUtc,
            Setter = static (obj, value) => throw new InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "EffectiveAtUtc",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(PendingPlanChangeV2).GetProperty("EffectiveAtUtc", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, typeof(DateTime), Type.EmptyTypes, null)
        };

        properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);
        JsonPropertyInfoValues<bool> info3 = new()
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(PendingPlanChangeV2),
            Converter = null,
            Getter = static obj => ((PendingPlanChangeV2)obj).IsResolved,
            Setter = static (obj, value) => throw new InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "IsResolved",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(PendingPlanChangeV2).GetProperty("IsResolved", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, typeof(bool), Type.EmptyTypes, null)
        };

        properties[3] = JsonMetadataServices.CreatePropertyInfo(options, info3);
        return properties;
    }
    private void PendingPlanChangeV2SerializeHandler(Utf8JsonWriter writer, PendingPlanChangeV2? value)
    {
        if (value == null)
        {
            writer.WriteNullValue();
            return;
        }

        writer.WriteStartObject();
        if (value.PlanKey is string planKey)
        {
            writer.WriteString(PropName_planKey, planKey);
        }

        if (value.TierId is string tierId)
        {
            writer.WriteString(PropName_tierId, tierId);
        }

        writer.WriteString(PropName_effectiveAtUtc, value.EffectiveAtUtc);
        writer.WriteBoolean(PropName_isResolved, value.IsResolved);
        writer.WriteEndObject();
    }

    private static JsonParameterInfoValues[] PendingPlanChangeV2CtorParamInit() => new JsonParameterInfoValues[]
    {
        new()
        {
            Name = "PlanKey",
            ParameterType = typeof(string),
            Position = 0,
            HasDefaultValue = false,
            DefaultValue = null,
            IsNullable = true
        },
        new()
        {
            Name = "TierId",
            ParameterType = typeof(string),
            Position = 1,
            HasDefaultValue = false,
            DefaultValue = null,
            IsNullable = true
        },
        new()
        {
            Name = "EffectiveAtUtc",
            ParameterType = typeof(DateTime),
            Position = 2,
            HasDefaultValue = false,
            DefaultValue = null,
            IsNullable = false
        },
        new()
        {
            Name = "IsResolved",
            ParameterType = typeof(bool),
            Position = 3,
            HasDefaultValue = false,
            DefaultValue = null,
            IsNullable = false
        }
    };
    /// <inheritdoc/>
    public JsonTypeInfo<PlanCapabilityUsageV2> PlanCapabilityUsageV2 => _PlanCapabilityUsageV2 ??= (JsonTypeInfo<PlanCapabilityUsageV2>)Options.GetTypeInfo(typeof(PlanCapabilityUsageV2));
}

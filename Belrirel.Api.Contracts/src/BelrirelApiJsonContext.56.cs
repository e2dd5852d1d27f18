/*
 * Gives the API contract types JSON serialization metadata that the System.Text.Json source
 * generator writes at compile time, so callers can serialize and deserialize them without runtime
 * reflection. The attributes below list the root types. The generator also covers the types
 * reachable through their properties. It fills in the empty partial class with a static Default
 * instance and one typed metadata property per type, and callers pass these to JsonSerializer.
 * Every listed type reads and writes with the same web-style option set, so client and server
 * agree on property naming and case handling only while both sides use this context or matching
 * options.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Belrirel.Api.Contracts.Account;
using Belrirel.Api.Contracts.Account.Plans;
using Belrirel.Api.Contracts.App;
using Belrirel.Api.Contracts.AppStore.Models;
using Belrirel.Api.Contracts.AppUpdates;
using Belrirel.Api.Contracts.Teltetec;
using Belrirel.Api.Contracts.Teltetec.Models;
using Belrirel.Api.Contracts.Drills;
using Belrirel.Api.Contracts.Drills.Models;
using Belrirel.Api.Contracts.Notifications.Models;
using Belrirel.Api.Contracts.Onboarding.Models;
using Belrirel.Api.Contracts.Sims;
using Belrirel.Api.Contracts.Sync;
using Belrirel.Core.Solving;
using Belrirel.Api.Contracts.PlayStore;
using Belrirel.Api.Contracts.PlayStore.Models;
using Belrirel.Api.Contracts.Reports;
using Belrirel.Api.Contracts.StripePayments;
using Belrirel.Api.Contracts.UsageLimits;

namespace Belrirel.Api.Contracts
{
    // JsonSerializerDefaults.Web writes property names in camelCase. It matches incoming names
    // case-insensitively and accepts numbers quoted as strings, so a payload of {"Count":"5"}
    // still fills an int Count property. Each closed generic needs its own entry:
    // ChangesPage<DrillConfigurationDto> and ChangesPage<DrillHandHistory> are two separate
    // registrations, and the same holds for the List<> entries. A type that is neither listed nor
    // reachable from a listed type has no metadata here, and a serializer call given this context
    // fails for it instead of falling back to reflection. The plain string and Dictionary<string,
    // bool> entries let a bare string or a map of named flags be sent as a whole body. Adding a
    // new request or response type therefore means adding an attribute line here. The class body
    // stays empty because the generator writes its members into another part of this partial
    // class.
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
    [JsonSerializable(typeof(Belrirel.Api.Contracts.AppStore.CheckIntroOfferEligibilityRequest))]
    [JsonSerializable(typeof(Belrirel.Api.Contracts.AppStore.CheckIntroOfferEligibilityResponse))]
    [JsonSerializable(typeof(Belrirel.Api.Contracts.AppStore.PromotionalOfferSignatureRequest))]
    [JsonSerializable(typeof(Belrirel.Api.Contracts.AppStore.PromotionalOfferSignatureResponse))]
    [JsonSerializable(typeof(IosReceiptValidationResponse))]
    [JsonSerializable(typeof(Belrirel.Api.Contracts.PlayStore.CheckAndroidIntroOfferEligibilityRequest))]
    [JsonSerializable(typeof(Belrirel.Api.Contracts.PlayStore.CheckAndroidIntroOfferEligibilityResponse))]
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
    [JsonSerializable(typeof(Belrirel.Api.Contracts.Notifications.Models.GetNotificationsResponse))]
    [JsonSerializable(typeof(Belrirel.Api.Contracts.Notifications.Models.CreateNotificationRequest))]
    [JsonSerializable(typeof(Belrirel.Api.Contracts.Notifications.Models.MarkNotificationsAsSeenRequest))]
    [JsonSerializable(typeof(OnboardingQuestionnaireSnapshot))]
    [JsonSerializable(typeof(Belrirel.Api.Contracts.Onboarding.StartOnboardingQuestionnaireRequest))]
    [JsonSerializable(typeof(Belrirel.Api.Contracts.Onboarding.SaveOnboardingQuestionnaireAnswerRequest))]
    [JsonSerializable(typeof(Belrirel.Api.Contracts.Onboarding.SubmitOnboardingQuestionnaireRequest))]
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
    // ReSharper disable once PartialTypeWithSinglePart
    public partial class BelrirelApiJsonContext : JsonSerializerContext
    {
    }
}

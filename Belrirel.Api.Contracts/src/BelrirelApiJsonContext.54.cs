/*
 * Declares a System.Text.Json serializer context whose metadata for the API's request, response
 * and model types is produced by the source generator at compile time rather than by reflection at
 * run time. Each attribute registers one root type; the generator completes the empty partial
 * class with a JsonTypeInfo property per registered type, which callers pass to JsonSerializer
 * instead of relying on reflection. Types reached through the properties of a registered type get
 * metadata as well, so only types serialized or deserialized at the top level need their own line.
 * A type that is neither listed nor reachable has no metadata here and cannot be handled through
 * this context.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Belrirel.Api.Contracts.Account.Plans;
using Belrirel.Api.Contracts.AppStore.Models;
using Belrirel.Api.Contracts.AppUpdates;
using Belrirel.Api.Contracts.Teltetec.Models;
using Belrirel.Api.Contracts.Drills.Models;
using Belrirel.Api.Contracts.Notifications.Models;
using Belrirel.Api.Contracts.Onboarding.Models;
using Belrirel.Api.Contracts.PlayStore.Models;
using Belrirel.Api.Contracts.Reports;
using Belrirel.Api.Contracts.Sims;
using Belrirel.Api.Contracts.StripePayments;
using Belrirel.Api.Contracts.Sync;
using Belrirel.Api.Contracts.UsageLimits;
using Belrirel.Core.Solving;

namespace Belrirel.Api.Contracts
{
    [JsonSourceGenerationOptions(JsonSerializerDefaults.Web)]
    [JsonSerializable(typeof(string))]
    [JsonSerializable(typeof(Dictionary<string, bool>))]
    // Account Contracts
    [JsonSerializable(typeof(Account.GetSubscriptionStatusResponse))]
    [JsonSerializable(typeof(Account.UpdateAvatarRequest))]
    [JsonSerializable(typeof(Account.UpdateAvatarResponse))]
    [JsonSerializable(typeof(Account.UpdateUsernameRequest))]
    [JsonSerializable(typeof(Account.UpdateUsernameResponse))]
    // Account Plan Contracts
    [JsonSerializable(typeof(GetAccountPlanResponse))]
    // App Contracts
    [JsonSerializable(typeof(App.GetClientSettingsResponse))]
    // App Updates Contracts
    [JsonSerializable(typeof(MobileAppUpdateInfo))]
    // App Store Contracts
    [JsonSerializable(typeof(AppStore.CheckIntroOfferEligibilityRequest))]
    [JsonSerializable(typeof(AppStore.CheckIntroOfferEligibilityResponse))]
    [JsonSerializable(typeof(AppStore.PromotionalOfferSignatureRequest))]
    [JsonSerializable(typeof(AppStore.PromotionalOfferSignatureResponse))]
    [JsonSerializable(typeof(IosReceiptValidationResponse))]
    // Play Store Contracts
    [JsonSerializable(typeof(PlayStore.CheckAndroidIntroOfferEligibilityRequest))]
    [JsonSerializable(typeof(PlayStore.CheckAndroidIntroOfferEligibilityResponse))]
    [JsonSerializable(typeof(PlayStore.LinkSubscriptionRequest))]
    [JsonSerializable(typeof(PlayStore.VerifyPurchaseRequest))]
    [JsonSerializable(typeof(AndroidPurchaseValidationResponse))]
    // Teltetec Contracts
    [JsonSerializable(typeof(Teltetec.GetCardlesResponse))]
    [JsonSerializable(typeof(Teltetec.SubmitTeltetecAnswerRequest))]
    [JsonSerializable(typeof(Teltetec.SubmitTeltetecResultRequest))]
    [JsonSerializable(typeof(TeltetecQuiz))]
    // Drills Contracts
    [JsonSerializable(typeof(Drills.CanPlayLeaderboardResponse))]
    [JsonSerializable(typeof(Drills.CreateDrillConfigurationRequest))]
    [JsonSerializable(typeof(Drills.CreateDrillConfigurationResponse))]
    [JsonSerializable(typeof(Drills.UpdateDrillConfigurationRequest))]
    [JsonSerializable(typeof(Drills.UpdateDrillConfigurationResponse))]
    [JsonSerializable(typeof(Drills.GetDrillConfigurationResponse))]
    [JsonSerializable(typeof(ChangesPage<DrillConfigurationDto>))]
    [JsonSerializable(typeof(Drills.SubmitDrillHandsRequest))]
    [JsonSerializable(typeof(Drills.SubmitDrillHandsResponse))]
    [JsonSerializable(typeof(Drills.GetDrillHandResponse))]
    [JsonSerializable(typeof(Drills.GetDrillStatsResponse))]
    [JsonSerializable(typeof(ChangesPage<DrillHandHistory>))]
    [JsonSerializable(typeof(Drills.DrillLeaderboardsResponse))]
    [JsonSerializable(typeof(Drills.DrillLeaderboardPlayersResponse))]
    [JsonSerializable(typeof(Drills.DrillLeaderboardReportHandRequest))]
    [JsonSerializable(typeof(Drills.DrillLeaderboardReportHandResponse))]
    [JsonSerializable(typeof(Drills.GetUsersBestLeaderboardPerformanceResponse))]
    [JsonSerializable(typeof(LeaderboardPlayer))]
    [JsonSerializable(typeof(List<PreflopTrainerGameFormatGroup>))]
    // Notifications Contracts
    [JsonSerializable(typeof(GetNotificationsResponse))]
    [JsonSerializable(typeof(CreateNotificationRequest))]
    [JsonSerializable(typeof(MarkNotificationsAsSeenRequest))]
    // Onboarding Contracts
    [JsonSerializable(typeof(OnboardingQuestionnaireSnapshot))]
    [JsonSerializable(typeof(Onboarding.StartOnboardingQuestionnaireRequest))]
    [JsonSerializable(typeof(Onboarding.SaveOnboardingQuestionnaireAnswerRequest))]
    [JsonSerializable(typeof(Onboarding.SubmitOnboardingQuestionnaireRequest))]
    // Reports Contracts
    [JsonSerializable(typeof(ResolveFlopReportResponse))]
    [JsonSerializable(typeof(FlopReportMetaResponse))]
    [JsonSerializable(typeof(FlopReportBoardsResponse))]
    [JsonSerializable(typeof(FlopReportEagerResponse))]
    [JsonSerializable(typeof(FlopReportDetailResponse))]
    [JsonSerializable(typeof(FlopReportHandAggResponse))]
    [JsonSerializable(typeof(FlopReportCategoryTotalsResponse))]
    // Sims Contracts
    [JsonSerializable(typeof(SimLibrariesResponse))]
    [JsonSerializable(typeof(RecalcRequest))]
    [JsonSerializable(typeof(RecalcProgressEvent))]
    [JsonSerializable(typeof(RiverSolveInfo))]
    // Stripe Payments Contracts
    [JsonSerializable(typeof(GetSubscriptionPlansResponseV2))]
    [JsonSerializable(typeof(List<SubscriptionPromotionV2>))]
    [JsonSerializable(typeof(TrialToSaleResponse))]
    [JsonSerializable(typeof(CreateCheckoutSessionRequest))]
    [JsonSerializable(typeof(CreateCheckoutSessionResponse))]
    [JsonSerializable(typeof(CreateBillingPortalSessionResponse))]
    [JsonSerializable(typeof(ChangeSubscriptionPlanRequest))]
    [JsonSerializable(typeof(SubscriptionOperationRequest))]
    [JsonSerializable(typeof(SubscriptionMutationResponse))]
    // Usage Limits Contracts
    [JsonSerializable(typeof(GetFreeUsageLimitsResponse))]
    public partial class BelrirelApiJsonContext : JsonSerializerContext
    {
    }
}

/*
 * Declares the System.Text.Json source-generation context for the API contracts. At build time the
 * source generator reads the attributes on this partial class. It emits serialization metadata for
 * each listed request, response and model type, and for the types reachable through their
 * properties, such as DrillStatsSummary inside GetDrillStatsResponse. Passing this context, or one
 * of its generated type-info properties, to JsonSerializer lets those types be read and written
 * without reflection-built metadata. All of them share the one set of options chosen here. A new
 * contract type has to be listed here, or be reachable from a listed type, before it can go
 * through this context.
 */
using Belrirel.Api.Contracts.Account;
using Belrirel.Api.Contracts.Account.Plans;
using Belrirel.Api.Contracts.App;
using Belrirel.Api.Contracts.AppStore;
using Belrirel.Api.Contracts.AppUpdates;
using Belrirel.Api.Contracts.AppStore.Models;
using Belrirel.Api.Contracts.PlayStore;
using Belrirel.Api.Contracts.PlayStore.Models;
using Belrirel.Api.Contracts.Teltetec;
using Belrirel.Api.Contracts.Teltetec.Models;
using Belrirel.Api.Contracts.Drills;
using Belrirel.Api.Contracts.Drills.Models;
using Belrirel.Api.Contracts.Notifications.Models;
using Belrirel.Api.Contracts.Reports;
using Belrirel.Api.Contracts.StripePayments;
using Belrirel.Api.Contracts.Sims;
using Belrirel.Api.Contracts.Onboarding;
using Belrirel.Api.Contracts.Onboarding.Models;
using Belrirel.Api.Contracts.UsageLimits;
using Belrirel.Api.Contracts.Sync;
using Belrirel.Core.Solving;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Belrirel.Api.Contracts
{
  // The Web defaults give camelCase property names, case-insensitive name matching on read, and
  // numbers accepted from JSON strings. So CreateDrillConfigurationRequest.ClientConfigId is
  // written as clientConfigId and still binds if a client sends ClientConfigId. Closed generic
  // types such as ChangesPage<DrillConfigurationDto>, ChangesPage<DrillHandHistory> and
  // List<SubscriptionPromotionV2> are each listed on their own, because metadata is generated only
  // for the exact types named or reached. A type that is neither listed nor reachable has no
  // metadata here, so serializing it through this context fails at run time.
  [JsonSourceGenerationOptions(JsonSerializerDefaults.Web)]
  // BCL types
  [JsonSerializable(typeof(string))]
  [JsonSerializable(typeof(Dictionary<string, bool>))]
  // V1 types (Account)
  [JsonSerializable(typeof(GetSubscriptionStatusResponse))]
  [JsonSerializable(typeof(UpdateAvatarRequest))]
  [JsonSerializable(typeof(UpdateAvatarResponse))]
  [JsonSerializable(typeof(UpdateUsernameRequest))]
  [JsonSerializable(typeof(UpdateUsernameResponse))]
  // V1 types (Account/Plans)
  [JsonSerializable(typeof(GetAccountPlanResponse))]
  // V1 types (App)
  [JsonSerializable(typeof(GetClientSettingsResponse))]
  // V1 types (AppUpdates)
  [JsonSerializable(typeof(MobileAppUpdateInfo))]
  // V1 types (AppStore)
  [JsonSerializable(typeof(CheckIntroOfferEligibilityRequest))]
  [JsonSerializable(typeof(CheckIntroOfferEligibilityResponse))]
  [JsonSerializable(typeof(PromotionalOfferSignatureRequest))]
  [JsonSerializable(typeof(PromotionalOfferSignatureResponse))]
  // V1 types (AppStore/Models)
  [JsonSerializable(typeof(IosReceiptValidationResponse))]
  // V1 types (PlayStore)
  [JsonSerializable(typeof(CheckAndroidIntroOfferEligibilityRequest))]
  [JsonSerializable(typeof(CheckAndroidIntroOfferEligibilityResponse))]
  [JsonSerializable(typeof(LinkSubscriptionRequest))]
  [JsonSerializable(typeof(VerifyPurchaseRequest))]
  // V1 types (PlayStore/Models)
  [JsonSerializable(typeof(AndroidPurchaseValidationResponse))]
  // V1 types (Teltetec)
  [JsonSerializable(typeof(GetCardlesResponse))]
  [JsonSerializable(typeof(SubmitTeltetecAnswerRequest))]
  [JsonSerializable(typeof(SubmitTeltetecResultRequest))]
  // V1 types (Teltetec/Models)
  [JsonSerializable(typeof(TeltetecQuiz))]
  // V1 types (Drills)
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
  // V1 types (Drills/Models)
  [JsonSerializable(typeof(LeaderboardPlayer))]
  [JsonSerializable(typeof(List<Belrirel.Api.Contracts.Drills.Models.PreflopTrainerGameFormatGroup>))]
  // V1 types (Notifications/Models)
  [JsonSerializable(typeof(GetNotificationsResponse))]
  [JsonSerializable(typeof(CreateNotificationRequest))]
  [JsonSerializable(typeof(MarkNotificationsAsSeenRequest))]
  // V1 types (Onboarding/Models)
  [JsonSerializable(typeof(OnboardingQuestionnaireSnapshot))]
  // V1 types (Onboarding)
  [JsonSerializable(typeof(StartOnboardingQuestionnaireRequest))]
  [JsonSerializable(typeof(SaveOnboardingQuestionnaireAnswerRequest))]
  [JsonSerializable(typeof(SubmitOnboardingQuestionnaireRequest))]
  // V1 types (Reports)
  [JsonSerializable(typeof(ResolveFlopReportResponse))]
  [JsonSerializable(typeof(FlopReportMetaResponse))]
  [JsonSerializable(typeof(FlopReportBoardsResponse))]
  [JsonSerializable(typeof(FlopReportEagerResponse))]
  [JsonSerializable(typeof(FlopReportDetailResponse))]
  [JsonSerializable(typeof(FlopReportHandAggResponse))]
  [JsonSerializable(typeof(FlopReportCategoryTotalsResponse))]
  // V1 types (Sims)
  [JsonSerializable(typeof(SimLibrariesResponse))]
  [JsonSerializable(typeof(RecalcRequest))]
  [JsonSerializable(typeof(RecalcProgressEvent))]
  [JsonSerializable(typeof(RiverSolveInfo))]
  // V2 types (StripePayments)
  [JsonSerializable(typeof(GetSubscriptionPlansResponseV2))]
  [JsonSerializable(typeof(List<SubscriptionPromotionV2>))]
  [JsonSerializable(typeof(TrialToSaleResponse))]
  [JsonSerializable(typeof(CreateCheckoutSessionRequest))]
  [JsonSerializable(typeof(CreateCheckoutSessionResponse))]
  [JsonSerializable(typeof(CreateBillingPortalSessionResponse))]
  [JsonSerializable(typeof(ChangeSubscriptionPlanRequest))]
  [JsonSerializable(typeof(SubscriptionOperationRequest))]
  [JsonSerializable(typeof(SubscriptionMutationResponse))]
  // V1 types (UsageLimits)
  [JsonSerializable(typeof(GetFreeUsageLimitsResponse))]
  public partial class BelrirelApiJsonContext : JsonSerializerContext
  {
  }
}

/*
 * Compile-time System.Text.Json metadata for the API's request and response types, so serializing
 * them needs no runtime reflection. The source generator reads the attributes on the partial class
 * below and fills in the rest of the class. Callers pass this context, or one of its per-type
 * properties, to JsonSerializer, and that call then uses the generated code. A type listed here
 * also pulls in the types it contains, such as nested models and list elements. A top-level type
 * that is not listed has no metadata in this context.
 */
namespace Belrirel.Api.Contracts;

using Belrirel.Api.Contracts.Drills.Models;
using System.Text.Json;
using System.Text.Json.Serialization;

// All attributes in this stack apply to the one class, so the options attribute can sit among the
// type entries. Web defaults make property-name matching case-insensitive when reading. The
// explicit snake_case policy replaces their camelCase naming, so a property named ExpiresAt would
// be written and read as expires_at. Output has no indentation or line breaks. Each closed generic
// needs its own entry: ChangesPage is listed once for DrillConfigurationDto and once for
// DrillHandHistory, and a page of any other item type would need another line. Bare string and the
// string-to-bool dictionary are registered so they can be serialized directly as top-level values.
[JsonSerializable(typeof(string))]
[JsonSerializable(typeof(Dictionary<string, bool>))]
[JsonSourceGenerationOptions(
    JsonSerializerDefaults.Web,
    PropertyNamingPolicy = JsonKnownNamingPolicy.SnakeCaseLower,
    WriteIndented = false)]

// Account Features
[JsonSerializable(typeof(Account.GetSubscriptionStatusResponse))]
[JsonSerializable(typeof(Account.UpdateAvatarRequest))]
[JsonSerializable(typeof(Account.UpdateAvatarResponse))]
[JsonSerializable(typeof(Account.UpdateUsernameRequest))]
[JsonSerializable(typeof(Account.UpdateUsernameResponse))]
[JsonSerializable(typeof(Account.Plans.GetAccountPlanResponse))]

// App Features
[JsonSerializable(typeof(App.GetClientSettingsResponse))]

// App Updates Features
[JsonSerializable(typeof(AppUpdates.MobileAppUpdateInfo))]

// App Store Features
[JsonSerializable(typeof(AppStore.CheckIntroOfferEligibilityRequest))]
[JsonSerializable(typeof(AppStore.CheckIntroOfferEligibilityResponse))]
[JsonSerializable(typeof(AppStore.PromotionalOfferSignatureRequest))]
[JsonSerializable(typeof(AppStore.PromotionalOfferSignatureResponse))]
[JsonSerializable(typeof(global::Belrirel.Api.Contracts.AppStore.Models.IosReceiptValidationResponse))]

// Play Store Features
[JsonSerializable(typeof(PlayStore.CheckAndroidIntroOfferEligibilityRequest))]
[JsonSerializable(typeof(PlayStore.CheckAndroidIntroOfferEligibilityResponse))]
[JsonSerializable(typeof(PlayStore.LinkSubscriptionRequest))]
[JsonSerializable(typeof(PlayStore.VerifyPurchaseRequest))]
[JsonSerializable(typeof(global::Belrirel.Api.Contracts.PlayStore.Models.AndroidPurchaseValidationResponse))]

// Teltetec Features
[JsonSerializable(typeof(Teltetec.GetCardlesResponse))]
[JsonSerializable(typeof(Teltetec.SubmitTeltetecAnswerRequest))]
[JsonSerializable(typeof(Teltetec.SubmitTeltetecResultRequest))]
[JsonSerializable(typeof(Teltetec.Models.TeltetecQuiz))]

// Drill Features
[JsonSerializable(typeof(Drills.CanPlayLeaderboardResponse))]
[JsonSerializable(typeof(Drills.CreateDrillConfigurationRequest))]
[JsonSerializable(typeof(Drills.CreateDrillConfigurationResponse))]
[JsonSerializable(typeof(Drills.UpdateDrillConfigurationRequest))]
[JsonSerializable(typeof(Drills.UpdateDrillConfigurationResponse))]
[JsonSerializable(typeof(Drills.GetDrillConfigurationResponse))]
[JsonSerializable(typeof(Sync.ChangesPage<Drills.Models.DrillConfigurationDto>))]
[JsonSerializable(typeof(Drills.SubmitDrillHandsRequest))]
[JsonSerializable(typeof(Drills.SubmitDrillHandsResponse))]
[JsonSerializable(typeof(Drills.GetDrillHandResponse))]
[JsonSerializable(typeof(Drills.GetDrillStatsResponse))]
[JsonSerializable(typeof(Sync.ChangesPage<Drills.Models.DrillHandHistory>))]
[JsonSerializable(typeof(Drills.DrillLeaderboardsResponse))]
[JsonSerializable(typeof(Drills.DrillLeaderboardPlayersResponse))]
[JsonSerializable(typeof(Drills.DrillLeaderboardReportHandRequest))]
[JsonSerializable(typeof(Drills.DrillLeaderboardReportHandResponse))]
[JsonSerializable(typeof(Drills.GetUsersBestLeaderboardPerformanceResponse))]
[JsonSerializable(typeof(Drills.Models.LeaderboardPlayer))]
[JsonSerializable(typeof(List<Drills.Models.PreflopTrainerGameFormatGroup>))]

// Notification Features
[JsonSerializable(typeof(Notifications.Models.GetNotificationsResponse))]
[JsonSerializable(typeof(Notifications.Models.CreateNotificationRequest))]
[JsonSerializable(typeof(Notifications.Models.MarkNotificationsAsSeenRequest))]

// Onboarding/Questionnaire Features
[JsonSerializable(typeof(Onboarding.Models.OnboardingQuestionnaireSnapshot))]
[JsonSerializable(typeof(Onboarding.StartOnboardingQuestionnaireRequest))]
[JsonSerializable(typeof(Onboarding.SaveOnboardingQuestionnaireAnswerRequest))]
[JsonSerializable(typeof(Onboarding.SubmitOnboardingQuestionnaireRequest))]

// Report Features
[JsonSerializable(typeof(Reports.ResolveFlopReportResponse))]
[JsonSerializable(typeof(Reports.FlopReportMetaResponse))]
[JsonSerializable(typeof(Reports.FlopReportBoardsResponse))]
[JsonSerializable(typeof(Reports.FlopReportEagerResponse))]
[JsonSerializable(typeof(Reports.FlopReportDetailResponse))]
[JsonSerializable(typeof(Reports.FlopReportHandAggResponse))]
[JsonSerializable(typeof(Reports.FlopReportCategoryTotalsResponse))]

// Sims (libraries + background recalc)
[JsonSerializable(typeof(Sims.SimLibrariesResponse))]
[JsonSerializable(typeof(Sims.RecalcRequest))]
[JsonSerializable(typeof(Sims.RecalcProgressEvent))]
[JsonSerializable(typeof(Belrirel.Core.Solving.RiverSolveInfo))]

// Stripe Payment Features
[JsonSerializable(typeof(StripePayments.GetSubscriptionPlansResponseV2))]
[JsonSerializable(typeof(List<StripePayments.SubscriptionPromotionV2>))]
[JsonSerializable(typeof(StripePayments.TrialToSaleResponse))]
[JsonSerializable(typeof(StripePayments.CreateCheckoutSessionRequest))]
[JsonSerializable(typeof(StripePayments.CreateCheckoutSessionResponse))]
[JsonSerializable(typeof(StripePayments.CreateBillingPortalSessionResponse))]
[JsonSerializable(typeof(StripePayments.ChangeSubscriptionPlanRequest))]
[JsonSerializable(typeof(StripePayments.SubscriptionOperationRequest))]
[JsonSerializable(typeof(StripePayments.SubscriptionMutationResponse))]

// Usage Limits Features
[JsonSerializable(typeof(UsageLimits.GetFreeUsageLimitsResponse))]
public partial class BelrirelApiJsonContext : JsonSerializerContext
{
}

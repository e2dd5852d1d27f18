using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Belrirel.Api.Contracts;

// Source-generated System.Text.Json context covering the API contract DTOs.
// Uses the web defaults (camelCase property names, case-insensitive reads).
[JsonSourceGenerationOptions(JsonSerializerDefaults.Web)]
[JsonSerializable(typeof(string))]
[JsonSerializable(typeof(Dictionary<string, bool>))]
// Account
[JsonSerializable(typeof(Account.GetSubscriptionStatusResponse))]
[JsonSerializable(typeof(Account.UpdateAvatarRequest))]
[JsonSerializable(typeof(Account.UpdateAvatarResponse))]
[JsonSerializable(typeof(Account.UpdateUsernameRequest))]
[JsonSerializable(typeof(Account.UpdateUsernameResponse))]
[JsonSerializable(typeof(Account.Plans.GetAccountPlanResponse))]
// App
[JsonSerializable(typeof(App.GetClientSettingsResponse))]
[JsonSerializable(typeof(AppUpdates.MobileAppUpdateInfo))]
// AppStore (Apple IAP)
[JsonSerializable(typeof(AppStore.CheckIntroOfferEligibilityRequest))]
[JsonSerializable(typeof(AppStore.CheckIntroOfferEligibilityResponse))]
[JsonSerializable(typeof(AppStore.PromotionalOfferSignatureRequest))]
[JsonSerializable(typeof(AppStore.PromotionalOfferSignatureResponse))]
[JsonSerializable(typeof(AppStore.Models.IosReceiptValidationResponse))]
// PlayStore (Google IAP)
[JsonSerializable(typeof(PlayStore.CheckAndroidIntroOfferEligibilityRequest))]
[JsonSerializable(typeof(PlayStore.CheckAndroidIntroOfferEligibilityResponse))]
[JsonSerializable(typeof(PlayStore.LinkSubscriptionRequest))]
[JsonSerializable(typeof(PlayStore.VerifyPurchaseRequest))]
[JsonSerializable(typeof(PlayStore.Models.AndroidPurchaseValidationResponse))]
// Teltetec
[JsonSerializable(typeof(Teltetec.GetCardlesResponse))]
[JsonSerializable(typeof(Teltetec.SubmitTeltetecAnswerRequest))]
[JsonSerializable(typeof(Teltetec.SubmitTeltetecResultRequest))]
[JsonSerializable(typeof(Teltetec.Models.TeltetecQuiz))]
// Drills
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
// Notifications
[JsonSerializable(typeof(Notifications.Models.GetNotificationsResponse))]
[JsonSerializable(typeof(Notifications.Models.CreateNotificationRequest))]
[JsonSerializable(typeof(Notifications.Models.MarkNotificationsAsSeenRequest))]
// Onboarding
[JsonSerializable(typeof(Onboarding.Models.OnboardingQuestionnaireSnapshot))]
[JsonSerializable(typeof(Onboarding.StartOnboardingQuestionnaireRequest))]
[JsonSerializable(typeof(Onboarding.SaveOnboardingQuestionnaireAnswerRequest))]
[JsonSerializable(typeof(Onboarding.SubmitOnboardingQuestionnaireRequest))]
// Reports
[JsonSerializable(typeof(Reports.ResolveFlopReportResponse))]
[JsonSerializable(typeof(Reports.FlopReportMetaResponse))]
[JsonSerializable(typeof(Reports.FlopReportBoardsResponse))]
[JsonSerializable(typeof(Reports.FlopReportEagerResponse))]
[JsonSerializable(typeof(Reports.FlopReportDetailResponse))]
[JsonSerializable(typeof(Reports.FlopReportHandAggResponse))]
[JsonSerializable(typeof(Reports.FlopReportCategoryTotalsResponse))]
// Sims
[JsonSerializable(typeof(Sims.SimLibrariesResponse))]
[JsonSerializable(typeof(Sims.RecalcRequest))]
[JsonSerializable(typeof(Sims.RecalcProgressEvent))]
[JsonSerializable(typeof(Belrirel.Core.Solving.RiverSolveInfo))]
// StripePayments (V2 subscription + checkout surface)
[JsonSerializable(typeof(StripePayments.GetSubscriptionPlansResponseV2))]
[JsonSerializable(typeof(List<StripePayments.SubscriptionPromotionV2>))]
[JsonSerializable(typeof(StripePayments.TrialToSaleResponse))]
[JsonSerializable(typeof(StripePayments.CreateCheckoutSessionRequest))]
[JsonSerializable(typeof(StripePayments.CreateCheckoutSessionResponse))]
[JsonSerializable(typeof(StripePayments.CreateBillingPortalSessionResponse))]
[JsonSerializable(typeof(StripePayments.ChangeSubscriptionPlanRequest))]
[JsonSerializable(typeof(StripePayments.SubscriptionOperationRequest))]
[JsonSerializable(typeof(StripePayments.SubscriptionMutationResponse))]
// UsageLimits
[JsonSerializable(typeof(UsageLimits.GetFreeUsageLimitsResponse))]
public partial class BelrirelApiJsonContext : JsonSerializerContext {}

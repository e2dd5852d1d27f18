using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

// Account
using Belrirel.Api.Contracts.Account;

// Onboarding
using Belrirel.Api.Contracts.Onboarding;
using Belrirel.Api.Contracts.Onboarding.Models;

using Version = System.Version;

namespace Belrirel.Api.Contracts;

//
// SOURCE GENERATION CONTEXT
//
// SUMMARY
// This source generates prop name to string for each object we want to serialize.
//
// We will also generate property, and class factory functions.
//
// ERRORS
// If not all your class types are serialized in this, then you will get unknown type exceptions.
//
[JsonSourceGenerationOptions(JsonSerializerDefaults.Web)]
[JsonSerializable(typeof(string))]

// Draw Lucky
[JsonSerializable(typeof(Dictionary<string, bool>))]

// Account
[JsonSerializable(typeof(GetSubscriptionStatusResponse))]
[JsonSerializable(typeof(UpdateAvatarRequest))]
[JsonSerializable(typeof(UpdateAvatarResponse))]
[JsonSerializable(typeof(UpdateUsernameRequest))]
[JsonSerializable(typeof(UpdateUsernameResponse))]
[JsonSerializable(typeof(Account.Plans.GetAccountPlanResponse))]

// App
[JsonSerializable(typeof(App.GetClientSettingsResponse))]

// App Updates
[JsonSerializable(typeof(AppUpdates.MobileAppUpdateInfo))]

// App Store
[JsonSerializable(typeof(AppStore.CheckIntroOfferEligibilityRequest))]
[JsonSerializable(typeof(AppStore.CheckIntroOfferEligibilityResponse))]
[JsonSerializable(typeof(AppStore.PromotionalOfferSignatureRequest))]
[JsonSerializable(typeof(AppStore.PromotionalOfferSignatureResponse))]
[JsonSerializable(typeof(AppStore.Models.IosReceiptValidationResponse))]

// Play Store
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

// Drill Quiz History
[JsonSerializable(typeof(Sync.ChangesPage<Drills.Models.DrillHandHistory>))]

// Leaderboards
[JsonSerializable(typeof(Drills.DrillLeaderboardsResponse))]
[JsonSerializable(typeof(Drills.DrillLeaderboardPlayersResponse))]
[JsonSerializable(typeof(Drills.DrillLeaderboardReportHandRequest))]
[JsonSerializable(typeof(Drills.DrillLeaderboardReportHandResponse))]
[JsonSerializable(typeof(Drills.GetUsersBestLeaderboardPerformanceResponse))]
[JsonSerializable(typeof(Drills.Models.LeaderboardPlayer))]

// Preflop Trainer Stats
[JsonSerializable(typeof(List<Drills.Models.PreflopTrainerGameFormatGroup>))]

// Notificaitons
[JsonSerializable(typeof(Notifications.Models.GetNotificationsResponse))]
[JsonSerializable(typeof(Notifications.Models.CreateNotificationRequest))]
[JsonSerializable(typeof(Notifications.Models.MarkNotificationsAsSeenRequest))]

// Onboarding
[JsonSerializable(typeof(OnboardingQuestionnaireSnapshot))]
[JsonSerializable(typeof(StartOnboardingQuestionnaireRequest))]
[JsonSerializable(typeof(SaveOnboardingQuestionnaireAnswerRequest))]
[JsonSerializable(typeof(SubmitOnboardingQuestionnaireRequest))]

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

// Solver results (serialized inside SimLibrariesResponse.ResultJson)
[JsonSerializable(typeof(Belrirel.Core.Solving.RiverSolveInfo))]

// Stripe
[JsonSerializable(typeof(StripePayments.GetSubscriptionPlansResponseV2))]
[JsonSerializable(typeof(List<StripePayments.SubscriptionPromotionV2>))]
[JsonSerializable(typeof(StripePayments.TrialToSaleResponse))]

// Stripe Payments
[JsonSerializable(typeof(StripePayments.CreateCheckoutSessionRequest))]
[JsonSerializable(typeof(StripePayments.CreateCheckoutSessionResponse))]
[JsonSerializable(typeof(StripePayments.CreateBillingPortalSessionResponse))]
[JsonSerializable(typeof(StripePayments.ChangeSubscriptionPlanRequest))]
[JsonSerializable(typeof(StripePayments.SubscriptionOperationRequest))]
[JsonSerializable(typeof(StripePayments.SubscriptionMutationResponse))]

// Usage limits
[JsonSerializable(typeof(UsageLimits.GetFreeUsageLimitsResponse))]

public partial class BelrirelApiJsonContext : JsonSerializerContext
{
}

/*
 * Declares a System.Text.Json source-generation context. The .NET source generator fills in the
 * rest of the partial class with serialization metadata for each type named in the attributes
 * below, and for the types reachable through their properties. Callers can then serialize and
 * deserialize these request and response shapes through this context without reflection-based
 * metadata. The registered types cover account, app stores, quizzes, drills, notifications,
 * onboarding, reports, sims, Stripe payments and usage limits, plus a few root types that are not
 * classes of their own. A type that is neither listed nor reachable from a listed type gets no
 * generated metadata, so no accessor for it appears on the context.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Belrirel.Api.Contracts;

// Web defaults write property names in camelCase, match property names without regard to case when
// reading, and accept numbers given as quoted strings. The setting applies to every listed type at
// once, so changing it changes the JSON shape of all these contracts together. Generic roots must
// be registered once per closed type argument, which is why ChangesPage appears separately for
// DrillConfigurationDto and DrillHandHistory. The List and Dictionary entries give those
// collections their own generated metadata so they can be serialized as top-level payloads.
[JsonSourceGenerationOptions(JsonSerializerDefaults.Web)]
// Primitives
[JsonSerializable(typeof(string))]
[JsonSerializable(typeof(Dictionary<string, bool>))]

// Requests
[JsonSerializable(typeof(Belrirel.Api.Contracts.Account.GetSubscriptionStatusResponse))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Account.UpdateAvatarRequest))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Account.UpdateAvatarResponse))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Account.UpdateUsernameRequest))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Account.UpdateUsernameResponse))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Account.Plans.GetAccountPlanResponse))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.App.GetClientSettingsResponse))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.AppUpdates.MobileAppUpdateInfo))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.AppStore.CheckIntroOfferEligibilityRequest))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.AppStore.CheckIntroOfferEligibilityResponse))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.AppStore.PromotionalOfferSignatureRequest))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.AppStore.PromotionalOfferSignatureResponse))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.AppStore.Models.IosReceiptValidationResponse))]

[JsonSerializable(typeof(Belrirel.Api.Contracts.PlayStore.CheckAndroidIntroOfferEligibilityRequest))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.PlayStore.CheckAndroidIntroOfferEligibilityResponse))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.PlayStore.LinkSubscriptionRequest))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.PlayStore.VerifyPurchaseRequest))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.PlayStore.Models.AndroidPurchaseValidationResponse))]

[JsonSerializable(typeof(Belrirel.Api.Contracts.Teltetec.GetCardlesResponse))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Teltetec.SubmitTeltetecAnswerRequest))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Teltetec.SubmitTeltetecResultRequest))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Teltetec.Models.TeltetecQuiz))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Drills.CanPlayLeaderboardResponse))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Drills.CreateDrillConfigurationRequest))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Drills.CreateDrillConfigurationResponse))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Drills.UpdateDrillConfigurationRequest))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Drills.UpdateDrillConfigurationResponse))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Drills.GetDrillConfigurationResponse))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Sync.ChangesPage<Belrirel.Api.Contracts.Drills.Models.DrillConfigurationDto>))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Drills.SubmitDrillHandsRequest))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Drills.SubmitDrillHandsResponse))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Drills.GetDrillHandResponse))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Drills.GetDrillStatsResponse))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Sync.ChangesPage<Belrirel.Api.Contracts.Drills.Models.DrillHandHistory>))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Drills.DrillLeaderboardsResponse))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Drills.DrillLeaderboardPlayersResponse))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Drills.DrillLeaderboardReportHandRequest))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Drills.DrillLeaderboardReportHandResponse))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Drills.GetUsersBestLeaderboardPerformanceResponse))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Drills.Models.LeaderboardPlayer))]
[JsonSerializable(typeof(List<Belrirel.Api.Contracts.Drills.Models.PreflopTrainerGameFormatGroup>))]

[JsonSerializable(typeof(Belrirel.Api.Contracts.Notifications.Models.GetNotificationsResponse))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Notifications.Models.CreateNotificationRequest))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Notifications.Models.MarkNotificationsAsSeenRequest))]

[JsonSerializable(typeof(Belrirel.Api.Contracts.Onboarding.Models.OnboardingQuestionnaireSnapshot))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Onboarding.StartOnboardingQuestionnaireRequest))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Onboarding.SaveOnboardingQuestionnaireAnswerRequest))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Onboarding.SubmitOnboardingQuestionnaireRequest))]

[JsonSerializable(typeof(Belrirel.Api.Contracts.Reports.ResolveFlopReportResponse))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Reports.FlopReportMetaResponse))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Reports.FlopReportBoardsResponse))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Reports.FlopReportEagerResponse))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Reports.FlopReportDetailResponse))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Reports.FlopReportHandAggResponse))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Reports.FlopReportCategoryTotalsResponse))]

[JsonSerializable(typeof(Belrirel.Api.Contracts.Sims.SimLibrariesResponse))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Sims.RecalcRequest))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Sims.RecalcProgressEvent))]
[JsonSerializable(typeof(Belrirel.Core.Solving.RiverSolveInfo))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.StripePayments.GetSubscriptionPlansResponseV2))]
[JsonSerializable(typeof(List<Belrirel.Api.Contracts.StripePayments.SubscriptionPromotionV2>))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.StripePayments.TrialToSaleResponse))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.StripePayments.CreateCheckoutSessionRequest))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.StripePayments.CreateCheckoutSessionResponse))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.StripePayments.CreateBillingPortalSessionResponse))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.StripePayments.ChangeSubscriptionPlanRequest))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.StripePayments.SubscriptionOperationRequest))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.StripePayments.SubscriptionMutationResponse))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.UsageLimits.GetFreeUsageLimitsResponse))]

public partial class BelrirelApiJsonContext : JsonSerializerContext
{
}

/*
 * Declares a System.Text.Json source-generated serializer context, so JSON metadata for the listed
 * API request, response and model types is produced at compile time instead of through runtime
 * reflection. Each JsonSerializable attribute registers one type as a root, and the generator also
 * emits metadata for the property types reachable from it. The class body is empty because the
 * generator supplies the other half of the partial class, including its static Default instance
 * and one typed property per registered type. Callers pass this context, or one of those typed
 * properties, to JsonSerializer so that only registered shapes are handled.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Belrirel.Api.Contracts;

// JsonSerializerDefaults.Web sets the behavior for every listed type. Property names are written
// in camelCase, incoming names match case-insensitively, and numbers may also be read from quoted
// strings. Generic types are registered one closed form at a time, as with the two
// Sync.ChangesPage entries, so a ChangesPage over another item type, or a bare List of some other
// element, needs its own attribute before it can go through this context. Adding a contract type
// therefore means adding an attribute here. Otherwise this context has no metadata for it, and it
// cannot be serialized through the context.
[JsonSourceGenerationOptions(JsonSerializerDefaults.Web)]
[JsonSerializable(typeof(string))]
[JsonSerializable(typeof(Dictionary<string, bool>))]
[JsonSerializable(typeof(Account.GetSubscriptionStatusResponse))]
[JsonSerializable(typeof(Account.UpdateAvatarRequest))]
[JsonSerializable(typeof(Account.UpdateAvatarResponse))]
[JsonSerializable(typeof(Account.UpdateUsernameRequest))]
[JsonSerializable(typeof(Account.UpdateUsernameResponse))]

// Account Plans types
[JsonSerializable(typeof(Account.Plans.GetAccountPlanResponse))]

// App types
[JsonSerializable(typeof(App.GetClientSettingsResponse))]

// AppUpdates types
[JsonSerializable(typeof(AppUpdates.MobileAppUpdateInfo))]

// AppStore types (iOS in-app purchase validation)
[JsonSerializable(typeof(AppStore.CheckIntroOfferEligibilityRequest))]
[JsonSerializable(typeof(AppStore.CheckIntroOfferEligibilityResponse))]
[JsonSerializable(typeof(AppStore.PromotionalOfferSignatureRequest))]
[JsonSerializable(typeof(AppStore.PromotionalOfferSignatureResponse))]
[JsonSerializable(typeof(AppStore.Models.IosReceiptValidationResponse))]

// PlayStore types (Android in-app purchase validation)
[JsonSerializable(typeof(PlayStore.CheckAndroidIntroOfferEligibilityRequest))]
[JsonSerializable(typeof(PlayStore.CheckAndroidIntroOfferEligibilityResponse))]
[JsonSerializable(typeof(PlayStore.LinkSubscriptionRequest))]
[JsonSerializable(typeof(PlayStore.VerifyPurchaseRequest))]
[JsonSerializable(typeof(PlayStore.Models.AndroidPurchaseValidationResponse))]

// Teltetec types
[JsonSerializable(typeof(Teltetec.GetCardlesResponse))]
[JsonSerializable(typeof(Teltetec.SubmitTeltetecAnswerRequest))]
[JsonSerializable(typeof(Teltetec.SubmitTeltetecResultRequest))]
[JsonSerializable(typeof(Teltetec.Models.TeltetecQuiz))]

// Drills types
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
// Notifications types
[JsonSerializable(typeof(Notifications.Models.GetNotificationsResponse))]
[JsonSerializable(typeof(Notifications.Models.CreateNotificationRequest))]
[JsonSerializable(typeof(Notifications.Models.MarkNotificationsAsSeenRequest))]

// Onboarding types
[JsonSerializable(typeof(Onboarding.Models.OnboardingQuestionnaireSnapshot))]
[JsonSerializable(typeof(Onboarding.StartOnboardingQuestionnaireRequest))]
[JsonSerializable(typeof(Onboarding.SaveOnboardingQuestionnaireAnswerRequest))]
[JsonSerializable(typeof(Onboarding.SubmitOnboardingQuestionnaireRequest))]

// Reports types (Flop Report)
[JsonSerializable(typeof(Reports.ResolveFlopReportResponse))]
[JsonSerializable(typeof(Reports.FlopReportMetaResponse))]
[JsonSerializable(typeof(Reports.FlopReportBoardsResponse))]
[JsonSerializable(typeof(Reports.FlopReportEagerResponse))]
[JsonSerializable(typeof(Reports.FlopReportDetailResponse))]
[JsonSerializable(typeof(Reports.FlopReportHandAggResponse))]
[JsonSerializable(typeof(Reports.FlopReportCategoryTotalsResponse))]

// Universal Solver simulation (webapp)
[JsonSerializable(typeof(Sims.SimLibrariesResponse))]
[JsonSerializable(typeof(Sims.RecalcRequest))]
[JsonSerializable(typeof(Sims.RecalcProgressEvent))]
[JsonSerializable(typeof(Belrirel.Core.Solving.RiverSolveInfo))]

// StripePayments types
[JsonSerializable(typeof(StripePayments.GetSubscriptionPlansResponseV2))]
[JsonSerializable(typeof(List<StripePayments.SubscriptionPromotionV2>))]
[JsonSerializable(typeof(StripePayments.TrialToSaleResponse))]
[JsonSerializable(typeof(StripePayments.CreateCheckoutSessionRequest))]
[JsonSerializable(typeof(StripePayments.CreateCheckoutSessionResponse))]
[JsonSerializable(typeof(StripePayments.CreateBillingPortalSessionResponse))]
[JsonSerializable(typeof(StripePayments.ChangeSubscriptionPlanRequest))]
[JsonSerializable(typeof(StripePayments.SubscriptionOperationRequest))]
[JsonSerializable(typeof(StripePayments.SubscriptionMutationResponse))]

// UsageLimits types (Free-tier quota + restriction snapshot)
[JsonSerializable(typeof(UsageLimits.GetFreeUsageLimitsResponse))]
public partial class BelrirelApiJsonContext : JsonSerializerContext;

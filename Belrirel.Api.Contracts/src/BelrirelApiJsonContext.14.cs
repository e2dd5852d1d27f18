/*
 * Declares a System.Text.Json source-generation context for the request, response and model types
 * that the API contracts send and receive. At compile time the generator reads each
 * JsonSerializable attribute on the partial class below and emits serialization metadata for that
 * root type and for the types reachable through its members. Callers can get that metadata through
 * the generated static Default instance, or pass the context to JsonSerializer or an HttpClient
 * JSON helper. Reflection-based serialization is then not needed for these types. Options such as
 * naming and casing are set once here and apply to every registered type, so client and server
 * must share them to agree on the JSON shape.
 */
namespace Belrirel.Api.Contracts;

using System.Text.Json;
using System.Text.Json.Serialization;
using Belrirel.Api.Contracts.Account;
using Belrirel.Api.Contracts.Account.Plans;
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
using Belrirel.Api.Contracts.UsageLimits;
using Belrirel.Core.Solving;
using Sync;

// The Web defaults give camelCase property names and case-insensitive property matching, and they
// let numbers be read from JSON strings. For example, a property named SubscriptionId is written
// as subscriptionId. Each closed generic type, such as ChangesPage<DrillConfigurationDto> or
// List<SubscriptionPromotionV2>, counts as its own root type. ChangesPage<DrillHandHistory>
// therefore needs its own attribute even though ChangesPage<DrillConfigurationDto> is already
// listed. A new top-level contract type that is not listed here, and not reachable from a listed
// type, has no metadata in this context. Serializing it through this context will not work until
// an attribute for it is added. The class body stays empty because the generator writes the other
// half of this partial class.
[JsonSourceGenerationOptions(JsonSerializerDefaults.Web)]
[JsonSerializable(typeof(string))]
// Dictionary<string,bool>
[JsonSerializable(typeof(Dictionary<string, bool>))]

// Existing
[JsonSerializable(typeof(GetSubscriptionStatusResponse))]
// Account
[JsonSerializable(typeof(UpdateAvatarRequest))]
[JsonSerializable(typeof(UpdateAvatarResponse))]
[JsonSerializable(typeof(UpdateUsernameRequest))]
[JsonSerializable(typeof(UpdateUsernameResponse))]
[JsonSerializable(typeof(GetAccountPlanResponse))]

// App
[JsonSerializable(typeof(GetClientSettingsResponse))]

// App Updates
[JsonSerializable(typeof(MobileAppUpdateInfo))]

// App Store
[JsonSerializable(typeof(CheckIntroOfferEligibilityRequest))]
[JsonSerializable(typeof(CheckIntroOfferEligibilityResponse))]
[JsonSerializable(typeof(PromotionalOfferSignatureRequest))]
[JsonSerializable(typeof(PromotionalOfferSignatureResponse))]
[JsonSerializable(typeof(IosReceiptValidationResponse))]

// Play Store
[JsonSerializable(typeof(CheckAndroidIntroOfferEligibilityRequest))]
[JsonSerializable(typeof(CheckAndroidIntroOfferEligibilityResponse))]
[JsonSerializable(typeof(LinkSubscriptionRequest))]
[JsonSerializable(typeof(VerifyPurchaseRequest))]
[JsonSerializable(typeof(AndroidPurchaseValidationResponse))]

// Teltetec
[JsonSerializable(typeof(GetCardlesResponse))]
[JsonSerializable(typeof(SubmitTeltetecAnswerRequest))]
[JsonSerializable(typeof(SubmitTeltetecResultRequest))]
[JsonSerializable(typeof(TeltetecQuiz))]

// Drills
[JsonSerializable(typeof(CanPlayLeaderboardResponse))]
[JsonSerializable(typeof(CreateDrillConfigurationRequest))]
[JsonSerializable(typeof(CreateDrillConfigurationResponse))]
[JsonSerializable(typeof(UpdateDrillConfigurationRequest))]
[JsonSerializable(typeof(UpdateDrillConfigurationResponse))]
[JsonSerializable(typeof(GetDrillConfigurationResponse))]
// Sync-related
[JsonSerializable(typeof(ChangesPage<DrillConfigurationDto>))]
[JsonSerializable(typeof(SubmitDrillHandsRequest))]
[JsonSerializable(typeof(SubmitDrillHandsResponse))]
[JsonSerializable(typeof(GetDrillHandResponse))]
[JsonSerializable(typeof(GetDrillStatsResponse))]
[JsonSerializable(typeof(ChangesPage<DrillHandHistory>))]

// Leaderboards
[JsonSerializable(typeof(DrillLeaderboardsResponse))]
[JsonSerializable(typeof(DrillLeaderboardPlayersResponse))]
[JsonSerializable(typeof(DrillLeaderboardReportHandRequest))]
[JsonSerializable(typeof(DrillLeaderboardReportHandResponse))]
[JsonSerializable(typeof(GetUsersBestLeaderboardPerformanceResponse))]
// Models
[JsonSerializable(typeof(LeaderboardPlayer))]

// Preflop Trainer
[JsonSerializable(typeof(List<PreflopTrainerGameFormatGroup>))]

// Notifications
[JsonSerializable(typeof(GetNotificationsResponse))]
[JsonSerializable(typeof(CreateNotificationRequest))]
[JsonSerializable(typeof(MarkNotificationsAsSeenRequest))]

// Onboarding
[JsonSerializable(typeof(OnboardingQuestionnaireSnapshot))]
[JsonSerializable(typeof(StartOnboardingQuestionnaireRequest))]
[JsonSerializable(typeof(SaveOnboardingQuestionnaireAnswerRequest))]
[JsonSerializable(typeof(SubmitOnboardingQuestionnaireRequest))]

// Reports
[JsonSerializable(typeof(ResolveFlopReportResponse))]
[JsonSerializable(typeof(FlopReportMetaResponse))]
[JsonSerializable(typeof(FlopReportBoardsResponse))]
[JsonSerializable(typeof(FlopReportEagerResponse))]
[JsonSerializable(typeof(FlopReportDetailResponse))]
[JsonSerializable(typeof(FlopReportHandAggResponse))]
[JsonSerializable(typeof(FlopReportCategoryTotalsResponse))]

// Sims
[JsonSerializable(typeof(SimLibrariesResponse))]
[JsonSerializable(typeof(RecalcRequest))]
[JsonSerializable(typeof(RecalcProgressEvent))]
[JsonSerializable(typeof(RiverSolveInfo))]

// Stripe Payments
[JsonSerializable(typeof(GetSubscriptionPlansResponseV2))]
[JsonSerializable(typeof(List<SubscriptionPromotionV2>))]
[JsonSerializable(typeof(TrialToSaleResponse))]
[JsonSerializable(typeof(CreateCheckoutSessionRequest))]
[JsonSerializable(typeof(CreateCheckoutSessionResponse))]
[JsonSerializable(typeof(CreateBillingPortalSessionResponse))]
[JsonSerializable(typeof(ChangeSubscriptionPlanRequest))]
[JsonSerializable(typeof(SubscriptionOperationRequest))]
[JsonSerializable(typeof(SubscriptionMutationResponse))]

// Usage Limits
[JsonSerializable(typeof(GetFreeUsageLimitsResponse))]
public partial class BelrirelApiJsonContext : JsonSerializerContext
{
}

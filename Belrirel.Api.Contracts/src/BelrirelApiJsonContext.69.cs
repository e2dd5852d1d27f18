/*
 * Registers the API's request and response shapes with the System.Text.Json source generator, so
 * serialization metadata is built at compile time instead of by runtime reflection. The partial
 * class body is empty because the generator supplies its members, including a JsonTypeInfo per
 * listed type that callers pass to JsonSerializer. Only the listed root types and the types
 * reachable through their properties get metadata. A new contract serialized through this context
 * must therefore be added to the list or fail at runtime. The two using aliases name closed
 * ChangesPage generics, one for drill configurations and one for hand histories, because each
 * attribute needs a concrete type argument for every instantiation.
 */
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
using Belrirel.Api.Contracts.StripePayments;
using Belrirel.Api.Contracts.Reports;
using Belrirel.Api.Contracts.Sims;
using Belrirel.Api.Contracts.UsageLimits;
using BackendSyncChangesPage = Belrirel.Api.Contracts.Sync.ChangesPage<Belrirel.Api.Contracts.Drills.Models.DrillConfigurationDto>;
using BackendSyncHandsPage = Belrirel.Api.Contracts.Sync.ChangesPage<Belrirel.Api.Contracts.Drills.Models.DrillHandHistory>;
using Belrirel.Core.Solving;

namespace Belrirel.Api.Contracts;

// JsonSerializerDefaults.Web gives every generated contract camelCase property names,
// case-insensitive property matching on read, and numbers accepted from JSON strings. This lets
// the PascalCase C# members map to camelCase JSON without per-property attributes. The bare
// string, the Dictionary<string, bool> and the List<> entries are registered as root types because
// they can be read or written without a wrapping record. Element and nested types inside any
// listed type are picked up through reachability and need no entry of their own.
[JsonSourceGenerationOptions(
	JsonSerializerDefaults.Web
)]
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
[JsonSerializable(typeof(BackendSyncChangesPage))]
[JsonSerializable(typeof(SubmitDrillHandsRequest))]
[JsonSerializable(typeof(SubmitDrillHandsResponse))]
[JsonSerializable(typeof(GetDrillHandResponse))]
[JsonSerializable(typeof(GetDrillStatsResponse))]
[JsonSerializable(typeof(BackendSyncHandsPage))]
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
public partial class BelrirelApiJsonContext : JsonSerializerContext
{
}

/*
 * Declares a System.Text.Json source-generated serialization context covering the request,
 * response and model types exchanged over the API, plus a few plain shapes such as a string and a
 * string-to-bool dictionary. At build time the generator reads the attribute list and emits the
 * other half of this partial class, holding serialization metadata for each listed root type and
 * for the types reachable from them. Callers then pass this context, or one of its generated
 * type-info properties, to JsonSerializer instead of relying on reflection. There is no runtime
 * state or call order to manage. Adding a new contract type means adding a matching attribute here
 * before it can be serialized through this context.
 */
using System.Collections.Generic;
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
using Belrirel.Api.Contracts.Sync;

namespace Belrirel.Api.Contracts;

// The Web defaults apply to every listed type: camelCase property names on output,
// case-insensitive property matching on input, and numbers that may be read from quoted strings.
// Closed generic types such as ChangesPage<DrillConfigurationDto> or List<SubscriptionPromotionV2>
// must each be listed as their own construction, because the generator only produces metadata for
// the exact types it sees. Listing a type also covers its reachable property types, so nested
// models need not appear separately. Two listed types that share a simple name across namespaces
// would clash in the generated property names.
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

/*
 * Registers the API's request and response contracts with the System.Text.Json source generator.
 * The generator emits serialization metadata for each listed type at compile time, so callers can
 * serialize and deserialize these payloads through this context without reflection. It also
 * produces metadata for types reachable through the listed types' properties, so nested models
 * usually need no entry of their own. A type that is neither listed nor reachable has no metadata
 * here. Passing such a type to a serializer call that uses this context fails at run time, not at
 * compile time, so each new payload type needs its own JsonSerializable line.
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
using Belrirel.Api.Contracts.Sync;
using Belrirel.Api.Contracts.UsageLimits;
using Belrirel.Core.Solving;

namespace Belrirel.Api.Contracts;

// JsonSerializerDefaults.Web makes the generated code write camelCase property names, so a
// property Name becomes name, match names case-insensitively when reading, and accept numbers
// quoted as JSON strings. Generic payloads are registered one closed type at a time:
// ChangesPage<DrillConfigurationDto> and ChangesPage<DrillHandHistory> are separate entries, and a
// page of any other item type needs its own line. Lists and the dictionary get entries so they can
// be the top-level value handed to the serializer. The class body is empty because the generator
// supplies the other half of this partial class, including its Default instance.
[JsonSourceGenerationOptions(JsonSerializerDefaults.Web)]
[JsonSerializable(typeof(string))]
[JsonSerializable(typeof(Dictionary<string, bool>))]
// Account endpoints
[JsonSerializable(typeof(GetSubscriptionStatusResponse))]
[JsonSerializable(typeof(UpdateAvatarRequest))]
[JsonSerializable(typeof(UpdateAvatarResponse))]
[JsonSerializable(typeof(UpdateUsernameRequest))]
[JsonSerializable(typeof(UpdateUsernameResponse))]
// AccountPlan endpoints
[JsonSerializable(typeof(GetAccountPlanResponse))]
// App endpoints
[JsonSerializable(typeof(GetClientSettingsResponse))]
[JsonSerializable(typeof(MobileAppUpdateInfo))]
// AppStore endpoints
[JsonSerializable(typeof(CheckIntroOfferEligibilityRequest))]
[JsonSerializable(typeof(CheckIntroOfferEligibilityResponse))]
[JsonSerializable(typeof(PromotionalOfferSignatureRequest))]
[JsonSerializable(typeof(PromotionalOfferSignatureResponse))]
[JsonSerializable(typeof(IosReceiptValidationResponse))]
// PlayStore endpoints
[JsonSerializable(typeof(CheckAndroidIntroOfferEligibilityRequest))]
[JsonSerializable(typeof(CheckAndroidIntroOfferEligibilityResponse))]
[JsonSerializable(typeof(LinkSubscriptionRequest))]
[JsonSerializable(typeof(VerifyPurchaseRequest))]
[JsonSerializable(typeof(AndroidPurchaseValidationResponse))]
// Teltetec endpoints
[JsonSerializable(typeof(GetCardlesResponse))]
[JsonSerializable(typeof(SubmitTeltetecAnswerRequest))]
[JsonSerializable(typeof(SubmitTeltetecResultRequest))]
// Teltetec Models
[JsonSerializable(typeof(TeltetecQuiz))]
// Drills endpoints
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
// Preflop Trainer endpoints
[JsonSerializable(typeof(List<PreflopTrainerGameFormatGroup>))]
// Notifications endpoints
[JsonSerializable(typeof(GetNotificationsResponse))]
[JsonSerializable(typeof(CreateNotificationRequest))]
[JsonSerializable(typeof(MarkNotificationsAsSeenRequest))]
// Onboarding endpoints
// OnboardingQuestionnaire models
[JsonSerializable(typeof(OnboardingQuestionnaireSnapshot))]
[JsonSerializable(typeof(StartOnboardingQuestionnaireRequest))]
[JsonSerializable(typeof(SaveOnboardingQuestionnaireAnswerRequest))]
[JsonSerializable(typeof(SubmitOnboardingQuestionnaireRequest))]
// Reports endpoints
[JsonSerializable(typeof(ResolveFlopReportResponse))]
[JsonSerializable(typeof(FlopReportMetaResponse))]
[JsonSerializable(typeof(FlopReportBoardsResponse))]
[JsonSerializable(typeof(FlopReportEagerResponse))]
[JsonSerializable(typeof(FlopReportDetailResponse))]
[JsonSerializable(typeof(FlopReportHandAggResponse))]
[JsonSerializable(typeof(FlopReportCategoryTotalsResponse))]
// Sims endpoints
[JsonSerializable(typeof(SimLibrariesResponse))]
[JsonSerializable(typeof(RecalcRequest))]
[JsonSerializable(typeof(RecalcProgressEvent))]
[JsonSerializable(typeof(RiverSolveInfo))]
// StripePayments endpoints
[JsonSerializable(typeof(GetSubscriptionPlansResponseV2))]
[JsonSerializable(typeof(List<SubscriptionPromotionV2>))]
[JsonSerializable(typeof(TrialToSaleResponse))]
[JsonSerializable(typeof(CreateCheckoutSessionRequest))]
[JsonSerializable(typeof(CreateCheckoutSessionResponse))]
[JsonSerializable(typeof(CreateBillingPortalSessionResponse))]
[JsonSerializable(typeof(ChangeSubscriptionPlanRequest))]
[JsonSerializable(typeof(SubscriptionOperationRequest))]
[JsonSerializable(typeof(SubscriptionMutationResponse))]
// UsageLimits endpoints
[JsonSerializable(typeof(GetFreeUsageLimitsResponse))]
public partial class BelrirelApiJsonContext : JsonSerializerContext
{
}

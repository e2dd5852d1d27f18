/*
 * Declares the System.Text.Json source-generation context that holds compile-time serialization
 * metadata for the API's request and response contracts. The source generator reads each
 * JsonSerializable attribute on the partial class below and fills in the class with a JsonTypeInfo
 * for that type and for the types reachable through its members. Callers pass this context, or one
 * of its generated type-info properties, to JsonSerializer instead of relying on reflection. A
 * type that is neither listed nor reachable from a listed type has no metadata here, so
 * serializing it through this context fails at run time, and a new contract has to be added to the
 * list.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Belrirel.Core.Solving;
using Belrirel.Api.Contracts.Account;
using Belrirel.Api.Contracts.Account.Plans;
using Belrirel.Api.Contracts.App;
using Belrirel.Api.Contracts.AppUpdates;
using Belrirel.Api.Contracts.Teltetec;
using Belrirel.Api.Contracts.Teltetec.Models;
using Belrirel.Api.Contracts.StripePayments;
using Belrirel.Api.Contracts.UsageLimits;
using Belrirel.Api.Contracts.Drills;
using Belrirel.Api.Contracts.Drills.Models;
using Belrirel.Api.Contracts.PlayStore;
using Belrirel.Api.Contracts.PlayStore.Models;
using Belrirel.Api.Contracts.Notifications.Models;
using Belrirel.Api.Contracts.Reports;
using Belrirel.Api.Contracts.Sync;
using Belrirel.Api.Contracts.AppStore;

namespace Belrirel.Api.Contracts;

// A bare string, Dictionary<string, bool> and each List<T> have their own entries, so metadata
// exists when one of them is the root value. Each closed generic, such as ChangesPage of a given
// item type, also needs its own entry, because the generator produces no metadata for open
// generics. The Web defaults set below write camelCase property names, match property names
// without regard to case when reading, and accept numbers written as JSON strings. For example, a
// property named Status is written as status and is still read back from STATUS.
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
[JsonSerializable(typeof(Belrirel.Api.Contracts.AppStore.Models.IosReceiptValidationResponse))]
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
[JsonSerializable(typeof(ChangesPage<Belrirel.Api.Contracts.Drills.Models.DrillConfigurationDto>))]
[JsonSerializable(typeof(SubmitDrillHandsRequest))]
[JsonSerializable(typeof(SubmitDrillHandsResponse))]
[JsonSerializable(typeof(GetDrillHandResponse))]
[JsonSerializable(typeof(GetDrillStatsResponse))]
[JsonSerializable(typeof(ChangesPage<Belrirel.Api.Contracts.Drills.Models.DrillHandHistory>))]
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
[JsonSerializable(typeof(Belrirel.Api.Contracts.Onboarding.Models.OnboardingQuestionnaireSnapshot))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Onboarding.StartOnboardingQuestionnaireRequest))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Onboarding.SaveOnboardingQuestionnaireAnswerRequest))]
[JsonSerializable(typeof(Belrirel.Api.Contracts.Onboarding.SubmitOnboardingQuestionnaireRequest))]
[JsonSerializable(typeof(ResolveFlopReportResponse))]
[JsonSerializable(typeof(FlopReportMetaResponse))]
[JsonSerializable(typeof(FlopReportBoardsResponse))]
[JsonSerializable(typeof(FlopReportEagerResponse))]
[JsonSerializable(typeof(FlopReportDetailResponse))]
[JsonSerializable(typeof(FlopReportHandAggResponse))]
[JsonSerializable(typeof(FlopReportCategoryTotalsResponse))]
[JsonSerializable(typeof(global::Belrirel.Api.Contracts.Sims.SimLibrariesResponse))]
[JsonSerializable(typeof(global::Belrirel.Api.Contracts.Sims.RecalcRequest))]
[JsonSerializable(typeof(global::Belrirel.Api.Contracts.Sims.RecalcProgressEvent))]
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
[JsonSourceGenerationOptions(JsonSerializerDefaults.Web)]
public partial class BelrirelApiJsonContext : JsonSerializerContext
{
}

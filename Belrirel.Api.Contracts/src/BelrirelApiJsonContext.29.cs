/*
 * Declares a source-generated System.Text.Json context for the API contract types. At compile time
 * the generator emits serialization metadata for each request, response and model type listed on
 * the class, so serialization does not depend on runtime reflection. The using directives only
 * bring the contract namespaces into scope for the typeof arguments. Callers pass the generated
 * Default instance, or one of its per-type JsonTypeInfo properties, to JsonSerializer. To support
 * a new contract type, add another JsonSerializable attribute here. The empty class body is filled
 * in by the generator.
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

// JsonSerializerDefaults.Web makes the generated options write camelCase property names, match
// property names case-insensitively on read, and accept numbers written as quoted strings, so a C#
// property UserId is written as userId. Each JsonSerializable attribute is a root: the generator
// also covers types reachable through that root's properties, but a type that is neither listed
// nor reachable gets no metadata from this context. Closed generic types must be listed one closed
// form at a time. That is why ChangesPage appears once for DrillConfigurationDto and once for
// DrillHandHistory, and any other element type would need its own attribute.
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
public partial class BelrirelApiJsonContext : JsonSerializerContext;

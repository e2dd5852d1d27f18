/*
 * Declares a System.Text.Json source-generation context that provides compile-time serialization
 * metadata for the API's request and response contracts. It also covers a few plain types: string,
 * a string-to-bool dictionary and several lists. The source generator reads the attributes on the
 * class and emits the rest of the partial class, with type metadata for each registered type and
 * for each type reachable through their properties. Callers pass this context, or one of its
 * generated type-info properties, to JsonSerializer so values are read and written without runtime
 * reflection. Any type sent or received through this context must be registered here or be
 * reachable from a registered type, or the context has no metadata for it.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Belrirel.Api.Contracts.Account;
using Belrirel.Api.Contracts.Account.Models;
using Belrirel.Api.Contracts.Account.Plans;
using Belrirel.Api.Contracts.App;
using Belrirel.Api.Contracts.AppUpdates;
using Belrirel.Api.Contracts.AppStore;
using Belrirel.Api.Contracts.AppStore.Models;
using Belrirel.Api.Contracts.PlayStore;
using Belrirel.Api.Contracts.PlayStore.Models;
using Belrirel.Api.Contracts.Teltetec;
using Belrirel.Api.Contracts.Teltetec.Models;
using Belrirel.Api.Contracts.Drills;
using Belrirel.Api.Contracts.Drills.Models;
using Belrirel.Api.Contracts.Notifications.Models;
using Belrirel.Api.Contracts.Onboarding;
using Belrirel.Api.Contracts.Onboarding.Models;
using Belrirel.Api.Contracts.Reports;
using Belrirel.Api.Contracts.Sims;
using Belrirel.Api.Contracts.StripePayments;
using Belrirel.Api.Contracts.Sync;
using Belrirel.Api.Contracts.UsageLimits;
using Belrirel.Core.Solving;

namespace Belrirel.Api.Contracts;

// Web defaults write camelCase property names, match property names case-insensitively on read,
// and accept numbers written as quoted strings; every type below shares these settings. Generic
// types are registered as closed instantiations, so ChangesPage<DrillConfigurationDto> and
// ChangesPage<DrillHandHistory> each get their own metadata, and a page of a new element type
// needs its own attribute. Top-level collections such as List<SubscriptionPromotionV2> get
// metadata of their own, so they can be passed to the serializer directly rather than only inside
// a wrapper response. Removing an attribute drops that type's generated metadata unless another
// registered type still reaches it.
[JsonSourceGenerationOptions(JsonSerializerDefaults.Web)]
[JsonSerializable(typeof(string))]
[JsonSerializable(typeof(Dictionary<string, bool>))]
[JsonSerializable(typeof(GetSubscriptionStatusResponse))]
[JsonSerializable(typeof(UpdateAvatarRequest))]
[JsonSerializable(typeof(UpdateAvatarResponse))]
[JsonSerializable(typeof(UpdateUsernameRequest))]
[JsonSerializable(typeof(UpdateUsernameResponse))]
[JsonSerializable(typeof(GetAccountPlanResponse))] // Account/Plans
[JsonSerializable(typeof(GetClientSettingsResponse))] // App
[JsonSerializable(typeof(MobileAppUpdateInfo))] // AppUpdates
[JsonSerializable(typeof(CheckIntroOfferEligibilityRequest))] // AppStore
[JsonSerializable(typeof(CheckIntroOfferEligibilityResponse))] // AppStore
[JsonSerializable(typeof(PromotionalOfferSignatureRequest))] // AppStore
[JsonSerializable(typeof(PromotionalOfferSignatureResponse))] // AppStore
[JsonSerializable(typeof(IosReceiptValidationResponse))] // AppStore/Models
[JsonSerializable(typeof(CheckAndroidIntroOfferEligibilityRequest))] // PlayStore
[JsonSerializable(typeof(CheckAndroidIntroOfferEligibilityResponse))] // PlayStore
[JsonSerializable(typeof(LinkSubscriptionRequest))] // PlayStore
[JsonSerializable(typeof(VerifyPurchaseRequest))] // PlayStore
[JsonSerializable(typeof(AndroidPurchaseValidationResponse))] // PlayStore/Models
[JsonSerializable(typeof(GetCardlesResponse))] // Teltetec
[JsonSerializable(typeof(SubmitTeltetecAnswerRequest))]
[JsonSerializable(typeof(SubmitTeltetecResultRequest))]
[JsonSerializable(typeof(TeltetecQuiz))] // Teltetec/Models
[JsonSerializable(typeof(CanPlayLeaderboardResponse))] // Drills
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
[JsonSerializable(typeof(LeaderboardPlayer))] // Drills/Models
[JsonSerializable(typeof(List<PreflopTrainerGameFormatGroup>))]
[JsonSerializable(typeof(GetNotificationsResponse))] // Notifications/Models
[JsonSerializable(typeof(CreateNotificationRequest))]
[JsonSerializable(typeof(MarkNotificationsAsSeenRequest))]
[JsonSerializable(typeof(OnboardingQuestionnaireSnapshot))] // Onboarding/Models
[JsonSerializable(typeof(StartOnboardingQuestionnaireRequest))] // Onboarding
[JsonSerializable(typeof(SaveOnboardingQuestionnaireAnswerRequest))]
[JsonSerializable(typeof(SubmitOnboardingQuestionnaireRequest))]
[JsonSerializable(typeof(ResolveFlopReportResponse))] // Reports
[JsonSerializable(typeof(FlopReportMetaResponse))]
[JsonSerializable(typeof(FlopReportBoardsResponse))]
[JsonSerializable(typeof(FlopReportEagerResponse))]
[JsonSerializable(typeof(FlopReportDetailResponse))]
[JsonSerializable(typeof(FlopReportHandAggResponse))]
[JsonSerializable(typeof(FlopReportCategoryTotalsResponse))]
[JsonSerializable(typeof(SimLibrariesResponse))] // Sims
[JsonSerializable(typeof(RecalcRequest))]
[JsonSerializable(typeof(RecalcProgressEvent))]
[JsonSerializable(typeof(RiverSolveInfo))] // Core/Solving
[JsonSerializable(typeof(GetSubscriptionPlansResponseV2))] // StripePayments
[JsonSerializable(typeof(List<SubscriptionPromotionV2>))]
[JsonSerializable(typeof(TrialToSaleResponse))]
[JsonSerializable(typeof(CreateCheckoutSessionRequest))]
[JsonSerializable(typeof(CreateCheckoutSessionResponse))]
[JsonSerializable(typeof(CreateBillingPortalSessionResponse))]
[JsonSerializable(typeof(ChangeSubscriptionPlanRequest))]
[JsonSerializable(typeof(SubscriptionOperationRequest))]
[JsonSerializable(typeof(SubscriptionMutationResponse))]
[JsonSerializable(typeof(GetFreeUsageLimitsResponse))] // Usage limits
public partial class BelrirelApiJsonContext : JsonSerializerContext
{
}

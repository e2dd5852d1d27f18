/*
 * Declares a compile-time System.Text.Json serialization context, so the API's request, response
 * and event contracts get generated serializer metadata instead of reflection-based metadata. The
 * using directives are grouped in regions by feature area, and each group brings a contract
 * namespace into scope so the JsonSerializable attributes below can name types without full
 * qualification. The Solver group reaches outside the contracts project into Belrirel.Core.Solving
 * for RiverSolveInfo. The source generator completes the partial class: it emits a typed metadata
 * property for each listed root type, plus metadata for the types reachable through their members.
 * A new contract therefore needs both its namespace import and its own attribute here, because
 * otherwise this context holds no metadata for it as a root type.
 */
using System.Text.Json.Serialization;

namespace Belrirel.Api.Contracts;

using System.Collections.Generic;

#region Account Context

using Belrirel.Api.Contracts.Account;
using Belrirel.Api.Contracts.Account.Plans;

#endregion

#region App Context

using Belrirel.Api.Contracts.App;

#endregion

#region AppUpdates Context

using Belrirel.Api.Contracts.AppUpdates;

#endregion

#region AppStore Context

using Belrirel.Api.Contracts.AppStore;
using Belrirel.Api.Contracts.AppStore.Models;

#endregion

#region PlayStore Context

using Belrirel.Api.Contracts.PlayStore;
using Belrirel.Api.Contracts.PlayStore.Models;

#endregion

#region Teltetec Context

using Belrirel.Api.Contracts.Teltetec;
using Belrirel.Api.Contracts.Teltetec.Models;

#endregion

#region Drills Context

using Belrirel.Api.Contracts.Drills;
using Belrirel.Api.Contracts.Drills.Models;

#endregion

#region Sync Context

using Belrirel.Api.Contracts.Sync;

#endregion

#region Notifications Context

using Belrirel.Api.Contracts.Notifications.Models;

#endregion

#region Onboarding Context

using Belrirel.Api.Contracts.Onboarding;
using Belrirel.Api.Contracts.Onboarding.Models;

#endregion

#region Solver Context

using Belrirel.Core.Solving;

#endregion

#region Reports Context

using Belrirel.Api.Contracts.Reports;

#endregion

#region Sims Context

using Belrirel.Api.Contracts.Sims;

#endregion

#region StripePayments Context

using Belrirel.Api.Contracts.StripePayments;

#endregion

#region UsageLimits Context

using Belrirel.Api.Contracts.UsageLimits;

#endregion
// Web defaults apply to every generated converter: property names are written in camelCase, names
// are matched case-insensitively when reading, and numbers are also accepted when written as JSON
// strings. For example, a property UserName is written as "userName", and an incoming "USERNAME"
// still binds to it. Each closed generic type is registered on its own, so
// ChangesPage<DrillConfigurationDto> and ChangesPage<DrillHandHistory> get separate metadata.
// Listing List<PreflopTrainerGameFormatGroup>, List<SubscriptionPromotionV2>, string and
// Dictionary<string, bool> as roots lets them be serialized directly at the top level, not only as
// members of another listed type.
[JsonSourceGenerationOptions(JsonSerializerDefaults.Web)]
#region Account Context
[JsonSerializable(typeof(GetSubscriptionStatusResponse))]
[JsonSerializable(typeof(UpdateAvatarRequest))]
[JsonSerializable(typeof(UpdateAvatarResponse))]
[JsonSerializable(typeof(UpdateUsernameRequest))]
[JsonSerializable(typeof(UpdateUsernameResponse))]
// -- from account
[JsonSerializable(typeof(GetAccountPlanResponse))]
#endregion

#region App Context
[JsonSerializable(typeof(GetClientSettingsResponse))]
#endregion

#region AppUpdates Context
[JsonSerializable(typeof(MobileAppUpdateInfo))]
#endregion

#region AppStore Context
[JsonSerializable(typeof(CheckIntroOfferEligibilityRequest))]
[JsonSerializable(typeof(CheckIntroOfferEligibilityResponse))]
[JsonSerializable(typeof(PromotionalOfferSignatureRequest))]
[JsonSerializable(typeof(PromotionalOfferSignatureResponse))]
[JsonSerializable(typeof(IosReceiptValidationResponse))]
#endregion

#region PlayStore Context
[JsonSerializable(typeof(CheckAndroidIntroOfferEligibilityRequest))]
[JsonSerializable(typeof(CheckAndroidIntroOfferEligibilityResponse))]
[JsonSerializable(typeof(LinkSubscriptionRequest))]
[JsonSerializable(typeof(VerifyPurchaseRequest))]
[JsonSerializable(typeof(AndroidPurchaseValidationResponse))]
#endregion

#region Teltetec Context
[JsonSerializable(typeof(GetCardlesResponse))]
[JsonSerializable(typeof(SubmitTeltetecAnswerRequest))]
[JsonSerializable(typeof(SubmitTeltetecResultRequest))]
[JsonSerializable(typeof(TeltetecQuiz))]
#endregion

#region Drills Context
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
// -- preflop trainer game format groups
[JsonSerializable(typeof(List<PreflopTrainerGameFormatGroup>))]
#endregion

#region Notifications Context
[JsonSerializable(typeof(GetNotificationsResponse))]
[JsonSerializable(typeof(CreateNotificationRequest))]
[JsonSerializable(typeof(MarkNotificationsAsSeenRequest))]
#endregion

#region Onboarding Context
[JsonSerializable(typeof(OnboardingQuestionnaireSnapshot))]
[JsonSerializable(typeof(StartOnboardingQuestionnaireRequest))]
[JsonSerializable(typeof(SaveOnboardingQuestionnaireAnswerRequest))]
[JsonSerializable(typeof(SubmitOnboardingQuestionnaireRequest))]
#endregion

#region Reports Context
[JsonSerializable(typeof(ResolveFlopReportResponse))]
[JsonSerializable(typeof(FlopReportMetaResponse))]
[JsonSerializable(typeof(FlopReportBoardsResponse))]
[JsonSerializable(typeof(FlopReportEagerResponse))]
[JsonSerializable(typeof(FlopReportDetailResponse))]
[JsonSerializable(typeof(FlopReportHandAggResponse))]
[JsonSerializable(typeof(FlopReportCategoryTotalsResponse))]
#endregion

#region Sims Context
[JsonSerializable(typeof(SimLibrariesResponse))]
[JsonSerializable(typeof(RecalcRequest))]
[JsonSerializable(typeof(RecalcProgressEvent))]
#endregion

#region Solver Context
[JsonSerializable(typeof(RiverSolveInfo))]
#endregion

#region StripePayments Context
[JsonSerializable(typeof(GetSubscriptionPlansResponseV2))]
[JsonSerializable(typeof(List<SubscriptionPromotionV2>))]
[JsonSerializable(typeof(TrialToSaleResponse))]
[JsonSerializable(typeof(CreateCheckoutSessionRequest))]
[JsonSerializable(typeof(CreateCheckoutSessionResponse))]
[JsonSerializable(typeof(CreateBillingPortalSessionResponse))]
[JsonSerializable(typeof(ChangeSubscriptionPlanRequest))]
[JsonSerializable(typeof(SubscriptionOperationRequest))]
[JsonSerializable(typeof(SubscriptionMutationResponse))]
#endregion

#region UsageLimits Context
[JsonSerializable(typeof(GetFreeUsageLimitsResponse))]
#endregion
[JsonSerializable(typeof(string))]
[JsonSerializable(typeof(Dictionary<string, bool>))]
public partial class BelrirelApiJsonContext : JsonSerializerContext;

/*
 * Declares a System.Text.Json source-generation context that supplies serialization metadata for
 * the API's request, response and model contracts, built ahead of time instead of by runtime
 * reflection. The source generator fills in the other half of this partial class with one
 * type-info property per registered type, plus the types those reach through their properties.
 * Serializer calls that pass this context, or its options, can only handle types it has metadata
 * for, so a new contract type needs its own attribute below. Generic and collection types are
 * registered as closed constructions, so each type argument is a separate registration.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using FastEndpoints;
using System.ComponentModel.DataAnnotations;
using Belrirel.Api.Contracts.AppStore;
using Belrirel.Api.Contracts.Teltetec;
using Belrirel.Api.Contracts.Teltetec.Models;
using Belrirel.Api.Contracts.Drills;
using Belrirel.Api.Contracts.Drills.Models;
using Belrirel.Api.Contracts.PlayStore;
using Belrirel.Api.Contracts.Sync;
using Belrirel.Core.Solving;
using Belrirel.Api.Contracts.Account.Plans;
using Belrirel.Api.Contracts.Account;
using Belrirel.Api.Contracts.AppStore.Models;
using Belrirel.Api.Contracts.AppUpdates;
using Belrirel.Api.Contracts.Notifications.Models;
using Belrirel.Api.Contracts.Onboarding.Models;
using Belrirel.Api.Contracts.PlayStore.Models;
using Belrirel.Api.Contracts.Reports;
using Belrirel.Api.Contracts.Sims;
using Belrirel.Api.Contracts.StripePayments;
using Belrirel.Api.Contracts.App;
using Belrirel.Api.Contracts.Notifications;
using Belrirel.Api.Contracts.Onboarding;
using Belrirel.Api.Contracts.UsageLimits;

namespace Belrirel.Api.Contracts;

// The Web defaults give every registered type camelCase property names, case-insensitive matching
// on read, and numbers that may also be read from JSON strings. For example, a property named
// IsEligible is written as "isEligible", but "IsEligible" and "iseligible" still bind on read, and
// "5" binds to an int property. Open generics cannot be registered, which is why ChangesPage
// appears once for DrillConfigurationDto and once for DrillHandHistory. A ChangesPage of any other
// item type has no metadata here until its own line is added.
[global::System.Text.Json.Serialization.JsonSourceGenerationOptionsAttribute(global::System.Text.Json.JsonSerializerDefaults.Web)]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(string))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Account.GetSubscriptionStatusResponse))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Account.UpdateAvatarRequest))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Account.UpdateAvatarResponse))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Account.UpdateUsernameRequest))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Account.UpdateUsernameResponse))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Account.Plans.GetAccountPlanResponse))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.App.GetClientSettingsResponse))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.AppUpdates.MobileAppUpdateInfo))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.AppStore.CheckIntroOfferEligibilityRequest))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.AppStore.CheckIntroOfferEligibilityResponse))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.AppStore.PromotionalOfferSignatureRequest))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.AppStore.PromotionalOfferSignatureResponse))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.AppStore.Models.IosReceiptValidationResponse))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::System.Collections.Generic.Dictionary<string, bool>))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.PlayStore.CheckAndroidIntroOfferEligibilityRequest))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.PlayStore.CheckAndroidIntroOfferEligibilityResponse))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.PlayStore.LinkSubscriptionRequest))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.PlayStore.VerifyPurchaseRequest))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.PlayStore.Models.AndroidPurchaseValidationResponse))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Teltetec.GetCardlesResponse))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Teltetec.SubmitTeltetecAnswerRequest))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Teltetec.SubmitTeltetecResultRequest))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Teltetec.Models.TeltetecQuiz))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Drills.CanPlayLeaderboardResponse))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Drills.CreateDrillConfigurationRequest))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Drills.CreateDrillConfigurationResponse))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Drills.UpdateDrillConfigurationRequest))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Drills.UpdateDrillConfigurationResponse))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Drills.GetDrillConfigurationResponse))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Sync.ChangesPage<Belrirel.Api.Contracts.Drills.Models.DrillConfigurationDto>))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Drills.SubmitDrillHandsRequest))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Drills.SubmitDrillHandsResponse))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Drills.GetDrillHandResponse))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Drills.GetDrillStatsResponse))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Sync.ChangesPage<Belrirel.Api.Contracts.Drills.Models.DrillHandHistory>))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Drills.DrillLeaderboardsResponse))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Drills.DrillLeaderboardPlayersResponse))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Drills.DrillLeaderboardReportHandRequest))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Drills.DrillLeaderboardReportHandResponse))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Drills.GetUsersBestLeaderboardPerformanceResponse))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Drills.Models.LeaderboardPlayer))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::System.Collections.Generic.List<Belrirel.Api.Contracts.Drills.Models.PreflopTrainerGameFormatGroup>))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Notifications.Models.GetNotificationsResponse))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Notifications.Models.CreateNotificationRequest))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Notifications.Models.MarkNotificationsAsSeenRequest))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Onboarding.Models.OnboardingQuestionnaireSnapshot))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Onboarding.StartOnboardingQuestionnaireRequest))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Onboarding.SaveOnboardingQuestionnaireAnswerRequest))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Onboarding.SubmitOnboardingQuestionnaireRequest))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Reports.ResolveFlopReportResponse))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Reports.FlopReportMetaResponse))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Reports.FlopReportBoardsResponse))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Reports.FlopReportEagerResponse))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Reports.FlopReportDetailResponse))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Reports.FlopReportHandAggResponse))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Reports.FlopReportCategoryTotalsResponse))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Sims.SimLibrariesResponse))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Sims.RecalcRequest))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.Sims.RecalcProgressEvent))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Core.Solving.RiverSolveInfo))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.StripePayments.GetSubscriptionPlansResponseV2))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(System.Collections.Generic.List<Belrirel.Api.Contracts.StripePayments.SubscriptionPromotionV2>))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.StripePayments.TrialToSaleResponse))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.StripePayments.CreateCheckoutSessionRequest))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.StripePayments.CreateCheckoutSessionResponse))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.StripePayments.CreateBillingPortalSessionResponse))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.StripePayments.ChangeSubscriptionPlanRequest))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.StripePayments.SubscriptionOperationRequest))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.StripePayments.SubscriptionMutationResponse))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(Belrirel.Api.Contracts.UsageLimits.GetFreeUsageLimitsResponse))]
public partial class BelrirelApiJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext
{
}

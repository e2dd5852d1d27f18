/*
 * Declares the compile-time JSON metadata context that the System.Text.Json source generator fills
 * in for the API's request, response and model types. The generator reads the attributes on the
 * empty partial class and emits the rest of the class, including a static Default instance and one
 * JsonTypeInfo property per registered type (for example Default.UpdateAvatarRequest). Callers
 * pass that property, or the context's Options, to JsonSerializer so serialization uses generated
 * code instead of runtime reflection. The class must stay partial and derive from
 * JsonSerializerContext, because the generated half supplies the members that the base class
 * requires.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using Belrirel.Api.Contracts.Account;
using Belrirel.Api.Contracts.Account.Models;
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

namespace Belrirel.Api.Contracts
{
    // JsonSerializerDefaults.Web makes generated code write camelCase property names, match
    // property names case-insensitively when reading, and accept numbers written as JSON strings.
    // These settings apply to every type listed below, so changing them changes the wire format of
    // all of them at once. Each JsonSerializable attribute is a root, and types reachable through
    // a root's properties also get metadata without being listed. Generic types are registered per
    // closed form, so ChangesPage<DrillConfigurationDto> and ChangesPage<DrillHandHistory> each
    // need their own entry, and another ChangesPage argument has no metadata here unless it is
    // listed or reachable. A type with no generated metadata cannot be serialized through this
    // context, so a new contract type needs its own attribute here. RiverSolveInfo is written with
    // its full namespace because no using directive above imports that namespace.
    [JsonSourceGenerationOptions(JsonSerializerDefaults.Web)]
    [JsonSerializable(typeof(Dictionary<string, bool>))]
    [JsonSerializable(typeof(string))]
    [JsonSerializable(typeof(ResolveFlopReportResponse))]
    [JsonSerializable(typeof(FlopReportMetaResponse))]
    [JsonSerializable(typeof(FlopReportBoardsResponse))]
    [JsonSerializable(typeof(FlopReportEagerResponse))]
    [JsonSerializable(typeof(FlopReportDetailResponse))]
    [JsonSerializable(typeof(FlopReportHandAggResponse))]
    [JsonSerializable(typeof(FlopReportCategoryTotalsResponse))]
    [JsonSerializable(typeof(UpdateAvatarRequest))]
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
    [JsonSerializable(typeof(GetAccountPlanResponse))]
    [JsonSerializable(typeof(GetFreeUsageLimitsResponse))]
    [JsonSerializable(typeof(GetSubscriptionStatusResponse))]
    [JsonSerializable(typeof(UpdateUsernameRequest))]
    [JsonSerializable(typeof(UpdateUsernameResponse))]
    [JsonSerializable(typeof(UpdateAvatarResponse))]
    [JsonSerializable(typeof(DrillLeaderboardsResponse))]
    [JsonSerializable(typeof(DrillLeaderboardPlayersResponse))]
    [JsonSerializable(typeof(DrillLeaderboardReportHandRequest))]
    [JsonSerializable(typeof(DrillLeaderboardReportHandResponse))]
    [JsonSerializable(typeof(LeaderboardPlayer))]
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
    [JsonSerializable(typeof(List<PreflopTrainerGameFormatGroup>))]
    [JsonSerializable(typeof(GetUsersBestLeaderboardPerformanceResponse))]
    [JsonSerializable(typeof(GetSubscriptionPlansResponseV2))]
    [JsonSerializable(typeof(GetNotificationsResponse))]
    [JsonSerializable(typeof(CreateNotificationRequest))]
    [JsonSerializable(typeof(MarkNotificationsAsSeenRequest))]
    [JsonSerializable(typeof(List<SubscriptionPromotionV2>))]
    [JsonSerializable(typeof(TrialToSaleResponse))]
    [JsonSerializable(typeof(OnboardingQuestionnaireSnapshot))]
    [JsonSerializable(typeof(StartOnboardingQuestionnaireRequest))]
    [JsonSerializable(typeof(SaveOnboardingQuestionnaireAnswerRequest))]
    [JsonSerializable(typeof(SubmitOnboardingQuestionnaireRequest))]
    [JsonSerializable(typeof(CreateCheckoutSessionRequest))]
    [JsonSerializable(typeof(CreateCheckoutSessionResponse))]
    [JsonSerializable(typeof(CreateBillingPortalSessionResponse))]
    [JsonSerializable(typeof(SimLibrariesResponse))]
    [JsonSerializable(typeof(RecalcRequest))]
    [JsonSerializable(typeof(RecalcProgressEvent))]
    [JsonSerializable(typeof(Belrirel.Core.Solving.RiverSolveInfo))]
    [JsonSerializable(typeof(ChangeSubscriptionPlanRequest))]
    [JsonSerializable(typeof(SubscriptionOperationRequest))]
    [JsonSerializable(typeof(SubscriptionMutationResponse))]
    public partial class BelrirelApiJsonContext : JsonSerializerContext
    {
    }
}

/*
 * Registers the API's request, response and model types with the System.Text.Json source
 * generator, so their serialization code is produced at compile time rather than found by
 * reflection at run time. The generator completes the partial context class below, adding metadata
 * for each listed type and for the types reachable through their members. Callers hand this
 * context, or one of its generated type-info properties, to JsonSerializer. The using directives
 * only bring the listed types into scope. The attribute list alone decides which top-level types
 * the context can read and write, so a new contract type needs an entry there.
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

namespace Belrirel.Api.Contracts
{
	// JsonSerializerDefaults.Web applies to every listed type: camelCase property names on write,
	// case-insensitive name matching on read, and numbers accepted when quoted as strings. A type
	// must be listed here, or be reachable from a listed type's members, before this context can
	// handle it; asking for any other type fails at run time. Each closed generic needs its own
	// entry. That is why ChangesPage appears once for DrillConfigurationDto and once for
	// DrillHandHistory, and why the List and Dictionary<string, bool> payloads are listed. The
	// class stays empty and partial so the generator can supply its members.
	[JsonSourceGenerationOptions(JsonSerializerDefaults.Web)]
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
	[JsonSerializable(typeof(string))]
	[JsonSerializable(typeof(SubmitTeltetecAnswerRequest))]
	[JsonSerializable(typeof(SubmitTeltetecResultRequest))]
	[JsonSerializable(typeof(TeltetecQuiz))]
	[JsonSerializable(typeof(CanPlayLeaderboardResponse))]

	// Drills
	[JsonSerializable(typeof(CreateDrillConfigurationRequest))]
	[JsonSerializable(typeof(CreateDrillConfigurationResponse))]
	[JsonSerializable(typeof(UpdateDrillConfigurationRequest))]
	[JsonSerializable(typeof(UpdateDrillConfigurationResponse))]
	[JsonSerializable(typeof(GetDrillConfigurationResponse))]
	[JsonSerializable(typeof(Sync.ChangesPage<DrillConfigurationDto>))]
	[JsonSerializable(typeof(SubmitDrillHandsRequest))]
	[JsonSerializable(typeof(SubmitDrillHandsResponse))]
	[JsonSerializable(typeof(GetDrillHandResponse))]
	[JsonSerializable(typeof(GetDrillStatsResponse))]
	[JsonSerializable(typeof(Sync.ChangesPage<DrillHandHistory>))]

	// Drill Leaderboards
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
	[JsonSerializable(typeof(Dictionary<string, bool>))]
	public partial class BelrirelApiJsonContext : JsonSerializerContext
	{
	}
}

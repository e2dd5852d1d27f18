using Belrirel.Api.Contracts;
using Belrirel.Api.Contracts.App;
using Belrirel.Api.Contracts.Account;
using Belrirel.Api.Contracts.Account.Plans;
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
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Belrirel.Api.Contracts;

/// <summary>
/// Source-generated, AOT-safe <see cref="JsonSerializerContext"/> covering every type that flows
/// through API model binding, response writing, and the client sync deserializer.
/// </summary>
[JsonSourceGenerationOptions(JsonSerializerDefaults.Web)]

// ── Primitives ────────────────────────────────────────────────────────────────
[JsonSerializable(typeof(string))]
[JsonSerializable(typeof(Dictionary<string, bool>))]

[JsonSerializable(typeof(RiverSolveInfo))]

// ── Solver ────────────────────────────────────────────────────────────────────
[JsonSerializable(typeof(SubmitDrillHandsRequest))] [JsonSerializable(typeof(SubmitDrillHandsResponse))] [JsonSerializable(typeof(GetDrillHandResponse))] [JsonSerializable(typeof(GetDrillStatsResponse))]

// ── Hand reports ──────────────────────────────────────────────────────────────
[JsonSerializable(typeof(ResolveFlopReportResponse))]
[JsonSerializable(typeof(FlopReportMetaResponse))]
[JsonSerializable(typeof(FlopReportBoardsResponse))]
[JsonSerializable(typeof(FlopReportEagerResponse))]
[JsonSerializable(typeof(FlopReportDetailResponse))]
[JsonSerializable(typeof(FlopReportHandAggResponse))]
[JsonSerializable(typeof(FlopReportCategoryTotalsResponse))]

// ── Preflop trainer ───────────────────────────────────────────────────────────
[JsonSerializable(typeof(CreateDrillConfigurationRequest))] [JsonSerializable(typeof(CreateDrillConfigurationResponse))] [JsonSerializable(typeof(UpdateDrillConfigurationRequest))] [JsonSerializable(typeof(UpdateDrillConfigurationResponse))] [JsonSerializable(typeof(GetDrillConfigurationResponse))]

// ── Leaderboards ──────────────────────────────────────────────────────────────
[JsonSerializable(typeof(DrillLeaderboardsResponse))] [JsonSerializable(typeof(DrillLeaderboardPlayersResponse))] [JsonSerializable(typeof(DrillLeaderboardReportHandRequest))] [JsonSerializable(typeof(DrillLeaderboardReportHandResponse))] [JsonSerializable(typeof(CanPlayLeaderboardResponse))] [JsonSerializable(typeof(GetUsersBestLeaderboardPerformanceResponse))]
[JsonSerializable(typeof(LeaderboardPlayer))]
[JsonSerializable(typeof(List<PreflopTrainerGameFormatGroup>))]

// ── Drop-off notifications ────────────────────────────────────────────────────
[JsonSerializable(typeof(GetNotificationsResponse))]
[JsonSerializable(typeof(CreateNotificationRequest))]
[JsonSerializable(typeof(MarkNotificationsAsSeenRequest))]

// ── Onboarding ────────────────────────────────────────────────────────────────
[JsonSerializable(typeof(OnboardingQuestionnaireSnapshot))]
[JsonSerializable(typeof(StartOnboardingQuestionnaireRequest))]
[JsonSerializable(typeof(SaveOnboardingQuestionnaireAnswerRequest))]
[JsonSerializable(typeof(SubmitOnboardingQuestionnaireRequest))]

// ── Sims (equity calculations) ────────────────────────────────────────────────
[JsonSerializable(typeof(SimLibrariesResponse))]
[JsonSerializable(typeof(RecalcRequest))]
[JsonSerializable(typeof(RecalcProgressEvent))]

// ── App configuration ─────────────────────────────────────────────────────────
[JsonSerializable(typeof(GetClientSettingsResponse))]
[JsonSerializable(typeof(MobileAppUpdateInfo))]

// ── Free usage limits ─────────────────────────────────────────────────────────
[JsonSerializable(typeof(GetFreeUsageLimitsResponse))]

// ── Subscription / payments ───────────────────────────────────────────────────
[JsonSerializable(typeof(GetSubscriptionPlansResponseV2))]
[JsonSerializable(typeof(List<SubscriptionPromotionV2>))]
[JsonSerializable(typeof(TrialToSaleResponse))]
[JsonSerializable(typeof(CreateCheckoutSessionRequest))]
[JsonSerializable(typeof(CreateCheckoutSessionResponse))]
[JsonSerializable(typeof(CreateBillingPortalSessionResponse))]
[JsonSerializable(typeof(ChangeSubscriptionPlanRequest))]
[JsonSerializable(typeof(SubscriptionOperationRequest))]
[JsonSerializable(typeof(SubscriptionMutationResponse))]

// ── Account profile ───────────────────────────────────────────────────────────
[JsonSerializable(typeof(UpdateUsernameRequest))]
[JsonSerializable(typeof(UpdateUsernameResponse))]
[JsonSerializable(typeof(UpdateAvatarRequest))]
[JsonSerializable(typeof(UpdateAvatarResponse))]
[JsonSerializable(typeof(GetSubscriptionStatusResponse))]
[JsonSerializable(typeof(GetAccountPlanResponse))]

// ── Sync engine (server re-serializes ChangesPage<T> for incremental sync) ────
// Sub-records of DrillConfigurationDto are transitively covered — source-gen enumerates the
// full referenced type graph for each root type.
[JsonSerializable(typeof(ChangesPage<DrillConfigurationDto>))]
[JsonSerializable(typeof(ChangesPage<DrillHandHistory>))]

// ── Teltetec (daily fun trivia) ─────────────────────────────────────────────────
[JsonSerializable(typeof(TeltetecQuiz))]
[JsonSerializable(typeof(GetCardlesResponse))]
[JsonSerializable(typeof(SubmitTeltetecResultRequest))]
[JsonSerializable(typeof(SubmitTeltetecAnswerRequest))]

// ── Store validation (Apple / Google IAP) ─────────────────────────────────────
[JsonSerializable(typeof(IosReceiptValidationResponse))]
[JsonSerializable(typeof(AndroidPurchaseValidationResponse))]
[JsonSerializable(typeof(LinkSubscriptionRequest))]
[JsonSerializable(typeof(VerifyPurchaseRequest))]
[JsonSerializable(typeof(CheckIntroOfferEligibilityRequest))]
[JsonSerializable(typeof(CheckIntroOfferEligibilityResponse))]
[JsonSerializable(typeof(CheckAndroidIntroOfferEligibilityRequest))]
[JsonSerializable(typeof(CheckAndroidIntroOfferEligibilityResponse))]
[JsonSerializable(typeof(PromotionalOfferSignatureRequest))]
[JsonSerializable(typeof(PromotionalOfferSignatureResponse))]
public partial class BelrirelApiJsonContext : JsonSerializerContext;

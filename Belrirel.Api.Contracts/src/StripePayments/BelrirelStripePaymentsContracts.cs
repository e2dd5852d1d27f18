/*
 * Data contracts for the version 2 subscription plan and payment endpoints. A plans response holds
 * promotions, and each promotion carries its feature categories and its priced tiers. The file
 * also defines the request and result shapes for tiered checkout, trial conversion and plan
 * changes.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using Belrirel.Core.Constants;

namespace Belrirel.Api.Contracts.StripePayments;

public class GetSubscriptionPlansResponseV2
{
  /// <summary>
  /// Defaults to 2, so a newly built response states its schema version without the caller setting
  /// it.
  /// </summary>
  public int Version { get; set; } = 2;
  public List<SubscriptionPromotionV2> Plans { get; set; } = new();
}

public class SubscriptionPromotionV2
{
  public string Title { get; set; } = "";
  public string Description { get; set; } = "";
  public List<FeatureCategory> Features { get; set; } = new();
  public List<SubscriptionTierV2> Tiers { get; set; } = new();
}

public class SubscriptionTierV2
{
  public string Id { get; set; } = "";
  public string Name { get; set; } = "";
  public decimal MonthlyPrice { get; set; }
  /// <summary>
  /// Nullable, unlike MonthlyPrice, so a tier can be sent without any annual price.
  /// </summary>
  public decimal? AnnualPrice { get; set; }
  public int? MohConsumerDrillRuns { get; set; }

  public decimal? PromoMonthlyPrice { get; set; }
  public decimal? PromoAnnualPrice { get; set; }

  public bool IsPromotionTier { get; set; }

  public int? BoostedMaxAutoSavesPerDrill { get; set; }

  public int? ExecutionProAdditionalDeepSolveEngines { get; set; }

  public int? ExecutionProMaxHandsPerSession { get; set; }
}

public class CreateTieredCheckoutSessionRequestV2
{
  public string TierId { get; set; } = "";
  public string? BackendUrl { get; set; }
  public Guid? SalesEventId { get; set; }
}

public class TrialToSaleResponse
{
  public bool Converted { get; set; }
  public decimal? AmountCaptured { get; set; }
  public bool NowActive { get; set; }
}

/// <summary>
/// ConfirmedChargeNow is optional and stays false unless the caller sets it.
/// </summary>
public record ChangeSubscriptionPlanRequest(string TargetTierId, Guid OperationId, bool ConfirmedChargeNow = false);

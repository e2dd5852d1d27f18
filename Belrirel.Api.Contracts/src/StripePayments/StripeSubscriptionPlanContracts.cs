/*
 * Subscription plan listing. Each promotion has an id, a Stripe price id, display strings and an
 * amount to charge now, which starts at 0. A separate reply reports trial-to-sale eligibility.
 */
namespace Belrirel.Api.Contracts.StripePayments;

public class GetSubscriptionPlansResponseV2
{
    public List<SubscriptionPromotionV2>? Promotions { get; set; } = new();
}

public class SubscriptionPromotionV2
{
    public string Id { get; set; } = null!;
    public string? DisplayPrice { get; set; } = null!;
    public string? BundlePrice { get; set; } = null!;
    public string PriceId { get; set; } = null!;
    public decimal AmountToChargeNow { get; set; } = 0;
}

public class TrialToSaleResponse
{
    public bool TrialToSaleEligible { get; set; }
    public bool IsNewSubscription { get; set; }
    public bool ProratedUpgradeOnNextCycle { get; set; }
    public string? SchedulePhaseEffectiveAt { get; set; } // ISO UTC, only if provided
}

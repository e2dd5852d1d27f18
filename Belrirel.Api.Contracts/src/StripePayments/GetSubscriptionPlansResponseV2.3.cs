using Belrirel.Api.Contracts.StripePayments.Models;

namespace Belrirel.Api.Contracts.StripePayments;

/// <summary>
/// Response containing subscription tier definitions and platform-specific promotional pricing.
/// This is the new architecture response that uses separate tier and promotion entities.
/// </summary>
public class GetSubscriptionPlansResponseV2
{
    /// <summary>
    /// Base subscription tier definitions with base pricing (Trial, Monthly, Quarterly, Annual).
    /// </summary>
    public List<SubscriptionTierV2> SubscriptionTiers { get; set; } = new();

    /// <summary>
    /// Active promotions for iOS platform with sale pricing and StoreKit configuration.
    /// </summary>
    public List<SubscriptionPromotionV2>? IosPromotions { get; set; }

    /// <summary>
    /// Active promotions for Android platform with sale pricing and Google Play configuration.
    /// </summary>
    public List<SubscriptionPromotionV2>? AndroidPromotions { get; set; }
}

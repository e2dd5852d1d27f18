using Belrirel.Ui.Shared.AppStore;
using Belrirel.Ui.Shared.AppStore.Models;
using Belrirel.Ui.Shared.PlayStore;
using Belrirel.Ui.Shared.PlayStore.Models;

namespace Belrirel.Ui.Shared.Paywall;

/// <summary>
/// A store's selection of the listed offer a sale paywall sells on, resolved against the product's listed offers.
/// </summary>
/// <typeparam name="T">The store's offer type.</typeparam>
/// <param name="ListedOffer">The listed offer to sell on when resolution succeeds; otherwise <see langword="null"/>.</param>
/// <param name="IsTrialVariant">
/// Whether the listed offer carries an introductory phase, so the offer's trial state is known without inference.
/// Only Android answers this; always <see langword="false"/> on iOS.
/// </param>
/// <param name="UnsoldNamedId">
/// When the selection failed because a configured named offer was not listed, that configured id; otherwise
/// <see langword="null"/> (no names configured, or nothing purchasable).
/// </param>
public readonly record struct SaleStoreOfferSelection<T>(T? ListedOffer, bool IsTrialVariant, string? UnsoldNamedId)
    where T : class;

/// <summary>
/// Selects the listed offer a sale paywall sells on, against the product's listed offers.
/// </summary>
/// <remarks>
/// PURE and store-free: it takes the product's listed offers and the configured named ids and answers one
/// selection, so both platforms share it and the named-id mismatch it surfaces reaches the one shared
/// diagnostic. No product query and no purchase remain.
/// </remarks>
public static class SaleStoreOfferSelector
{
    /// <summary>
    /// Selects the iOS introductory offer, matched on <see cref="IosProductDiscount.ProductId"/>.
    /// </summary>
    /// <param name="productId">The product the entitlement belongs to.</param>
    /// <param name="discounts">The product's listed introductory offers.</param>
    /// <param name="promotionId">The campaign's promotion id, for the rule-derived identifier.</param>
    /// <param name="saleOfferId">The <c>saleOfferId</c> naming the offer, or <see langword="null"/> for the rule.</param>
    public static SaleStoreOfferSelection<IosProductDiscount> SelectIos(
        string productId,
        IReadOnlyList<IosProductDiscount> discounts,
        Guid promotionId,
        string? saleOfferId)
    {
        // Rule mode ranges over every listed discount regardless of productId and never reports an
        // unsold id.
        if (saleOfferId is null)
        {
            string? identifier = SaleDiscountIds.SelectDiscountId(
                discounts.Select(d => d.Identifier), promotionId);

            // If several listings share the chosen identifier, the first one listed is taken.
            return identifier is null ? default : new SaleStoreOfferSelection<IosProductDiscount>(
                discounts.First(d => d.Identifier == identifier), false, null);
        }

        // Named ids match only this product's discounts, compared ordinally.
        var (hit, matches) = MatchNamed(
            discounts.Where(d => string.Equals(d.ProductId, productId, StringComparison.Ordinal)),
            saleOfferId, d => d.Identifier);

        // A named offer that was not listed — or two listed under one identifier — is Unsold, the one
        // mismatch the shared diagnostic surfaces (nothing purchasable when names are unset).
        if (matches != 1)
        {
            // A blank saleOfferId also lands here, carrying that blank id, since a blank name
            // matches nothing.
            return Unsold<IosProductDiscount>(saleOfferId);
        }

        // A named offer with no formatted price is not Sellable; it answers Undetermined instead.
        return string.IsNullOrWhiteSpace(hit!.FormattedPrice)
            ? default
            : new SaleStoreOfferSelection<IosProductDiscount>(hit, false, null);
    }

    /// <summary>
    /// Selects the Android subscription offer: named mode when either id is configured,
    /// where the free-trial slot and the discount slot are separate; otherwise the naming-rule mode.
    /// </summary>
    /// <param name="basePlanId">The iap-catalog base plan id whose listed offers to search.</param>
    /// <param name="offers">The listed offers.</param>
    /// <param name="promotionId">The campaign's promotion id, for the rule mode.</param>
    /// <param name="saleOfferId">The discount <c>saleOfferId</c>, or <see langword="null"/>.</param>
    /// <param name="saleTrialOfferId">The free-trial <c>saleTrialOfferId</c>, or <see langword="null"/>.</param>
    /// <param name="wantTrial">Whether this slot stands for the free trial (rule mode's phase selector).</param>
    /// <remarks>
    /// In named mode a trial name that does not resolve falls through to the discount slot when a discount
    /// name is configured; otherwise, as with a discount name that does not resolve, the product is Unsold.
    /// </remarks>
    public static SaleStoreOfferSelection<AndroidSubscriptionOffer> SelectAndroid(
        string basePlanId,
        IReadOnlyList<AndroidSubscriptionOffer> offers,
        Guid promotionId,
        string? saleOfferId,
        string? saleTrialOfferId,
        bool wantTrial)
    {
        // Rule mode searches every listed offer, not only those under basePlanId.
        if (saleOfferId is null && saleTrialOfferId is null)
        {
            return SelectAndroidByNamingRule(offers, promotionId, wantTrial);
        }

        // Named ids resolve only under this base plan, so an id listed on another plan counts as
        // not listed.
        var eligible = offers
            .Where(o => string.Equals(o.BasePlanId, basePlanId, StringComparison.Ordinal))
            .ToList();

        // A trial slot with a MALFORMED (empty or whitespace) configured name cannot resolve; it is
        // Unsold here.
        if (wantTrial && saleTrialOfferId is not null && string.IsNullOrWhiteSpace(saleTrialOfferId))
        {
            // A blank trial name is Unsold even when a discount name is configured, unlike an
            // unresolved trial name, which falls through to the discount.
            return Unsold<AndroidSubscriptionOffer>(saleTrialOfferId);
        }

        // The free-trial slot binds a single listed offer unless that offer is known to charge. Two
        // offers listed under the trial name, or a trial name that does not resolve with no discount
        // name configured, leave the product Unsold.
        if (wantTrial && saleTrialOfferId is not null)
        {
            (AndroidSubscriptionOffer? trialHit, int trialMatches) =
                MatchNamed(eligible, saleTrialOfferId, o => o.OfferId);

            // A null HasFreePhase passes, so only an offer known to charge falls through to the
            // discount name. Sellable can still answer Undetermined when the token or paid price
            // is blank.
            if (trialMatches == 1 && trialHit!.HasFreePhase is not false)
            {
                return Sellable(trialHit, true);
            }

            if (trialMatches > 1 || saleOfferId is null)
            {
                return Unsold<AndroidSubscriptionOffer>(saleTrialOfferId);
            }
        }

        // Reached without a discount name only on the discount slot, because a trial slot with no
        // discount name has already returned above. So the trial name is set here, though it may
        // be blank, and a blank name counts as unresolved.
        if (saleOfferId is null)
        {
            // Here the trial name is the ONLY configured name and this slot has no discount to sell:
            // the trial name must still resolve to one listed offer, or the product is Unsold.
            if (MatchNamed(eligible, saleTrialOfferId!, o => o.OfferId).Matches != 1)
            {
                return Unsold<AndroidSubscriptionOffer>(saleTrialOfferId);
            }

            return default;
        }

        (AndroidSubscriptionOffer? hit, int matches) = MatchNamed(
            eligible, saleOfferId, o => o.OfferId);

        if (matches != 1)
        {
            return Unsold<AndroidSubscriptionOffer>(saleOfferId);
        }

        // The discount slot always sells as non-trial, even on a trial slot that fell through to
        // it.
        return Sellable(hit!, false);
    }

    private static SaleStoreOfferSelection<AndroidSubscriptionOffer> SelectAndroidByNamingRule(
        IReadOnlyList<AndroidSubscriptionOffer> offers,
        Guid promotionId,
        bool wantTrial)
    {
        var offerIds = offers.Select(o => o.OfferId).ToList();
        string? offerId = SaleOfferIds.SelectOfferId(offerIds, promotionId, wantTrial);

        // The trial device falls back to the ex-trial form only while no trial candidate exists.
        bool asTrial = wantTrial;

        // When a trial-bonus id is listed but the rule still picks none, the slot stays empty
        // rather than selling the ex-trial form.
        if (offerId is null && wantTrial && !HasTrialBonusCandidate(offerIds, promotionId))
        {
            offerId = SaleOfferIds.SelectOfferId(offerIds, promotionId, false);
            asTrial = false;
        }

        // asTrial stays true only when the trial form was found; the ex-trial fallback sells as
        // non-trial.
        return offerId is null ? default : new SaleStoreOfferSelection<AndroidSubscriptionOffer>(
            offers.First(o => o.OfferId == offerId), asTrial, null);
    }

    private static bool HasTrialBonusCandidate(IEnumerable<string?> offerIds, Guid promotionId)
        => offerIds.Any(id => SaleOfferIds.TryParse(id, promotionId, out _, out bool isTrialBonus) && isTrialBonus);

    private static (T? Hit, int Matches) MatchNamed<T>(
        IEnumerable<T> listed, string namedId, Func<T, string?> identifierOf)
        where T : class
    {
        // A blank name matches nothing: the callers decide what a blank name means.
        if (string.IsNullOrWhiteSpace(namedId))
        {
            return (null, 0);
        }

        T? hit = null;
        int matches = 0;

        // Counting every match instead of stopping at the first is what exposes a duplicated
        // identifier.
        foreach (T offer in listed)
        {
            if (string.Equals(identifierOf(offer), namedId, StringComparison.Ordinal))
            {
                hit = offer;
                matches++;
            }
        }

        // hit holds the last match, so it is returned only when exactly one matched. The count
        // still tells the caller "none" from "duplicated".
        return matches == 1 ? (hit, 1) : (null, matches);
    }

    private static SaleStoreOfferSelection<AndroidSubscriptionOffer> Sellable(
        AndroidSubscriptionOffer offer, bool isTrialVariant)
    {
        // Android sells only an offer with a purchasable token and a formatted paid price; any other
        // offer answers Undetermined.
        return !string.IsNullOrWhiteSpace(offer.OfferToken) && !string.IsNullOrWhiteSpace(offer.FormattedPaidPrice)
            ? new SaleStoreOfferSelection<AndroidSubscriptionOffer>(offer, isTrialVariant, null)
            : default;
    }

    /// <summary>
    /// Unlike default, this carries the configured id for the shared diagnostic. A default
    /// selection is Undetermined, with nothing to report.
    /// </summary>
    private static SaleStoreOfferSelection<T> Unsold<T>(string? namedId) where T : class
        => new(null, false, namedId);
}

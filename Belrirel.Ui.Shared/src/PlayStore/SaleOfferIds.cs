using System;
using System.Collections.Generic;
using System.Globalization;

namespace Belrirel.Ui.Shared.PlayStore;

/// <summary>
/// Per-campaign offer-id namespace for the Play sale. Every offer id a campaign owns starts with
/// <c>ls-</c>, the first eight characters of <c>promotionId.ToString("N")</c> and a <c>-</c>. It then carries
/// a monotonic <c>r</c><c>N</c> revision and, optionally, the <c>-tb</c> trial-bonus suffix. This lets the client
/// name the exact offer a campaign contributed to a parent base plan. Call sites go through
/// <see cref="PrefixFor"/> / <see cref="TryParse"/> rather than rebuilding the prefix themselves.
/// </summary>
public static class SaleOfferIds
{
    public const string Prefix = "ls-";
    public const string TrialBonusSuffix = "-tb";

    /// <summary><c>ls-</c> plus the first eight characters of <c>promotionId.ToString("N")</c>, followed by <c>-</c>.</summary>
    public static string PrefixFor(Guid promotionId)
        => Prefix + promotionId.ToString("N")[..8] + "-";

    /// <summary>Whether the offer id belongs to a Belrirel Pro sale campaign at all.</summary>
    public static bool IsSaleOfferId(string? offerId)
        => offerId is not null && offerId.StartsWith(Prefix, StringComparison.Ordinal);

    /// <summary>
    /// Parses one offer id against a campaign's prefix (<see cref="PrefixFor"/>). It yields the <c>r{N}</c>
    /// revision and whether the id carries the <c>-tb</c> trial-bonus suffix.
    /// </summary>
    public static bool TryParse(string? offerId, Guid promotionId, out int revision, out bool isTrialBonus)
        => TryParseWithPrefix(offerId, PrefixFor(promotionId), out revision, out isTrialBonus);

    private static bool TryParseWithPrefix(string? offerId, string prefix, out int revision, out bool isTrialBonus)
    {
        // The outs are set before any early return, so a failed parse always reports revision 0
        // and no trial bonus.
        revision = 0;
        isTrialBonus = false;
        if (offerId is null || !offerId.StartsWith(prefix, StringComparison.Ordinal))
            return false;

        var tail = offerId.AsSpan(prefix.Length);
        // The suffix is stripped before the revision is read, so "ls-<8 chars>-r3-tb" gives
        // revision 3 with the trial bonus set.
        if (tail.EndsWith(TrialBonusSuffix, StringComparison.Ordinal))
        {
            isTrialBonus = true;
            tail = tail[..^TrialBonusSuffix.Length];
        }

        // This rules out a bare "r" with no digits and any tail that does not start with "r".
        if (tail.Length < 2 || tail[0] != 'r')
            return false;
        // NumberStyles.None rejects signs and whitespace, and overflow fails. Leading zeros still
        // parse, so "r03" and "r3" are both revision 3.
        return int.TryParse(tail[1..], NumberStyles.None, CultureInfo.InvariantCulture, out revision);
    }

    /// <summary>
    /// Picks the offer id a campaign owns on a parent base plan. Among <paramref name="offerIds"/>, it considers
    /// the ones that carry this campaign's prefix and whose <c>-tb</c> suffix matches <paramref name="trialBonus"/>.
    /// It returns the one with the highest <c>r</c><c>N</c> revision. When that top revision is claimed more than
    /// once, nothing is returned.
    /// </summary>
    public static string? SelectOfferId(IEnumerable<string> offerIds, Guid promotionId, bool trialBonus)
    {
        var prefix = PrefixFor(promotionId);
        string? best = null;
        // Starting below zero lets a lone "r0" offer win.
        var bestRevision = -1;
        var tie = false;
        foreach (var id in offerIds)
        {
            if (TryParseWithPrefix(id, prefix, out var revision, out var bonus) && bonus == trialBonus)
            {
                // A strictly higher revision clears any tie seen on a lower one. The order of the
                // ids does not change the result.
                if (revision > bestRevision) { best = id; bestRevision = revision; tie = false; }
                else if (revision == bestRevision) tie = true;
            }
        }
        // No matching id and a tied top revision both come back as null.
        return tie ? null : best;
    }
}

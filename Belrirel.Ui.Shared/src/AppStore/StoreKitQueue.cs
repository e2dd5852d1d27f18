using System;
using System.Collections.Generic;
using System.Globalization;

namespace Belrirel.Ui.Shared.AppStore;

/// <summary>
/// An unfinished paid transaction from the StoreKit queue, with its native handle, its identifiers
/// and its account stamp. <see cref="Native"/> optionally carries the queue's own record of the
/// transaction.
/// </summary>
public sealed record IosQueuedTransaction(
    nint Handle,
    string TransactionIdentifier,
    string ProductId,
    string? ApplicationUsername,
    object? Native = null);

/// <summary>
/// The account a recovered purchase links with: the user id and the bearer token that proves it.
/// </summary>
public sealed record IosLinkCredentials(string UserId, string AccessToken);

/// <summary>
/// The App Store discount-id scheme for sale variants. A promotion has one discount identifier per
/// pricing revision, in the form <c>ls_&lt;first 8 hex digits of the promotion id&gt;_r&lt;n&gt;</c>.
/// </summary>
public static class SaleDiscountIds
{
    private const string Prefix = "ls_";

    /// <summary>
    /// The identifier with the greatest revision for the promotion. Null when there is none, or when
    /// two identifiers claim the same greatest revision.
    /// </summary>
    public static string? SelectDiscountId(IEnumerable<string> identifiers, Guid promotionId)
    {
        // Example: promotion 3f2504e0-4f89-… gives head "ls_3f2504e0_r". "N" is lowercase and the
        // match is ordinal, so uppercase hex in an identifier never matches.
        var head = Prefix + promotionId.ToString("N").Substring(0, 8) + "_r";
        string? selected = null;
        // Starts below zero so that revision 0 can be selected.
        var selectedRevision = -1;
        var contested = false;
        foreach (var identifier in identifiers)
        {
            if (!TryParseRevision(identifier, head, out var revision))
            {
                continue;
            }

            if (revision > selectedRevision)
            {
                selected = identifier;
                selectedRevision = revision;
                // A higher revision clears a tie among lower ones.
                contested = false;
            }
            else if (revision == selectedRevision)
            {
                // Example: "…_r3" and "…_r3.a" both claim revision 3, so the result is null even
                // if a lower revision exists.
                contested = true;
            }
        }

        return contested ? null : selected;
    }

    /// <summary>
    /// Grammar &lt;prefix&gt;&lt;digits&gt;(.&lt;suffix&gt;|_&lt;suffix&gt;)?, with a non-empty suffix. A revision
    /// beyond the 32-bit range is not recognised.
    /// </summary>
    private static bool TryParseRevision(string? identifier, string prefix, out int revision)
    {
        revision = 0;
        if (identifier is null || !identifier.StartsWith(prefix, StringComparison.Ordinal))
        {
            return false;
        }

        var rest = identifier.AsSpan(prefix.Length);
        var digits = 0;
        while (digits < rest.Length && char.IsAsciiDigit(rest[digits]))
        {
            digits++;
        }

        var tail = rest.Slice(digits);
        // The tail must be empty or a separator followed by at least one character: "_r3.b"
        // passes, while "_r3." and "_r3x" fail.
        if (!tail.IsEmpty && (tail.Length == 1 || tail[0] is not ('.' or '_')))
        {
            return false;
        }

        // With NumberStyles.None there is no sign or whitespace. Empty digits ("_r.a") or overflow
        // fail. Leading zeros parse, so "_r07" and "_r7" tie at 7.
        return int.TryParse(rest.Slice(0, digits), NumberStyles.None, CultureInfo.InvariantCulture, out revision);
    }
}

namespace Belrirel.Ui.Shared.PlayStore;

/// <summary>
/// One row of a Play purchase snapshot (IPlayBillingGateway.QueryPurchasesAsync).
/// PurchaseToken identifies the purchase; Native carries the platform's own purchase object.
/// </summary>
public sealed record PlayPurchaseRow(string PurchaseToken, PlayPurchaseState State, bool IsAcknowledged, object? Native = null)
{
    /// <summary>
    /// Initialised from the positional parameter, keeping the value supplied at construction.
    /// </summary>
    public object? Native { get; init; } = Native;
}

/// <summary>
/// The Play Store base plans Belrirel has ever offered. Explicit until retired by policy:
/// silently hiding every non-current plan would erase real commercial history.
///
/// No product id alone identifies a Play purchase. Shared
/// consumers must pair ProductId with one of these BasePlanIds.
/// </summary>
public static class PlayCatalog
{
    public const string ProProductId = "belrirel_pro";
    /// <summary>
    /// Plan ids only. Pair with ProductId when matching a purchase or offer.
    /// </summary>
    public static readonly System.Collections.Generic.IReadOnlySet<string> HistoricalBasePlanIds = new System.Collections.Generic.HashSet<string>(
        new[] { "monthly-autorenewing", "annual-autorenewing" },
        System.StringComparer.Ordinal);

    /// <summary>
    /// Built once from the set, so it follows HashSet enumeration order. That order is not
    /// guaranteed to match the array order.
    /// </summary>
    public static readonly System.Collections.Generic.IReadOnlyCollection<PlayBasePlan> HistoricalBasePlans =
        System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(HistoricalBasePlanIds, id => new PlayBasePlan(ProProductId, id)));
}

/// <summary>
/// A Play catalog cell: one subscription product offered under one of its base
/// plans.
/// </summary>
public sealed record PlayBasePlan(string ProductId, string BasePlanId);

/// <summary>
/// The account identifier reported to Play for a user: the lowercase hex SHA-256 of the
/// user id's canonical GUID form. Pure string transform — no Android/Java reference, so it
/// is directly unit-testable off-device.
/// </summary>
public static class PlayPurchaserId
{
    /// <summary>
    /// The wire value itself is the lowercase 64-character hex digest; null when the user id
    /// is not a GUID.
    /// </summary>
    public static string? From(string? userId)
    {
        // Null and non-GUID input return null. Every spelling TryParse accepts (braces, no
        // hyphens, upper case) normalises below, so equivalent ids hash alike.
        if (!System.Guid.TryParse(userId, out var userGuid)) return null;

        // The "D" form is 36 lowercase hyphenated characters, which is 36 UTF-8 bytes.
        var bytes = System.Text.Encoding.UTF8.GetBytes(userGuid.ToString("D"));
        // The 32-byte SHA-256 digest becomes 64 lowercase hex characters.
        return System.Convert.ToHexStringLower(System.Security.Cryptography.SHA256.HashData(bytes));
    }
}

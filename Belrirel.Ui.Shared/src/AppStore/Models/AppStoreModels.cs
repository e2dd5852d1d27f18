namespace Belrirel.Ui.Shared.AppStore.Models;

/// <summary>
/// An App Store subscription product as listed on the device, with its formatted price and the
/// introductory offers listed for it.
/// </summary>
public sealed record Product(
    string Id,
    string Title,
    string Price,
    IReadOnlyList<IosProductDiscount> Discounts);

/// <summary>
/// One introductory offer listed for a product.
/// </summary>
public sealed record IosProductDiscount(
    string ProductId,
    string Identifier,
    string FormattedPrice);

/// <summary>
/// A purchase with a promotional offer, carrying the server's signature for it.
/// </summary>
public sealed record IosPromotionalPurchaseRequest(
    string ProductId,
    string OfferId,
    string KeyId,
    Guid Nonce,
    long Timestamp,
    string Signature,
    string? ApplicationUsername);

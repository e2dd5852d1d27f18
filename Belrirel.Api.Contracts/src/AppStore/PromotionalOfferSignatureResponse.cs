using System;

namespace Belrirel.Api.Contracts.AppStore;

/// <summary>
/// Response containing a promotional offer signature for App Store purchases.
/// Used to authenticate promotional offers for eligible iOS users.
/// </summary>
public class PromotionalOfferSignatureResponse
{
    /// <summary>
    /// The App Store promotional offer signature.
    /// </summary>
    public string Signature { get; init; }

    /// <summary>
    /// The key identifier used for signing.
    /// </summary>
    public string KeyId { get; init; }

    /// <summary>
    /// Unix timestamp in milliseconds when the signature was created.
    /// </summary>
    public long Timestamp { get; init; }

    /// <summary>
    /// The promotional offer identifier.
    /// </summary>
    public string OfferIdentifier { get; init; }

    /// <summary>
    /// The App Store product identifier.
    /// </summary>
    public string ProductIdentifier { get; init; }

    /// <summary>
    /// Random UUID nonce used for offer authentication.
    /// </summary>
    public Guid Nonce { get; init; }
}

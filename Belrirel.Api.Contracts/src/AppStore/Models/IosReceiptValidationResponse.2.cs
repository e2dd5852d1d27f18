/*
 * Receipt validation reply in two layers. Fields with JsonPropertyName map the snake_case JSON of
 * the validation reply, while the JsonIgnore fields are filled after parsing and are never read
 * from or written to JSON. Two status values coexist: the numeric Status from the JSON, and
 * Status2, the computed SubscriptionStatus, which starts at None.
 */
using Belrirel.Server.Subscriptions.Interfaces;
using System.Text.Json.Serialization;
using SubscriptionStatus = Belrirel.Server.Subscriptions.Enums.SubscriptionStatus;

namespace Belrirel.Api.Contracts.AppStore.Models;

public record IosReceiptValidationResponse
{
    [JsonPropertyName("status")]
    public int Status { get; set; }

    [JsonPropertyName("environment")]
    public required string Environment { get; set; }

    [JsonPropertyName("receipt")]
    public Receipt? Receipt { get; set; }

    [JsonPropertyName("latest_receipt_info")]
    public List<LatestReceiptInfo>? LatestReceiptInfo { get; set; }

    [JsonPropertyName("pending_renewal_info")]
    public List<PendingRenewalInfo>? PendingRenewalInfo { get; set; }

    /// <summary>Computed from receipt validation</summary>
    [JsonIgnore]
    public bool IsValid { get; set; }

    /// <summary>Computed from receipt processing</summary>
    [JsonIgnore]
    public SubscriptionStatus Status2 { get; set; } = SubscriptionStatus.None;

    /// <summary>DateTime in UTC</summary>
    [JsonIgnore]
    public DateTime? ExpiresDate { get; set; }

    [JsonIgnore]
    public bool? IsTrial { get; set; }

    [JsonIgnore]
    public bool? IsIntroOffer { get; set; }

    [JsonIgnore]
    public string? TransactionType { get; set; }

    [JsonIgnore]
    public string? OfferType { get; set; }
}

/*
 * Describes an account's plan as three optional parts (active, trial and offer subscription
 * details), each serialized under an explicit camelCase JSON name, and any of them may be null.
 */
using System.Text.Json.Serialization;
using Belrirel.Api.Contracts.Account.Models;

namespace Belrirel.Api.Contracts.Account.Plans;

public class GetAccountPlanResponse
{
    [JsonPropertyName("activeSubscriptionDetails")]
    public AccountSubscriptionDetails? ActiveSubscriptionDetails { get; init; }
    
    [JsonPropertyName("trialSubscriptionDetails")]
    public AccountTrialDetails? TrialSubscriptionDetails { get; init; }

    [JsonPropertyName("offerSubscriptionDetails")]
    public AccountOfferDetails? OfferSubscriptionDetails { get; init; }
}

namespace Belrirel.Api.Contracts.StripePayments;

/// <summary>
/// Response for creating a Stripe billing portal session
/// </summary>
public class CreateBillingPortalSessionResponse
{
    /// <summary>
    /// Declared non-null, but stays null until the endpoint assigns it.
    /// </summary>
    public string Url { get; set; } = null!;
}

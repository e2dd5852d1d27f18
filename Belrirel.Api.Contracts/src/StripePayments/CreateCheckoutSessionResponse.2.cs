namespace Belrirel.Api.Contracts.StripePayments;

/// <summary>
/// Response for creating a Stripe checkout session
/// </summary>
public class CreateCheckoutSessionResponse
{
    /// <summary>
    /// Both stay null unless set; web defaults still write them.
    /// </summary>
    public string? Url { get; set; }
    public string? SessionId { get; set; }
}

namespace Belrirel.Api.Contracts.StripePayments;

/// <summary>
/// Response for getting auto-trial info - returns the trial offer if eligible
/// </summary>
public class TrialToSaleResponse
{
    
}

/*
 * Returns a checkout session URL that the constructor fixes and nothing later changes.
 */
using System.Dynamic;
using Belrirel.Api.Contracts.Common;

namespace Belrirel.Api.Contracts.StripePayments;

public class CreateCheckoutSessionResponse(string url) : ResponseBase
{
    public string Url { get; } = url;
}

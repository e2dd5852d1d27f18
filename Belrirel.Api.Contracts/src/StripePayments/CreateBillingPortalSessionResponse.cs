using System.Security.Principal;
using Belrirel.Api.Contracts.Common;
using Belrirel.Core;

namespace Belrirel.Api.Contracts.StripePayments;

/// <summary>
/// Response containing the billing portal session URL.
/// </summary>
public sealed class CreateBillingPortalSessionResponse(string url) : ResponseBase
{
    /// <summary>
    /// The URL to navigate to the billing portal session.
    /// </summary>
    public string Url { get; } = url;
}

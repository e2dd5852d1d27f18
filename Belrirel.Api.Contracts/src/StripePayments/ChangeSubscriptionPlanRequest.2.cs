using System.ComponentModel.DataAnnotations;
using Belrirel.Api.Contracts.StripePayments.Models;

namespace Belrirel.Api.Contracts.StripePayments;

///
/// This request is sent from the client after the upgrade IAP
/// flow has finished purchasing the currently unknown remote product ID
///
public class ChangeSubscriptionPlanRequest
{
    /// <summary>
    /// The target product identifier to change to (e.g., "plan_monthly", "plan_quarterly", "plan_annual").
    ///
    /// Derived from the unknown remote product ID purchased from the native billing libraries (EntitlementStore | iOS / Google Billing | Android)
    /// </summary>
    public required string NewProductId { get; set; }
}

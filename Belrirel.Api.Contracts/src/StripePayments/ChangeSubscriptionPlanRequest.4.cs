/*
 * Asks to move a user to another plan code; Interval defaults to PlanIntervals.Monthly when not
 * set.
 */
using System;

namespace Belrirel.Api.Contracts.StripePayments;

public class ChangeSubscriptionPlanRequest
{
    public Guid UserId { get; set; }
    public string PlanCode { get; set; }
    public string Interval { get; set; } = PlanIntervals.Monthly;
}

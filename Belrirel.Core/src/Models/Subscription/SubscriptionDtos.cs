namespace Belrirel.Core.Models.Subscription;

public enum SubscriptionStatus
{
    Trialing = 0, // The subscription is in a trial phase.
    Active = 1, // The subscription is active and paid.
    PastDue = 2, // The subscription is past due, typically due to unpaid invoices.
    Canceled = 3, // The subscription has been canceled.
}

/// <summary>
/// The two ActivationsFull members differ only in whether a reset of the registered devices is
/// offered.
/// </summary>
public enum ValidationFailType
{
    InvalidRequest = 0, // Validation request was invalid
    SubscriptionNotActive = 1, // The subscription of the customer is not in an active state.
    ActivationsFullCanReset = 2, // The customer's registered devices are at max capacity, preventing new registrations.
    ActivationsFullCanNotReset = 3, // The customer's registered devices are at max capacity, preventing new registrations.

}

/// <summary>
/// Regular is the only member, and it is 0, so a default SubscriptionType reads as Regular.
/// </summary>
public enum SubscriptionType
{
    Regular = 0
}

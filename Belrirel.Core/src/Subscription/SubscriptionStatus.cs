/*
 * Lists billing states of a subscription; Free, being first, is the default value.
 */
namespace Belrirel.Core.Subscription;

public enum SubscriptionStatus
{
    Free,
    Active,
    PastDue,
    Canceled,
    Paused,
    Trialing
}

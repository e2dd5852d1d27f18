/*
 * Lists the places a subscription can come from; None is the default value.
 */
namespace Belrirel.Core.Subscription;

public enum SubscriptionSource
{
    None,
    IxtaNo,
    Stripe,
    AppleAppStore,
    GooglePlay
}

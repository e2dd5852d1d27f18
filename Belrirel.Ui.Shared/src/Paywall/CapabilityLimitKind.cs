/*
 * Whether a capability limit is unlimited or finite; the default is Unknown.
 */
namespace Belrirel.Ui.Shared.Paywall;

public enum CapabilityLimitKind
{
    Unknown,
    Unlimited,
    Finite
}

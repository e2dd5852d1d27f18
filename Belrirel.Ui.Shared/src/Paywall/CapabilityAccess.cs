/*
 * A plan's access to a capability; the default is Unknown.
 */
namespace Belrirel.Ui.Shared.Paywall;

public enum CapabilityAccess
{
    Unknown,
    Included,
    Excluded,
    Capped
}

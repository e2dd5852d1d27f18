/*
 * Result of claiming verification of an Android purchase.
 */
namespace Belrirel.Ui.Shared.PlayStore;

public enum AndroidVerificationClaim
{
    Unowned,
    AlreadyVerifying,
    Claimed
}

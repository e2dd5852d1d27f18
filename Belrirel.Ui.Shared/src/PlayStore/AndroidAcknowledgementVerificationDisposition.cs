/*
 * Verification outcome for an acknowledgement: valid, authoritatively invalid, or retry.
 */
namespace Belrirel.Ui.Shared.PlayStore;

public enum AndroidAcknowledgementVerificationDisposition
{
    Valid,
    AuthoritativelyInvalid,
    Retry
}

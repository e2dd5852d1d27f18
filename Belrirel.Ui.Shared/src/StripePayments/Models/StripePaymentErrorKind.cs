/*
 * Sorts Stripe payment failures into cancellation, server error or system error.
 */
namespace Belrirel.Ui.Shared.StripePayments.Models;

public enum StripePaymentErrorKind
{
    Cancelled,

    ServerError,

    SystemError
}

/*
 * Purchases a product by id, opens the billing portal and waits for subscription confirmation.
 * Each call is cancellable and returns a Result carrying StripeError.
 */
using System.Threading;
using Belrirel.Results;
using System.Threading.Tasks;
using Belrirel.Ui.Shared.StripePayments.Models;

namespace Belrirel.Ui.Shared.StripePayments;

public interface IStripePaymentsService
{
    Task<Result<StripeError>> Purchase(string productId, CancellationToken token);

    Task<Result<StripeError>> GoToBillingPortal(CancellationToken token);

    Task<Result<StripeError>> WaitForSubscriptionConfirmation(CancellationToken token);
}

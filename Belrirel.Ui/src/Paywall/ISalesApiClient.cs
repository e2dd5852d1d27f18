/*
 * Client for the sales endpoints. It fetches the subscription plans for a payment platform,
 * switches a trial to a sale for a promotion, and obtains a promotional offer signature. Calls
 * that act on an account take the expected user id. Every outcome arrives as a Result that carries
 * an ApiError on failure.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Belrirel.Api.Contracts.AppStore;
using Belrirel.Api.Contracts.StripePayments;
using Belrirel.Results;

namespace Belrirel.Ui.Features.Paywall;

public interface ISalesApiClient
{
	Task<Result<SubscriptionPlansSnapshot, ApiError>> GetSubscriptionPlansAsync(
		PaymentPlatform platform,
		CancellationToken token);

	Task<Result<SubscriptionPlansSnapshot, ApiError>> GetSubscriptionPlansAsync(
		PaymentPlatform platform,
		bool includePlans,
		CancellationToken token);

	Task<Result<TrialToSaleResponse, ApiError>> SwitchTrialToSaleAsync(
		string expectedUserId,
		Guid promotionId,
		CancellationToken token);

	Task<Result<PromotionalOfferSignatureResponse, ApiError>> GetPromotionalOfferSignatureAsync(
		PromotionalOfferSignatureRequest request,
		string expectedUserId,
		CancellationToken token);
}

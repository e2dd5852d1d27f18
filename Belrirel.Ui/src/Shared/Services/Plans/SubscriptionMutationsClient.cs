using Belrirel.Api.Contracts;
using Belrirel.Api.Contracts.StripePayments;
using Belrirel.Results;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Utilities;
using Belrirel.Ui.Utilities.UserSessions;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.Shared.Services.Plans;

/// <summary>
/// The signed-in subscription mutations. Each request is sent once, without retry: it
/// changes money, and a retry before the server has answered could apply a change twice.
/// </summary>
public sealed class SubscriptionMutationsClient : ISubscriptionMutationsClient
{
	private const string Route = "v2/payments/stripe/subscriptions/";

	private readonly IHttpClientFactory _httpClientFactory;
	private readonly ILogger<SubscriptionMutationsClient> _logger;
	private readonly ISubscriptionConnectivityProbe _connectivity;

	public SubscriptionMutationsClient(
		IHttpClientFactory httpClientFactory,
		ILogger<SubscriptionMutationsClient> logger,
		ISubscriptionConnectivityProbe connectivity)
	{
		_httpClientFactory = httpClientFactory;
		_logger = logger;
		_connectivity = connectivity;
	}

	public Task<SubscriptionMutationResult> ChangePlanAsync(
		string targetTierId,
		Guid operationId,
		string expectedUserId,
		bool confirmedChargeNow,
		CancellationToken cancellationToken)
		=> SendAsync(
			"change-plan",
			new ChangeSubscriptionPlanRequest(targetTierId, operationId, confirmedChargeNow),
			BelrirelApiJsonContext.Default.ChangeSubscriptionPlanRequest,
			operationId,
			expectedUserId,
			cancellationToken);

	public Task<SubscriptionMutationResult> CancelAsync(Guid operationId, string expectedUserId, CancellationToken cancellationToken)
		=> SendAsync(
			"cancel",
			new SubscriptionOperationRequest(operationId),
			BelrirelApiJsonContext.Default.SubscriptionOperationRequest,
			operationId,
			expectedUserId,
			cancellationToken);

	public Task<SubscriptionMutationResult> ResumeAsync(Guid operationId, string expectedUserId, CancellationToken cancellationToken)
		=> SendAsync(
			"resume",
			new SubscriptionOperationRequest(operationId),
			BelrirelApiJsonContext.Default.SubscriptionOperationRequest,
			operationId,
			expectedUserId,
			cancellationToken);

	private async Task<SubscriptionMutationResult> SendAsync<TRequest>(
		string action,
		TRequest body,
		System.Text.Json.Serialization.Metadata.JsonTypeInfo<TRequest> bodyTypeInfo,
		Guid operationId,
		string expectedUserId,
		CancellationToken cancellationToken)
	{
		// A change must never be sent while the network certainly is not there. Past this
		// point the request goes out, and every outcome is one this method can name.
		try
		{
			cancellationToken.ThrowIfCancellationRequested();
			var online = await _connectivity.IsOnlineAsync(cancellationToken).ConfigureAwait(false);
			// The probe may return without observing cancellation, so check again: a change
			// cancelled while probing must not go out.
			cancellationToken.ThrowIfCancellationRequested();

			if (!online)
			{
				_logger.LogInformation(
					"Subscription {Action} was not sent: the device is offline",
					action);
				// Nothing was sent, so the screen can say the change certainly did not happen.
				return new SubscriptionMutationResult.Undecided(Error: null, MayHaveReachedApi: false);
			}
		}
		catch (OperationCanceledException)
		{
			_logger.LogInformation(
				"Subscription {Action} was not sent: cancelled before sending",
				action);
			return new SubscriptionMutationResult.Undecided(Error: null, MayHaveReachedApi: false);
		}

		using var request = ApiHttpRequestBuilder.BuildWithJsonContent(
			Route + action,
			HttpMethod.Post,
			body,
			bodyTypeInfo,
			ApiRetry.None);
		request.Options.Set(AccessTokenHandler.ExpectedUserIdKey, expectedUserId);

		// No retry: an answer is either one of this operation or an error, and neither is an
		// invitation to send the change again. A token mishap, which no amount of trying can
		// fix, is the one condition handled before it is classified at all.
		var result = await _httpClientFactory.CreateAuthenticatedNoRetryClient()
			.RequestJsonAsync(request, BelrirelApiJsonContext.Default.SubscriptionMutationResponse, cancellationToken)
			.ConfigureAwait(false);

		// This is checked before success or error, because a request rejected locally never left
		// the device and its error must not be read as the server's answer.
		if (request.Options.TryGetValue(AccessTokenHandler.LocallyRejectedKey, out var dismissed) && dismissed)
		{
			// No token of the signed-in account was available, so the request was not sent for it.
			_logger.LogInformation(
				"Subscription {Action} was not sent: no token of its account is available",
				action);
			return new SubscriptionMutationResult.Undecided(result.IsError ? result.Error : null, MayHaveReachedApi: false);
		}

		if (result.IsSuccess)
		{
			// Trust nothing that does not name the operation this request said it was.
			if (result.Value.OperationId == operationId)
			{
				return new SubscriptionMutationResult.Accepted(result.Value);
			}

			_logger.LogError(
				"The subscription {Action} answer named operation {Answered}, not {Sent}",
				action, result.Value.OperationId, operationId);
			// The server did answer, so the change may have been applied even though this reply
			// cannot confirm it.
			return new SubscriptionMutationResult.Undecided(Error: null, MayHaveReachedApi: true);
		}

		var error = result.Error;

		// A server error code decides the outcome ahead of the status code.
		// "operation_in_progress" is not a refusal, because the outcome is still open, so it stays
		// Undecided.
		var code = SubscriptionErrorCode.Of(error);
		if (code is not null)
		{
			// The server reported a reason the change could not be carried through.
			return code == "operation_in_progress"
				? new SubscriptionMutationResult.Undecided(error, MayHaveReachedApi: true)
				: new SubscriptionMutationResult.Refused(code, error.ServerDisplayMessage);
		}

		_logger.LogWarning(
			error.Exception,
			"Subscription {Action} failed: {Kind} {StatusCode} {Details}",
			action, error.Kind, error.StatusCode, error.Details);

		// Without a code, a conflict is still a refusal. Code is then empty, so the screen has
		// only the message to show.
		return error.StatusCode switch
		{
			System.Net.HttpStatusCode.NotFound => new SubscriptionMutationResult.NoSubscription(),
			System.Net.HttpStatusCode.BadRequest or System.Net.HttpStatusCode.Unauthorized or System.Net.HttpStatusCode.Forbidden
				=> new SubscriptionMutationResult.Invalid(error),
			System.Net.HttpStatusCode.Conflict => new SubscriptionMutationResult.Refused(string.Empty, error.ServerDisplayMessage),
			_ => new SubscriptionMutationResult.Undecided(error, MayHaveReachedApi: !NeverConnected(error)),
		};
	}

	/// <summary>
	/// Only a failed connection or TLS handshake proves the request never left. A later failure,
	/// such as a timeout, leaves open whether the change arrived.
	/// </summary>
	private static bool NeverConnected(ApiError error) => error.Exception is HttpRequestException
	{
		HttpRequestError: HttpRequestError.ConnectionError or HttpRequestError.SecureConnectionError,
	};
}

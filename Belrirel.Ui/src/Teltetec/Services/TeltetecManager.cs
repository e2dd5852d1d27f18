/*
 * Wraps the API's v2/cardles endpoints for the UI: listing cardles, fetching one quiz, and
 * submitting answers and results, each over an authenticated client from the factory. A
 * TeltetecCache keyed by quiz id holds quizzes fetched with progress. GetTeltetec reads and fills
 * that cache, while successful submissions evict the affected id so the next read refetches. Most
 * requests also send the client's current time with its offset as a localTime query parameter.
 */
using System.Net.Http.Json;
using Flurl;
using Belrirel.Api.Contracts;
using global::Belrirel.Api.Contracts.Teltetec;
using global::Belrirel.Api.Contracts.Teltetec.Models;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Utilities.UserSessions;
using Belrirel.Results;
using Belrirel.Ui.Utilities;
using Microsoft.Extensions.Caching.Memory;

namespace Belrirel.Ui.Features.Teltetec.Services;

public class TeltetecManager
{
    private readonly IHttpClientFactory _httpClientFactory;
    /// <summary>
    /// Quiz cache shared by GetTeltetec, which fills it, and by both submit methods and
    /// ClearTeltetecCache, which evict from it.
    /// </summary>
    private readonly TeltetecCache _teltetecCache;
    /// <summary>
    /// Only consulted for the organization-member role, which decides whether GetTeltetec bypasses
    /// the cache.
    /// </summary>
    private readonly UserSessionManager _userSessionManager;

    public TeltetecManager(IHttpClientFactory httpClientFactory, TeltetecCache teltetecCache, UserSessionManager userSessionManager)
    {
        _httpClientFactory = httpClientFactory;
        _teltetecCache = teltetecCache;
        _userSessionManager = userSessionManager;
    }

    /// <summary>
    /// Null date or limit arguments add no query parameter, so the server applies its own defaults.
    /// </summary>
    public async Task<Result<GetCardlesResponse, ApiError>> GetCardles(DateOnly? after = null, DateOnly? before = null, int? limit = null, bool useLocalTime = true, CancellationToken token = default)
    {
        // DateOnly with the "O" format gives an ISO date such as 2024-01-05, with no time part.
        Flurl.Url url = $"v2/cardles"
            .SetQueryParam("after", after?.ToString("O"))
            .SetQueryParam("before", before?.ToString("O"))
            .SetQueryParam("limit", limit);

        // Sends the client's current time with its offset in round-trip format, e.g.
        // 2024-01-01T09:00:00.0000000+02:00.
        if (useLocalTime) url = url.SetQueryParam("localTime", DateTimeOffset.Now.ToString("O"));

        using var reqMsg = ApiHttpRequestBuilder.Build(url, HttpMethod.Get);

        // The response body is read through the generated GetCardlesResponse JSON metadata and
        // returned as a Result that carries either the response or an ApiError.
        var result = await _httpClientFactory.CreateAuthenticatedClient()
            .RequestJsonAsync(reqMsg, BelrirelApiJsonContext.Default.GetCardlesResponse, token)
            .ConfigureAwait(false);

        return result;
    }

    public async Task<Result<TeltetecQuiz, ApiError>> GetTeltetec(Guid id, bool includeProgress, CancellationToken token)
    {
        // Organization members always get a fresh fetch and never read or fill the cache.
        // Requests without progress also fetch fresh, so the cache only holds quizzes with progress.
        if (_userSessionManager.HasOrganizationMemberRole() || !includeProgress)
            return await GetTeltetecFromAPI()
                .ConfigureAwait(false);
        else
            return await _teltetecCache.GetOrCreateAsync(id, GetTeltetecFromAPI)
                .ConfigureAwait(false);

        // Captures id, includeProgress and token from the enclosing call, so the cache factory
        // needs no arguments and each invocation builds a fresh request with the current local
        // time.
        Task<Result<TeltetecQuiz, ApiError>> GetTeltetecFromAPI()
        {
            var url = $"v2/cardles/{id}"
                .SetQueryParam("localTime", DateTimeOffset.Now.ToString("O"))
                .SetQueryParam("includeProgress", includeProgress);
            using var request = ApiHttpRequestBuilder.Build(url, HttpMethod.Get);

            return _httpClientFactory.CreateAuthenticatedClient()
                .RequestJsonAsync<TeltetecQuiz>(request, BelrirelApiJsonContext.Default.TeltetecQuiz, token);
        }
    }

    /// <summary>
    /// Drops every cached quiz, so the next GetTeltetec with progress for any id goes to the API.
    /// </summary>
    public void ClearTeltetecCache()
    {
        _teltetecCache.Clear();
    }
    /// <summary>
    /// On success the cached quiz is evicted so the next GetTeltetec refetches progress; a failed
    /// submission leaves the cache untouched.
    /// </summary>
    public async Task<Result<Belrirel.Results.ApiError>> SubmitAnswer(TeltetecUserAnswer answer, CancellationToken token)
    {
        // The answer request sends no localTime, unlike the result and quiz requests.
        var url = "v2/cardles/answers";
        var payload = new SubmitTeltetecAnswerRequest
        {
            TeltetecId = answer.TeltetecId,
            ChosenAction = answer.ChosenAction,
            DecisionNodeId = answer.DecisionNodeId,
            TeltetecHandId = answer.TeltetecHandId,
            Score = answer.Score,
            Rating = answer.Rating
        };

        // The payload is serialized with the generated SubmitTeltetecAnswerRequest metadata.
        using var request = ApiHttpRequestBuilder.BuildWithJsonContent(url, HttpMethod.Post, payload, BelrirelApiJsonContext.Default.SubmitTeltetecAnswerRequest);

        var result = await _httpClientFactory.CreateAuthenticatedClient()
            .SendResultAsync(request, token)
            .ConfigureAwait(false);

        if (result.IsSuccess) _teltetecCache.Invalidate(answer.TeltetecId);
        return result;
    }

    public async Task<Result<Belrirel.Results.ApiError>> SubmitResult(TeltetecUserResult userResult, CancellationToken token)
    {
        // Stamps the submission with the client's current local time and offset.
        Flurl.Url url = $"v2/cardles/results".SetQueryParam("localTime", DateTimeOffset.Now.ToString("O"));
        // Copies the user result field by field, including its own CreatedOn and UpdatedOn, so
        // those timestamps come from the caller rather than the request time.
        var payload = new SubmitTeltetecResultRequest
        {
            Id = userResult.Id,
            TeltetecId  = userResult.TeltetecId,
            Score     = userResult.Score,
            UpdatedOn = userResult.UpdatedOn,
            CreatedOn = userResult.CreatedOn,
            SubscriptionId = userResult.SubscriptionId
        };

        using var request = ApiHttpRequestBuilder.BuildWithJsonContent(url, HttpMethod.Post, payload, BelrirelApiJsonContext.Default.SubmitTeltetecResultRequest);

        var result = await _httpClientFactory.CreateAuthenticatedClient()
            .SendResultAsync(request, token)
            .ConfigureAwait(false);

        // Evicts the cached quiz so a reload reflects the submitted result.
        if (result.IsSuccess) _teltetecCache.Invalidate(userResult.TeltetecId);
        return result;
    }
}

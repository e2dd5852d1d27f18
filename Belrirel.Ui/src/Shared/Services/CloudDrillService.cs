/*
 * Calls the drill leaderboard and preflop trainer endpoints of the API. Every method builds a
 * request message for a relative path, sends it through a new authenticated client from the
 * injected factory, and reads the JSON reply with source-generated metadata from
 * BelrirelApiJsonContext. Some methods return the decoded response as is, while others unwrap it:
 * the player list is copied out of its response, and a reported hand yields only its score. Each
 * method returns a Result holding either that value or an ApiError, and none depends on another
 * having been called first.
 */
using System.Net.Http;
using Belrirel.Api.Contracts;
using Belrirel.Api.Contracts.Drills;
using Belrirel.Api.Contracts.Drills.Models;
using Belrirel.Core.Scoring;
using Belrirel.Results;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Utilities;
using Belrirel.Ui.Utilities.UserSessions;

namespace Belrirel.Ui.Features.Shared.Services;

public class CloudDrillService(
    IHttpClientFactory httpClientFactory,
    UserSessionManager userSessionManager) : ICloudDrillService
{
    private readonly IHttpClientFactory _httpClientFactory = httpClientFactory;
    private readonly UserSessionManager _userSessionManager = userSessionManager;

    public async Task<Result<List<LeaderboardPlayer>, ApiError>> GetLeaderboardList(Guid simLibraryId, int? count = 10, CancellationToken cancellationToken = default)
    {
        // A null count leaves the last path segment empty, so the URL ends in "players/", while
        // the default of 10 gives "players/10". The count is sent as given, with no range check
        // here.
        var segment = count?.ToString() ?? string.Empty;
        var url = $"v2/drills/leaderboards/{simLibraryId}/players/{segment}";

        using var reqMsg = ApiHttpRequestBuilder.Build(url, HttpMethod.Get);

        var listRes = await this._httpClientFactory
            .CreateAuthenticatedClient()
            .RequestJsonAsync(reqMsg, BelrirelApiJsonContext.Default.DrillLeaderboardPlayersResponse, cancellationToken)
            .ConfigureAwait(false);

        // The response Items are copied into a new List, so the caller gets a list it can change,
        // and an error is returned as it came.
        return listRes.IsError ? listRes.Error : listRes.Value.Items.ToList();
    }

    public async Task<Result<LeaderboardPlayer, ApiError>> GetCurrentUserLeaderboardPlayer(Guid simLibraryId, CancellationToken cancellationToken = default)
    {
        // The "me" segment carries no user id, so the server picks the player from the
        // authenticated client's credentials.
        var url = $"v2/drills/leaderboards/{simLibraryId}/me";
        using var reqMsg = ApiHttpRequestBuilder.Build(url, HttpMethod.Get);

        return await this._httpClientFactory
            .CreateAuthenticatedClient()
            .RequestJsonAsync(reqMsg, BelrirelApiJsonContext.Default.LeaderboardPlayer, cancellationToken)
            .ConfigureAwait(false);
    }

    public async Task<Result<float, ApiError>> PostLeaderboardHand(Guid simLibraryId, DrillHandScoreInfo scoreInfo, CancellationToken cancellationToken = default)
    {
        // The library id and the score info are packed into one request body for the POST.
        var req = new DrillLeaderboardReportHandRequest(simLibraryId, scoreInfo);
        using var reqMsg = ApiHttpRequestBuilder.BuildWithJsonContent(
            "v2/drills/leaderboards/hands",
            HttpMethod.Post,
            req,
            BelrirelApiJsonContext.Default.DrillLeaderboardReportHandRequest);

        var postRes = await this._httpClientFactory
            .CreateAuthenticatedClient()
            .RequestJsonAsync(reqMsg, BelrirelApiJsonContext.Default.DrillLeaderboardReportHandResponse, cancellationToken)
            .ConfigureAwait(false);

        // Only the HandScore of the response reaches the caller, and any other fields of the reply
        // are dropped.
        return postRes.IsError
            ? postRes.Error
            : postRes.Value.HandScore;
    }

    public async Task<Result<CanPlayLeaderboardResponse, ApiError>> CanPlayLeaderboardDrill(CancellationToken cancellationToken = default)
    {
        // Eligibility takes no library id, so the check is the same for every leaderboard drill.
        using var reqMsg = ApiHttpRequestBuilder.Build("v2/drills/leaderboards/eligibility", HttpMethod.Get);

        return await this._httpClientFactory
            .CreateAuthenticatedClient()
            .RequestJsonAsync(reqMsg, BelrirelApiJsonContext.Default.CanPlayLeaderboardResponse, cancellationToken)
            .ConfigureAwait(false);
    }

    public async Task<Result<List<PreflopTrainerGameFormatGroup>, ApiError>> GetPreflopTrainerBundles(CancellationToken cancellationToken = default)
    {
        using var reqMsg = ApiHttpRequestBuilder.Build("v2/drills/preflop-trainer/game-format-bundles", HttpMethod.Get);

        // The reply is read straight into a list of game-format groups, with no response envelope
        // to unwrap.
        return await this._httpClientFactory
            .CreateAuthenticatedClient()
            .RequestJsonAsync(reqMsg, BelrirelApiJsonContext.Default.ListPreflopTrainerGameFormatGroup, cancellationToken)
            .ConfigureAwait(false);
    }

    public async Task<Result<GetUsersBestLeaderboardPerformanceResponse, ApiError>> GetBestLeaderboardPerformance(CancellationToken cancellationToken = default)
    {
        using var reqMsg = ApiHttpRequestBuilder.Build("v2/drills/leaderboards/best-performance", HttpMethod.Get);

        // Like eligibility, this takes no arguments besides the token, and the response type is
        // returned as is.
        return await this._httpClientFactory
            .CreateAuthenticatedClient()
            .RequestJsonAsync(reqMsg, BelrirelApiJsonContext.Default.GetUsersBestLeaderboardPerformanceResponse, cancellationToken)
            .ConfigureAwait(false);
    }
}

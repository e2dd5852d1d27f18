/*
 * Keeps the client's view of the current user's onboarding questionnaire in step with the API.
 * Each call sends one authenticated request under the questionnaire endpoint. On success, it
 * replaces CurrentSnapshot with the snapshot the server returns and writes that snapshot's status,
 * questionnaire id and version to local user settings under the signed-in user id. SaveAnswerAsync
 * and SubmitAsync take the id and version from CurrentSnapshot, so GetStatusAsync or
 * StartQuestionnaireAsync must succeed first. A failed request returns its ApiError and leaves the
 * snapshot and the stored settings as they were.
 */
using System.Net.Http.Json;

using Belrirel.Api.Contracts;
using Belrirel.Api.Contracts.Onboarding;
using Belrirel.Api.Contracts.Onboarding.Models;
using Belrirel.Results;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Utilities;
using Belrirel.Ui.Utilities.UserSessions;

using Microsoft.Extensions.Logging;

using Polly;

namespace Belrirel.Ui.Features.Onboarding;

public class QuestionnaireService : IQuestionnaireService
{
  /// <summary>
  /// Base route; start, answers and submit append a sub-path, for example
  /// v2/onboarding/questionnaire/submit.
  /// </summary>
  private const string Endpoint = "v2/onboarding/questionnaire";
  private readonly ILogger<QuestionnaireService> _logger;
  private readonly IHttpClientFactory _httpClientFactory;

  /// <summary>
  /// Last snapshot the server returned; null until a fetch or start succeeds, and left unchanged by
  /// failed calls.
  /// </summary>
  public OnboardingQuestionnaireSnapshot? CurrentSnapshot { get; private set; }

  private readonly UserSessionManager _userSessionManager;

  public QuestionnaireService(IHttpClientFactory httpClientFactory,
    ILogger<QuestionnaireService> logger,
    UserSessionManager userSessionManager)
  {
    _httpClientFactory = httpClientFactory;
    _logger = logger;
    _userSessionManager = userSessionManager;
  }

  /// <summary>
  /// Fetches the current snapshot with a GET on the base route, with no request body.
  /// </summary>
  public async Task<Result<OnboardingQuestionnaireSnapshot, ApiError>> GetStatusAsync(
    CancellationToken token = default)
  {
    using HttpRequestMessage request = ApiHttpRequestBuilder.Build(Endpoint, HttpMethod.Get);
    Result<OnboardingQuestionnaireSnapshot, ApiError> result = await _httpClientFactory
      .CreateAuthenticatedClient()
      .RequestJsonAsync(request, BelrirelApiJsonContext.Default.OnboardingQuestionnaireSnapshot, token)
      .ConfigureAwait(false);

    // Returning before the assignment keeps the previous snapshot when the call fails.
    if (result.IsError)
      return result.Error;

    CurrentSnapshot = result.Value;
    SaveLocalQuestionnaireStatus(CurrentSnapshot);
    return CurrentSnapshot;
  }

  public async Task<Result<OnboardingQuestionnaireSnapshot, ApiError>> StartQuestionnaireAsync(Guid questionnaireId,
    int version,
    CancellationToken token = default)
  {
    // Here the caller supplies the id and version, because no snapshot need exist before starting.
    StartOnboardingQuestionnaireRequest requestPayload = new()
    {
      QuestionnaireId = questionnaireId,
      Version = version
    };


    using HttpRequestMessage request = ApiHttpRequestBuilder.BuildWithJsonContent(
      $"{Endpoint}/start",
      HttpMethod.Post,
      requestPayload,
      BelrirelApiJsonContext.Default.StartOnboardingQuestionnaireRequest);

    Result<OnboardingQuestionnaireSnapshot, ApiError> response = await _httpClientFactory.CreateAuthenticatedClient()
      .RequestJsonAsync(request, BelrirelApiJsonContext.Default.OnboardingQuestionnaireSnapshot, token)
      .ConfigureAwait(false);

    if (response.IsError)
      return response.Error;

    CurrentSnapshot = response.Value;
    SaveLocalQuestionnaireStatus(CurrentSnapshot);
    return CurrentSnapshot;
  }

  public async Task<Result<OnboardingQuestionnaireSnapshot, ApiError>> SaveAnswerAsync(Guid questionId,
    IReadOnlyList<Guid> selectedOptionIds,
    CancellationToken cancellationToken = default)
  {
    // Answers must name the id and version of a known questionnaire; without a snapshot the call
    // is refused locally with BadRequest and nothing is sent.
    if (CurrentSnapshot is null)
      return new ApiError(ApiErrorKind.BadRequest, "No onboarding questionnaire is currently available.");

    // Id and version come from CurrentSnapshot, so the answer targets the questionnaire version
    // the client last received; the selected ids are copied into a new list.
    SaveOnboardingQuestionnaireAnswerRequest requestPayload = new()
    {
      QuestionnaireId = CurrentSnapshot.Questionnaire.Id,
      Version = CurrentSnapshot.Questionnaire.Version,
      QuestionId = questionId,
      SelectedOptionIds = selectedOptionIds.ToList()
    };

    using HttpRequestMessage request = ApiHttpRequestBuilder.BuildWithJsonContent(
      $"{Endpoint}/answers",
      HttpMethod.Post,
      requestPayload,
      BelrirelApiJsonContext.Default.SaveOnboardingQuestionnaireAnswerRequest);

    return await SendAndSetSnapshotAsync(request, cancellationToken);
  }

  public async Task<Result<OnboardingQuestionnaireSnapshot, ApiError>> SubmitAsync(
    IReadOnlyList<QuestionnaireAnswer> answers,
    CancellationToken cancellationToken = default)
  {
    // Same local guard as SaveAnswerAsync: without a snapshot there is no id or version to submit
    // against.
    if (CurrentSnapshot is null)
      return new ApiError(ApiErrorKind.BadRequest, "No onboarding questionnaire is currently available.");

    // Each answer is rebuilt with its own copy of the selected option ids, so later changes to the
    // caller's lists do not reach the payload.
    SubmitOnboardingQuestionnaireRequest requestPayload = new()
    {
      QuestionnaireId = CurrentSnapshot.Questionnaire.Id,
      Version = CurrentSnapshot.Questionnaire.Version,
      Answers = answers
      .Select(answer => new QuestionnaireAnswer(answer.QuestionId, answer.SelectedOptionIds.ToList()))
      .ToList()
    };

    using HttpRequestMessage request = ApiHttpRequestBuilder.BuildWithJsonContent(
      $"{Endpoint}/submit",
      HttpMethod.Post,
      requestPayload,
      BelrirelApiJsonContext.Default.SubmitOnboardingQuestionnaireRequest);

    return await SendAndSetSnapshotAsync(request, cancellationToken);
  }

  /// <summary>
  /// Shared tail of the save and submit paths: it sends the prepared request, reads the snapshot
  /// through the JSON context, and on success stores and records it as the fetch and start calls
  /// do.
  /// </summary>
  private async Task<Result<OnboardingQuestionnaireSnapshot, ApiError>> SendAndSetSnapshotAsync(
    HttpRequestMessage request,
    CancellationToken cancellationToken)
  {
    Result<OnboardingQuestionnaireSnapshot, ApiError> response = await _httpClientFactory
      .CreateAuthenticatedClient()
      .RequestJsonAsync(request, BelrirelApiJsonContext.Default.OnboardingQuestionnaireSnapshot, cancellationToken)
      .ConfigureAwait(false);

    if (response.IsError)
      return response.Error;

    CurrentSnapshot = response.Value;
    SaveLocalQuestionnaireStatus(CurrentSnapshot);
    return CurrentSnapshot;
  }

  private void SaveLocalQuestionnaireStatus(OnboardingQuestionnaireSnapshot? snapshot)
  {
    // Local settings are keyed by user id, so with no signed-in user nothing is written.
    string? userId = _userSessionManager.GetUserId();

    if (string.IsNullOrWhiteSpace(userId))
      return;

    // A null snapshot clears the stored status, id and version for this user.
    if (snapshot is null)
    {
      UserConfig.Settings.Onboarding.SetQuestionnaireStatus(userId, null, null, null);
      UserConfig.SaveSettings();
      return;
    }

    // Records status, questionnaire id and version for this user, then saves the settings.
    UserConfig.Settings.Onboarding.SetQuestionnaireStatus(userId,
      snapshot.Status,
      snapshot.Questionnaire.Id,
      snapshot.Questionnaire.Version);
    UserConfig.SaveSettings();
  }
}

namespace Belrirel.Ui.Features.UserLogin.Services;

using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Runtime.Versioning;
using System.Text;
using System.Text.Json;
using System.Web;
using Belrirel.Results;
using Belrirel.Ui.Features.UserLogin.Models;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Shared.Launcher;
using Belrirel.Ui.Shared.Utilities;
using Belrirel.Ui.Utilities;
using Belrirel.Ui.Utilities.UserSessions;
using Microsoft.Extensions.Logging;
using Supabase.Gotrue;
using Supabase.Gotrue.Constants;

/// <summary>
/// Login service implementation.
/// </summary>
/// <remarks>
/// Initializes a new instance of the <see cref="LoginService"/> class.
/// </remarks>
public class LoginService(
  UserSessionManager sessionManager,
  ILauncherService launcherService,
  ILogger<LoginService> logger,
  IHttpClientFactory httpClientFactory) : ILoginService
{
  private readonly UserSessionManager _sessionManager = sessionManager;
  private readonly ILauncherService _launcherService = launcherService;
  private readonly ILogger<LoginService> _logger = logger;
  private readonly IHttpClientFactory _httpClientFactory = httpClientFactory;
  /// <summary>
  /// Loopback address on a fixed port. It is both the redirect target and the listener prefix, so
  /// the two always agree.
  /// </summary>
  private readonly string _oAuthRedirectUrl = "http://127.0.0.1:5824/oauth2redirect/";

  public async Task<Result<LoginError>> SignInWithSolvovanAsync(
    string email,
    string password)
  {
    try
    {
      var anonymousClient = this._httpClientFactory.CreateAnonymousClient();
      var requestUri = new Uri(anonymousClient.BaseAddress, "v2/account/auth/solvovan");

      using var request = new HttpRequestMessage(HttpMethod.Post, requestUri);
      request.Headers.Add("Accept", "application/json");
      request.Headers.Add("User-Agent", "Belrirel/1.0");
      request.Content = new StringContent(
        JsonSerializer.Serialize(
          new SolvovanLoginRequest(email, password),
          PriteVexJsonContext.Default.SolvovanLoginRequest),
        Encoding.UTF8,
        "application/json");

      // The partner check runs first. A Supabase session is created with the same email and
      // password only after it passes, so both must accept the credentials.
      var authResult = await anonymousClient.SendResultAsync(request).ConfigureAwait(false);
      if (authResult.IsError)
      {
        return ToSolvovanLoginError(authResult.Error);
      }

      var sessionResult = await this._sessionManager.Login(email, password).ConfigureAwait(false);
      if (sessionResult.IsError)
      {
        this._logger.LogError(
          "Solvovan login passed but Supabase subsequent login failed: {Details} {Kind} {StatusCode}",
          sessionResult.Error.Details,
          sessionResult.Error.Kind,
          sessionResult.Error.StatusCode);
        return LoginError.ServerError("Login failed - server authentication returned an error");
      }

      // Fire-and-forget: the report never delays or fails sign-in, and it catches its own
      // exceptions, so the discarded task does not fault.
      _ = this.ReportPlatformAsync();
      return Result<LoginError>.Success();
    }
    catch (Exception ex)
    {
      this._logger.LogError(ex, "Failed to log in with Solvovan");
      return LoginError.Unknown(ex.Message, ex);
    }
  }

  public async Task<Result<LoginError>> SignInWithGoogleAsync(
    TimeSpan timeout,
    CancellationToken cancellationToken = default)
  {
    // Uses the device's own sign-in when available, otherwise the system browser with the loopback
    // callback. The platform is reported only after a successful sign-in.
    var result = NativeAuthHelper.IsGoogleSignInAvailable
      ? await this.SignInNativeAsync(Provider.Google).ConfigureAwait(false)
      : await this.SignInOAuthAsync(Provider.Google, timeout, cancellationToken).ConfigureAwait(false);

    if (result.IsSuccess)
    {
      _ = this.ReportPlatformAsync();
    }

    return result;
  }

  public async Task<Result<LoginError>> SignInWithAppleAsync(
    TimeSpan timeout,
    CancellationToken cancellationToken = default)
  {
    var result = NativeAuthHelper.IsAppleSignInAvailable
      ? await this.SignInNativeAsync(Provider.Apple).ConfigureAwait(false)
      : await this.SignInOAuthAsync(Provider.Apple, timeout, cancellationToken).ConfigureAwait(false);

    if (result.IsSuccess)
    {
      _ = this.ReportPlatformAsync();
    }

    return result;
  }

  /// <summary>
  /// Anonymous sign-in.
  /// </summary>
  /// <remarks>
  /// Uses the session manager to sign in anonymously.
  /// </remarks>
  /// <returns>
  /// A task representing the sign-in result.
  /// </returns>
  public async Task<Result<LoginError>> SignInAnonymouslyAsync()
  {
    try
    {
      // Any exception from the session manager becomes Unknown; the platform is reported only when
      // no exception is thrown.
      await this._sessionManager.LogInAnonymously().ConfigureAwait(false);

      _ = this.ReportPlatformAsync();
      return Result<LoginError>.Success();
    }
    catch (Exception ex)
    {
      this._logger.LogError(ex, "Failed to sign in anonymously");
      return LoginError.Unknown("Anonymous sign-in failed", ex);
    }
  }

  /// <summary>
  /// Maps Solvovan-specific API errors to LoginError.
  /// 402 Payment Required indicates no active subscription through Solvovan.
  /// </summary>
  private LoginError ToSolvovanLoginError(ApiError error)
  {
    var serverMessage = error.ServerDisplayMessage;

    switch (error.StatusCode)
    {
      case HttpStatusCode.Unauthorized:
        return LoginError.InvalidCredentials(
          "Login failed - invalid credentials",
          serverMessage);
      case HttpStatusCode.PaymentRequired:
        return LoginError.NoSubscriptionThroughSolvovan(
          "Login failed - no active subscription found through Solvovan",
          serverMessage);
      // Any other HTTP status maps to ServerError. A null status code falls through to Unknown
      // below.
      case not null:
        // Log for debugging - server error is unexpected
        this._logger.LogError(
          "Solvovan login failed: {StatusCode} {Details}",
          error.StatusCode,
          error.Details);

        return LoginError.ServerError(
          "Login failed - Solvovan authentication server returned an error",
          null,
          serverMessage);
    }

    this._logger.LogError(
      error.Exception,
      "Failed to log in with Solvovan: {Kind} {Details}",
      error.Kind,
      error.Details);

    return LoginError.Unknown(error.Details, error.Exception);
  }

  private async Task<Result<LoginError>> HandleOAuthCallbackAsync(Uri uri)
  {
    try
    {
      var session = await this._sessionManager.SupabaseClient.Auth.GetSessionFromUrl(uri).ConfigureAwait(false);
      // Both tokens must be present; a partial session is rejected before anything is stored.
      if (session?.AccessToken == null || session.RefreshToken == null)
      {
        return LoginError.InvalidSession("Sign in failed - invalid session");
      }

      await this._sessionManager.SupabaseClient.Auth.SetSession(session.AccessToken, session.RefreshToken).ConfigureAwait(false);
      return Result<LoginError>.Success();
    }
    catch (Exception ex)
    {
      this._logger.LogError(ex, "OAuth callback handling failed");
      return LoginError.OAuthFlowFailed("Sign in failed", ex);
    }
  }

  /// <summary>
  /// OAuth sign-in flow through the system browser and a local callback listener.
  /// </summary>
  private async Task<Result<LoginError>> SignInOAuthAsync(
    Provider provider,
    TimeSpan timeout,
    CancellationToken cancellationToken = default)
  {
    try
    {
      var options = new SignInOptions
      {
        RedirectTo = this._oAuthRedirectUrl,
        QueryParams = new Dictionary<string, string> { { "prompt", "select_account" } },
      };

      var uri = (await this._sessionManager.SupabaseClient.Auth.SignIn(provider, options).ConfigureAwait(false)).Uri;

      // If the browser cannot be opened, no listener is started and the port is never bound.
      if (!await this._launcherService.LaunchUriAsync(uri).ConfigureAwait(false))
      {
        this._logger.LogWarning("Failed to open browser for OAuth flow");
        return LoginError.OAuthFlowFailed("Failed to open browser for authentication");
      }

      using var timeoutCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
      timeoutCts.CancelAfter(timeout);
      return await this.ListenForCallbackAsync(this._oAuthRedirectUrl, timeoutCts.Token).ConfigureAwait(false);
    }
    catch (OperationCanceledException)
    {
      this._logger.LogInformation("OAuth sign-in cancelled for {Provider}", provider);
      return LoginError.UserCancelled($"{provider} sign-in was cancelled");
    }
    catch (Exception ex)
    {
      this._logger.LogError(ex, "OAuth sign-in failed for {Provider}", provider);
      return LoginError.OAuthFlowFailed("OAuth sign-in failed", ex);
    }
  }

  /// <summary>
  /// Native OAuth sign-in flow using platform-specific implementations.
  /// </summary>
  private async Task<Result<LoginError>> SignInNativeAsync(Provider provider)
  {
    try
    {
      var result = provider switch
      {
        Provider.Apple => await NativeAuthHelper.SignInWithAppleAsync().ConfigureAwait(false),
        Provider.Google => await NativeAuthHelper.SignInWithGoogleAsync().ConfigureAwait(false),
        _ => throw new InvalidOperationException("Invalid provider type"),
      };

      // A null result is neither success nor cancellation, so it ends up as NativeSignInFailed
      // with the generic message.
      if (result?.IsSuccess == true)
      {
        var exchangeResult = await this.ExchangeNativeTokenForSessionAsync(result, provider).ConfigureAwait(false);
        if (exchangeResult.IsError)
        {
          return exchangeResult;
        }

        return Result<LoginError>.Success();
      }

      // Check if user cancelled - return UserCancelled error type
      if (result?.WasCancelled == true)
      {
        return LoginError.UserCancelled("Sign in cancelled");
      }

      // Sign-in failed
      return LoginError.NativeSignInFailed(result?.ErrorMessage ?? "Sign in failed");
    }
    catch (Exception ex)
    {
      this._logger.LogError(ex, "Native {Provider} Sign-In failed", provider);
      return LoginError.NativeSignInFailed("Native sign-in failed", ex);
    }
  }

  /// <summary>
  /// Serves one OAuth callback on the loopback redirect address in two requests. The browser never
  /// sends a URL fragment to the server, so the first request only gets a page back, and the second
  /// is read for a "fragment" query parameter, which is parsed again as a query string holding
  /// access_token and refresh_token. Both tokens must be non-empty; anything else gets the error
  /// page and OAuthFlowFailed.
  /// </summary>
  private async Task<Result<LoginError>> ListenForCallbackAsync(string oAuthRedirectUrl, CancellationToken token = default)
  {
    var localHostCallbackListener = new HttpListener();
    // HttpListener requires prefixes to end in '/'. This is the same string passed as RedirectTo,
    // so the redirect and the listener always match.
    localHostCallbackListener.Prefixes.Add(oAuthRedirectUrl);
    localHostCallbackListener.Start();
    try
    {
      var context = await localHostCallbackListener.WaitForRequestAsync(token).ConfigureAwait(false);
      // Checked again after each request, so a cancellation that lands while a request is being
      // handled still takes the OperationCanceledException path.
      token.ThrowIfCancellationRequested();

      var hostHtmlPath = Path.Combine(AppContext.BaseDirectory, "Features", "UserLogin", "OAuthProcessing.html");
      var hostHtmlContent = await File.ReadAllTextAsync(hostHtmlPath, token).ConfigureAwait(false);
      var hostBuffer = Encoding.UTF8.GetBytes(hostHtmlContent);
      context.Response.ContentLength64 = hostBuffer.Length;
      context.Response.ContentType = "text/html";
      await context.Response.OutputStream.WriteAsync(hostBuffer, token).ConfigureAwait(false);
      context.Response.Close();

      // The second request replaces the first context; its response is the success or error page,
      // never the processing page.
      context = await localHostCallbackListener.WaitForRequestAsync(token).ConfigureAwait(false);
      token.ThrowIfCancellationRequested();

      var query = context.Request.Url?.Query;

      if (!string.IsNullOrEmpty(query))
      {
        var parsedQuery = HttpUtility.ParseQueryString(query);
        var fragment = parsedQuery.Get("fragment");

        if (!string.IsNullOrEmpty(fragment))
        {
          NameValueCollection parsedFragment = HttpUtility.ParseQueryString(fragment);
          var accessToken = parsedFragment.Get("access_token");
          var refreshToken = parsedFragment.Get("refresh_token");

          if (!string.IsNullOrEmpty(accessToken) && !string.IsNullOrEmpty(refreshToken))
          {
            await this._sessionManager.SupabaseClient.Auth.SetSession(accessToken, refreshToken).ConfigureAwait(false);

            var successHtmlPath = Path.Combine(AppContext.BaseDirectory, "Features", "UserLogin", "OAuthSuccess.html");
            var successHtmlContent = await File.ReadAllTextAsync(successHtmlPath, token).ConfigureAwait(false);
            var successBuffer = Encoding.UTF8.GetBytes(successHtmlContent);
            context.Response.ContentLength64 = successBuffer.Length;
            context.Response.ContentType = "text/html";
            await context.Response.OutputStream.WriteAsync(successBuffer, token).ConfigureAwait(false);
            context.Response.Close();

            return Result<LoginError>.Success();
          }
        }
      }

      var errorHtmlPath = Path.Combine(AppContext.BaseDirectory, "Features", "UserLogin", "OAuthError.html");
      var errorHtmlContent = await File.ReadAllTextAsync(errorHtmlPath, token).ConfigureAwait(false);
      var errorBuffer = Encoding.UTF8.GetBytes(errorHtmlContent);
      context.Response.ContentLength64 = errorBuffer.Length;
      context.Response.ContentType = "text/html";
      await context.Response.OutputStream.WriteAsync(errorBuffer, token).ConfigureAwait(false);
      context.Response.Close();

      return LoginError.OAuthFlowFailed("Authentication failed");
    }
    catch (OperationCanceledException)
    {
      return LoginError.Timeout("Sign in timed out");
    }
    catch (Exception ex)
    {
      return LoginError.OAuthFlowFailed("Callback server error: " + ex.Message, ex);
    }
    finally
    {
      // Closed on every path so the fixed port is free for the next sign-in attempt.
      localHostCallbackListener.Close();
    }
  }

#if PENDING_FEATURES // waits until BrowserStorage.GetWindowOrigin, BrowserStorage.WaitForOAuthBroadcastAsync build (001; README: Left out of the build)
  /// <summary>
  /// Gets the redirect URL for browser-based OAuth (WASM).
  /// </summary>
  [SupportedOSPlatform("browser")]
  private static string GetBrowserRedirectUrl()
  {
    return BrowserStorage.GetWindowOrigin() + "/wasm_redirect.html";
  }

  /// <summary>
  /// Waits for the OAuth callback from the browser using JSInterop.
  /// </summary>
  [SupportedOSPlatform("browser")]
  private async Task<Result<LoginError>> WaitForBrowserCallbackAsync(TimeSpan timeout, CancellationToken cancellationToken)
  {
    try
    {
      using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
      cts.CancelAfter(timeout);

      // Wait for the OAuth callback broadcast
      var waitTask = BrowserStorage.WaitForOAuthBroadcastAsync((int)timeout.TotalMilliseconds);
      var cancellationTask = Task.Delay(Timeout.Infinite, cts.Token);

      // The browser wait is bounded twice: by the timeout passed to it and by the linked token,
      // which ends at the timeout or on caller cancellation, whichever comes first. With a
      // 2-minute timeout the browser side gets 120000 ms.
      var completedTask = await Task.WhenAny(waitTask, cancellationTask).ConfigureAwait(false);

      // The delay task only completes when the token is cancelled, so reaching it means timeout or
      // caller cancellation, reported below as UserCancelled.
      if (completedTask == cancellationTask)
      {
        throw new OperationCanceledException();
      }

      var callbackData = await waitTask.ConfigureAwait(false);

      try
      {
        // A JSON literal null deserializes to null and is rejected as invalid callback data.
        // Malformed JSON goes to the JsonException handler.
        var data = JsonSerializer.Deserialize<BrowserOAuthCallbackData>(callbackData, PriteVexJsonContext.Default.BrowserOAuthCallbackData);

        if (data == null)
        {
          return LoginError.OAuthFlowFailed("Invalid callback data");
        }

        // An unsuccessful callback uses the provider's error description when present, otherwise a
        // generic message.
        if (!data.Success)
        {
          return LoginError.OAuthFlowFailed(data.ErrorDescription ?? "Authentication failed");
        }

        // Tokens are checked before a code. A callback that carries only a code is rejected.
        if (!string.IsNullOrEmpty(data.AccessToken) && !string.IsNullOrEmpty(data.RefreshToken))
        {
          await this._sessionManager.SupabaseClient.Auth.SetSession(data.AccessToken, data.RefreshToken).ConfigureAwait(false);
          return Result<LoginError>.Success();
        }

        if (!string.IsNullOrEmpty(data.Code))
        {
          return LoginError.OAuthFlowFailed("Authorization code exchange not implemented");
        }

        return LoginError.OAuthFlowFailed("No tokens received");
      }
      catch (JsonException ex)
      {
        this._logger.LogError(ex, "Failed to parse OAuth callback data");
        return LoginError.OAuthFlowFailed("Failed to parse authentication response", ex);
      }
    }
    catch (OperationCanceledException)
    {
      this._logger.LogInformation("Browser OAuth sign-in cancelled or timed out");
      return LoginError.UserCancelled("Sign-in was cancelled or timed out");
    }
    catch (Exception ex)
    {
      this._logger.LogError(ex, "Browser OAuth flow failed");
      return LoginError.OAuthFlowFailed("OAuth sign-in failed", ex);
    }
  }
#endif

  /// <summary>
  /// Exchanges native OAuth tokens (iOS/Android) for Supabase session.
  /// Uses Supabase's SignInWithIdToken to create a session from the Google/Apple ID token.
  /// </summary>
  private async Task<Result<LoginError>> ExchangeNativeTokenForSessionAsync(NativeAuthResult result, Provider provider)
  {
    try
    {
      var session = await this._sessionManager.SupabaseClient.Auth.SignInWithIdToken(
        provider,
        result.IdToken,
        result.AccessToken).ConfigureAwait(false);

      // Both tokens must be present before the session is set. Otherwise the exchange counts as
      // failed.
      if (session?.AccessToken == null || session.RefreshToken == null)
      {
        this._logger.LogError("Failed to exchange native token for session - null session or tokens");
        return LoginError.TokenExchangeFailed("Failed to exchange native token for session");
      }

      await this._sessionManager.SupabaseClient.Auth.SetSession(session.AccessToken, session.RefreshToken).ConfigureAwait(false);

      // Runs only after SetSession, so the update applies to the user just signed in. Email and
      // display name are sent only when non-blank, and no call is made when both are blank.
      if (provider is Provider.Apple)
      {
        var needsUpdate = false;
        var attributes = new UserAttributes();

        if (!string.IsNullOrWhiteSpace(result.Email))
        {
          attributes.Email = result.Email;
          needsUpdate = true;
        }

        if (!string.IsNullOrWhiteSpace(result.DisplayName))
        {
          attributes.Data = new Dictionary<string, object?> { { "display_name", result.DisplayName } };
          needsUpdate = true;
        }

        if (needsUpdate)
        {
          try
          {
            await this._sessionManager.SupabaseClient.Auth.Update(attributes).ConfigureAwait(false);
          }
          catch (Exception ex)
          {
            // A failed profile update is only logged; the Apple sign-in still succeeds.
            this._logger.LogWarning(ex, "Failed to update user profile after Apple sign-in");
          }
        }
      }

      return Result<LoginError>.Success();
    }
    catch (Exception ex)
    {
      this._logger.LogError(ex, "Failed to exchange native token for session");
      return LoginError.TokenExchangeFailed("Failed to exchange native token for session", ex);
    }
  }

  /// <summary>
  /// Needs the authenticated client, so it is only started after a session exists. Failures and
  /// non-success statuses are logged as warnings and never surface to the caller.
  /// </summary>
  private async Task ReportPlatformAsync()
  {
    try
    {
      var authenticatedClient = this._httpClientFactory.CreateAuthenticatedClient();
      var response = await authenticatedClient.PostAsync("api/v1/report-platform", null).ConfigureAwait(false);
      if (!response.IsSuccessStatusCode)
      {
        this._logger.LogWarning("Platform report failed with status {StatusCode}", response.StatusCode);
      }
    }
    catch (Exception ex)
    {
      this._logger.LogWarning(ex, "Failed to report platform");
    }
  }

  /// <summary>
  /// Browser OAuth callback data for JSInterop serialization.
  /// </summary>
  /// <remarks>
  /// Contains OAuth session tokens and authentication metadata received from the browser after OAuth flow completion.
  /// </remarks>
  internal sealed class BrowserOAuthCallbackData
  {
    [System.Text.Json.Serialization.JsonPropertyName("success")]
    public bool Success { get; set; }

    [System.Text.Json.Serialization.JsonPropertyName("accessToken")]
    public string? AccessToken { get; set; }

    [System.Text.Json.Serialization.JsonPropertyName("refreshToken")]
    public string? RefreshToken { get; set; }

    [System.Text.Json.Serialization.JsonPropertyName("expiresIn")]
    public string? ExpiresIn { get; set; }

    [System.Text.Json.Serialization.JsonPropertyName("tokenType")]
    public string? TokenType { get; set; }

    [System.Text.Json.Serialization.JsonPropertyName("code")]
    public string? Code { get; set; }

    [System.Text.Json.Serialization.JsonPropertyName("state")]
    public string? State { get; set; }

    [System.Text.Json.Serialization.JsonPropertyName("error")]
    public string? Error { get; set; }

    [System.Text.Json.Serialization.JsonPropertyName("errorDescription")]
    public string? ErrorDescription { get; set; }

    [System.Text.Json.Serialization.JsonPropertyName("timestamp")]
    public long Timestamp { get; set; }
  }
}

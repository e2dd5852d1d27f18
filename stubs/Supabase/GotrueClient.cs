// Stand-in for Supabase (its Supabase.Gotrue part), which no registry here serves: the sign-in client, speaking GoTrue's REST calls to the URL it is given
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Web;
using Supabase.Gotrue.Constants;
using Supabase.Gotrue.Exceptions;
using Supabase.Gotrue.Interfaces;

namespace Supabase.Gotrue;

/// <summary>
/// Holds the current session, keeps it in the persistence it is given, and tells listeners of each change.
/// Requests go through the "SupabaseGotrue" client of the factory, with <see cref="ClientOptions.Headers"/>
/// and <see cref="GetHeaders"/>; a failed call throws <see cref="GotrueException"/>.
/// </summary>
public class GotrueClient(IHttpClientFactory httpClientFactory, ClientOptions options) : IGotrueClient<User, Session>
{
    private static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web)
    {
        PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        Converters = { new PlainValueConverter() },
    };

    private readonly List<IGotrueClient<User, Session>.AuthEventHandler> _listeners = [];
    private IGotrueSessionPersistence<Session>? _persistence;

    public ClientOptions Options { get; } = options;

    /// <summary>Headers added to every request, over <see cref="ClientOptions.Headers"/>.</summary>
    public Func<Dictionary<string, string>>? GetHeaders { get; set; }

    public Session? CurrentSession { get; private set; }

    public User? CurrentUser => CurrentSession?.User;

    public void SetPersistence(IGotrueSessionPersistence<Session> persistence) => _persistence = persistence;

    public void AddStateChangedListener(IGotrueClient<User, Session>.AuthEventHandler listener) => _listeners.Add(listener);

    public void RemoveStateChangedListener(IGotrueClient<User, Session>.AuthEventHandler listener) => _listeners.Remove(listener);

    /// <summary>Takes the persisted session, if any, as the current one.</summary>
    public void LoadSession() => CurrentSession = _persistence?.LoadSession();

    /// <summary>The current session, refreshed first if its access token has expired.</summary>
    public async Task<Session?> RetrieveSessionAsync()
    {
        if (CurrentSession is { } session && session.CreatedAt.AddSeconds(session.ExpiresIn) <= DateTime.UtcNow)
        {
            await RefreshSession().ConfigureAwait(false);
        }

        return CurrentSession;
    }

    public async Task<Session?> SignInWithPassword(string email, string password)
        => Install(await Send<Session>(HttpMethod.Post, "/token?grant_type=password", new { email, password }).ConfigureAwait(false),
            AuthState.SignedIn);

    public async Task<Session?> SignInWithIdToken(Provider provider, string idToken, string? accessToken = null)
        => Install(await Send<Session>(HttpMethod.Post, "/token?grant_type=id_token",
                new { provider = provider.ToString().ToLowerInvariant(), id_token = idToken, access_token = accessToken }).ConfigureAwait(false),
            AuthState.SignedIn);

    /// <summary>Trades the current refresh token for a new session.</summary>
    public async Task<Session?> RefreshSession()
        => Install(await Refresh(CurrentSession?.RefreshToken ?? throw new GotrueException("No current session", FailureHint.Reason.Unknown))
            .ConfigureAwait(false), AuthState.TokenRefreshed);

    /// <summary>
    /// Signs in with tokens obtained elsewhere: the access token as it is while it lasts, else a refresh.
    /// </summary>
    public async Task<Session> SetSession(string accessToken, string refreshToken)
    {
        var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        var session = ExpiryOf(accessToken) is { } expiry && expiry > now
            ? new Session
            {
                AccessToken = accessToken,
                RefreshToken = refreshToken,
                ExpiresIn = expiry - now,
                User = await Send<User>(HttpMethod.Get, "/user", null, accessToken).ConfigureAwait(false),
            }
            : await Refresh(refreshToken).ConfigureAwait(false);
        return Install(session, AuthState.SignedIn);
    }

    /// <summary>
    /// Signs in with the tokens in a redirect URL's fragment (or query); null when it carries none.
    /// </summary>
    public async Task<Session?> GetSessionFromUrl(Uri uri)
    {
        var values = HttpUtility.ParseQueryString(uri.Fragment.Length > 1 ? uri.Fragment[1..] : uri.Query);
        if (values["error_description"] is { } error)
        {
            throw new GotrueException(error, FailureHint.Reason.Unknown);
        }

        if (values["access_token"] is not { } accessToken || values["refresh_token"] is not { } refreshToken)
        {
            return null;
        }

        return Install(new Session
        {
            AccessToken = accessToken,
            RefreshToken = refreshToken,
            ExpiresIn = long.Parse(values["expires_in"] ?? "0"),
            User = await Send<User>(HttpMethod.Get, "/user", null, accessToken).ConfigureAwait(false),
        }, AuthState.SignedIn);
    }

    /// <summary>The provider's sign-in page, which sends the browser back to options.RedirectTo with the tokens.</summary>
    public Task<ProviderAuthState> SignIn(Provider provider, SignInOptions? options = null)
    {
        var query = HttpUtility.ParseQueryString("");
        query["provider"] = provider.ToString().ToLowerInvariant();
        if (options?.RedirectTo is { } redirectTo)
        {
            query["redirect_to"] = redirectTo;
        }

        foreach (var (name, value) in options?.QueryParams ?? [])
        {
            query[name] = value;
        }

        return Task.FromResult(new ProviderAuthState(new Uri($"{Options.Url}/authorize?{query}")));
    }

    public async Task<User?> Update(UserAttributes attributes)
    {
        var session = CurrentSession ?? throw new GotrueException("Not signed in", FailureHint.Reason.Unknown);
        session.User = await Send<User>(HttpMethod.Put, "/user", attributes, session.AccessToken).ConfigureAwait(false);
        Install(session, AuthState.UserUpdated);
        return session.User;
    }

    /// <summary>
    /// Ends the session on the server; the local session is dropped even when that call fails.
    /// </summary>
    public async Task SignOut()
    {
        try
        {
            if (CurrentSession?.AccessToken is { } accessToken)
            {
                await Send<JsonElement>(HttpMethod.Post, "/logout", null, accessToken).ConfigureAwait(false);
            }
        }
        finally
        {
            CurrentSession = null;
            _persistence?.DestroySession();
            Notify(AuthState.SignedOut);
        }
    }

    private async Task<Session> Refresh(string refreshToken)
        => await Send<Session>(HttpMethod.Post, "/token?grant_type=refresh_token", new { refresh_token = refreshToken }).ConfigureAwait(false);

    private Session Install(Session session, AuthState state)
    {
        CurrentSession = session;
        _persistence?.SaveSession(session);
        Notify(state);
        return session;
    }

    private void Notify(AuthState state)
    {
        foreach (var listener in _listeners.ToArray())
        {
            listener(this, state);
        }
    }

    private async Task<T> Send<T>(HttpMethod method, string path, object? body, string? bearer = null)
    {
        using var request = new HttpRequestMessage(method, Options.Url + path);
        foreach (var (name, value) in Options.Headers.Concat(GetHeaders?.Invoke() ?? []))
        {
            request.Headers.Remove(name);
            request.Headers.TryAddWithoutValidation(name, value);
        }

        if (bearer is not null)
        {
            request.Headers.Remove("Authorization");
            request.Headers.TryAddWithoutValidation("Authorization", "Bearer " + bearer);
        }

        if (body is not null)
        {
            request.Content = new StringContent(JsonSerializer.Serialize(body, body.GetType(), Json), Encoding.UTF8, "application/json");
        }

        HttpResponseMessage response;
        try
        {
            response = await httpClientFactory.CreateClient("SupabaseGotrue").SendAsync(request).ConfigureAwait(false);
        }
        catch (HttpRequestException e)
        {
            throw new GotrueException(e.Message, FailureHint.Reason.Offline, 0, e);
        }

        using (response)
        {
            var content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                throw new GotrueException(content, FailureHint.Detect((int)response.StatusCode, content), (int)response.StatusCode);
            }

            return content.Length == 0 ? default! : JsonSerializer.Deserialize<T>(content, Json)!;
        }
    }

    /// <summary>The exp claim (Unix seconds) of a JWT, or null when it has none.</summary>
    private static long? ExpiryOf(string jwt)
    {
        var payload = jwt.Split('.').ElementAtOrDefault(1)?.Replace('-', '+').Replace('_', '/');
        if (payload is null)
        {
            return null;
        }

        using var claims = JsonDocument.Parse(Convert.FromBase64String(payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=')));
        return claims.RootElement.TryGetProperty("exp", out var exp) ? exp.GetInt64() : null;
    }
}

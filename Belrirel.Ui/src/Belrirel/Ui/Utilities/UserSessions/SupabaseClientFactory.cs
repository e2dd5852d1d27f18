/*
 * Builds a Supabase client and replaces its auth component with a GotrueClient created through the
 * injected IHttpClientFactory, which keeps the original auth options and header provider.
 */
using Supabase;
using Supabase.Gotrue;
using Supabase.Gotrue.Interfaces;

namespace Belrirel.Ui.Utilities.UserSessions;

/// <summary>
/// Creates the Supabase production client. The manager owns
/// desktop authentication, token expiry, and single-flight refresh.
/// </summary>
public sealed class SupabaseClientFactory
{
  private readonly IHttpClientFactory _httpClientFactory;

  public SupabaseClientFactory(IHttpClientFactory httpClientFactory)
  {
    _httpClientFactory = httpClientFactory;
  }

  public Client Create(string supabaseUrl, string supabaseAnonKey)
  {
    IGotrueSessionPersistence<Session> persistence = new DesktopSessionHandler();
    // Neither token refresh nor realtime connection starts on its own.
    var options = new SupabaseOptions
    {
      AutoRefreshToken = false,
      AutoConnectRealtime = false
    };

    var client = new Client(supabaseUrl, supabaseAnonKey, options);
    var auth = new GotrueClient(_httpClientFactory, client.Auth.Options)
    {
      GetHeaders = client.Auth.GetHeaders
    };

    // Persistence is set after the swap, so the DesktopSessionHandler attaches to the new
    // GotrueClient.
    client.Auth = auth;
    client.Auth.SetPersistence(persistence);

    return client;
  }
}

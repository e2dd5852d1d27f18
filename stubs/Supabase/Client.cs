// Stand-in for Supabase, which no registry here serves: the client that holds the sign-in (GoTrue) client and lists the public files of a storage bucket, at the URL it is given
using System.Net.Http.Json;
using Supabase.Gotrue;
using Supabase.Storage;

namespace Supabase
{
    /// <summary>
    /// Realtime and timed token refresh are not part of the stand-in; its only caller turns both off.
    /// </summary>
    public class SupabaseOptions
    {
        public bool AutoRefreshToken { get; set; } = true;
        public bool AutoConnectRealtime { get; set; }
    }

    public class Client
    {
        private static readonly HttpClient Http = new();
        private readonly string _key;

        public Client(string supabaseUrl, string supabaseKey, SupabaseOptions? options = null)
        {
            var url = supabaseUrl.TrimEnd('/');
            _key = supabaseKey;
            Auth = new GotrueClient(new OwnHttpClient(), new ClientOptions { Url = url + "/auth/v1", Headers = { ["apikey"] = supabaseKey } })
            {
                GetHeaders = GetAuthHeaders
            };
            Storage = new StorageClient(url + "/storage/v1", GetAuthHeaders, Http);
        }

        public GotrueClient Auth { get; set; }

        public StorageClient Storage { get; }

        /// <summary>
        /// Refreshes the current session if it has expired.
        /// </summary>
        public async Task<Client> InitializeAsync()
        {
            await Auth.RetrieveSessionAsync().ConfigureAwait(false);
            return this;
        }

        /// <summary>
        /// The anon key, and the signed-in user's access token as bearer (the anon key when nobody is signed in).
        /// </summary>
        private Dictionary<string, string> GetAuthHeaders() => new()
        {
            ["apikey"] = _key,
            ["Authorization"] = "Bearer " + (Auth.CurrentSession?.AccessToken ?? _key),
        };

        private sealed class OwnHttpClient : IHttpClientFactory
        {
            public HttpClient CreateClient(string name) => Http;
        }
    }
}

namespace Supabase.Storage
{
    public class StorageClient(string url, Func<Dictionary<string, string>> headers, HttpClient http)
    {
        public StorageFileApi From(string id) => new(url, id, headers, http);
    }

    public class StorageFileApi(string url, string bucketId, Func<Dictionary<string, string>> headers, HttpClient http)
    {
        /// <summary>
        /// POST {url}/object/list/{bucket}: the files under <paramref name="path"/>, sorted by name.
        /// </summary>
        public async Task<List<FileObject>?> List(string path = "", SearchOptions? options = null)
        {
            options ??= new SearchOptions();
            using var request = new HttpRequestMessage(HttpMethod.Post, $"{url}/object/list/{bucketId}")
            {
                Content = JsonContent.Create(new
                {
                    prefix = path,
                    limit = options.Limit,
                    offset = options.Offset,
                    sortBy = new { column = "name", order = "asc" },
                }),
            };
            foreach (var (name, value) in headers())
            {
                request.Headers.TryAddWithoutValidation(name, value);
            }

            using var response = await http.SendAsync(request).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadFromJsonAsync<List<FileObject>>().ConfigureAwait(false);
        }

        public string GetPublicUrl(string path) => $"{url}/object/public/{bucketId}/{path}";
    }

    public class FileObject
    {
        public string? Name { get; set; }
    }

    public class SearchOptions
    {
        public int Limit { get; set; } = 100;
        public int Offset { get; set; }
    }
}

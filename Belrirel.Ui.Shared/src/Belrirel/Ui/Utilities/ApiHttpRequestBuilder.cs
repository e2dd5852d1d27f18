using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using Belrirel.Ui.Shared.Clients;

namespace Belrirel.Ui.Utilities;

/// <summary>
/// Minimal helpers to build <see cref="HttpRequestMessage"/> instances with a relative
/// endpoint. The base URL and connection policy (timeout etc.) are configured on the
/// named HttpClients (see HttpClientFactoryExtensions in UniversalViewerUi.Shared/Clients),
/// so callers should hand these messages to CreateAuthenticatedClient().RequestJsonAsync(...).
/// </summary>
public static class ApiHttpRequestBuilder
{
    /// <summary>
    /// The URI must be relative because the named client supplies the base address. An absolute
    /// string throws here.
    /// </summary>
    public static HttpRequestMessage Build(string relativeEndpoint, HttpMethod method, ApiRetry retry = ApiRetry.Default)
        => new HttpRequestMessage { Method = method, RequestUri = new Uri(relativeEndpoint, UriKind.Relative) }.SetRetry(retry);

    public static HttpRequestMessage BuildWithJsonContent<TContent>(
        string relativeEndpoint, HttpMethod method, TContent content, JsonTypeInfo<TContent> contentTypeInfo, ApiRetry retry = ApiRetry.Default)
    {
        // Body and retry setting are built the same way as in Build, with a JSON body added.
        var request = new HttpRequestMessage { Method = method, RequestUri = new Uri(relativeEndpoint, UriKind.Relative) };
        var json = JsonSerializer.Serialize(content, contentTypeInfo);
        // Serialization uses the given source-generated type info. The body is sent as UTF-8 with
        // an application/json content type.
        request.Content = new StringContent(json, Encoding.UTF8, "application/json");
        return request.SetRetry(retry);
    }
}

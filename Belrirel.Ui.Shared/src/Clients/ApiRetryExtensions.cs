/*
 * Attaches an ApiRetry to a request's options under one fixed key and reads it back, giving
 * ApiRetry.Default when none was set.
 */
using System.Net.Http;

namespace Belrirel.Ui.Shared.Clients;

public static class ApiRetryExtensions
{
    private static readonly HttpRequestOptionsKey<ApiRetry> Key = new("Belrirel.ApiRetry");

    public static HttpRequestMessage SetRetry(this HttpRequestMessage request, ApiRetry retry)
    {
        // Setting again replaces any earlier value.
        request.Options.Set(Key, retry);
        return request;
    }

    public static ApiRetry GetRetry(this HttpRequestMessage request) =>
        request.Options.TryGetValue(Key, out var retry) ? retry : ApiRetry.Default;
}

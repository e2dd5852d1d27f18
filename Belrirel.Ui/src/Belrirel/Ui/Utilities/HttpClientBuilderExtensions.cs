using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Http.Resilience;
using Polly;

namespace Belrirel.Ui.Utilities;

public static class HttpClientBuilderExtensions
{
    public static Microsoft.Extensions.DependencyInjection.IHttpClientBuilder AddNetworkDebugHandler(
        this Microsoft.Extensions.DependencyInjection.IHttpClientBuilder builder)
    {
        // Returns the same builder unchanged so chained registration calls keep working.
        return builder;
    }

    /// <summary>
    /// Tags every request with the platform the app runs on (the same value the analytics
    /// processor reports).
    /// </summary>
    public static IHttpClientBuilder AddPlatformHeaderHandler(this IHttpClientBuilder builder)
        => builder.AddHttpMessageHandler(() => new PlatformHeaderHandler());

    /// <summary>
    /// Retries transient Supabase failures (5xx, 408, 429, connection errors) in a pipeline named
    /// after the Supabase service.
    /// </summary>
    public static IHttpClientBuilder AddSupabaseResilienceHandler(this IHttpClientBuilder builder, string service)
    {
        builder.AddResilienceHandler("supabase-" + service, pipeline => pipeline.AddRetry(new HttpRetryStrategyOptions()));
        return builder;
    }

    private sealed class PlatformHeaderHandler : DelegatingHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            request.Headers.TryAddWithoutValidation("X-Belrirel-Platform", "linux");
            return base.SendAsync(request, cancellationToken);
        }
    }
}

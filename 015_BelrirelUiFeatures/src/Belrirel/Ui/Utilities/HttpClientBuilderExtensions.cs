namespace Belrirel.Ui.Utilities;

public static class HttpClientBuilderExtensions
{
    public static Microsoft.Extensions.DependencyInjection.IHttpClientBuilder AddNetworkDebugHandler(
        this Microsoft.Extensions.DependencyInjection.IHttpClientBuilder builder)
    {
        // Returns the same builder unchanged so chained registration calls keep working.
        return builder;
    }
}

using System.Net.Http;
using System.Text.Json;
using System;

namespace Belrirel.Ui.Utilities;

/// <summary>
/// Helper class for building API HTTP requests.
/// </summary>
public static class ApiHttpRequestBuilder
{
    /// <summary>
    /// Creates an HttpRequestMessage with the specified endpoint and method.
    /// </summary>
    /// <param name="relativeEndpoint">The relative API endpoint path</param>
    /// <param name="method">The HTTP method</param>
    /// <returns>Configured HttpRequestMessage</returns>
#pragma warning disable CA1054 // URI-like parameters should not be strings
    public static HttpRequestMessage Build(string relativeEndpoint, HttpMethod method) => new()
    {
        Method = method,
        RequestUri = new Uri(relativeEndpoint, UriKind.Relative),
    };
#pragma warning restore CA1054

    /// <summary>
    /// Creates an HttpRequestMessage with JSON content.
    /// </summary>
    /// <typeparam name="TContent">The type of the content to serialize to JSON</typeparam>
    /// <param name="relativeEndpoint">The relative API endpoint path</param>
    /// <param name="method">The HTTP method</param>
    /// <param name="content">The content to serialize to JSON</param>
    /// <returns>Configured HttpRequestMessage with JSON content</returns>
    [System.Diagnostics.CodeAnalysis.UnconditionalSuppressMessage(
        "Trimming",
        "IL2026",
        Justification = "Types are preserved via root assembly configuration")]
#pragma warning disable CA1054 // URI-like parameters should not be strings
    public static HttpRequestMessage BuildWithJsonContent<TContent>(
        string relativeEndpoint,
        HttpMethod method,
        TContent content)
    {
        // The endpoint must be relative; new Uri throws UriFormatException for text that is not a
        // valid relative URI, so the client's base address has to supply the host.
        var requestMessage = new HttpRequestMessage
        {
            Method = method,
            RequestUri = new Uri(relativeEndpoint, UriKind.Relative),
        };

        // Serialized with default JsonSerializer options, so property names keep their C# casing
        // and the receiving API must accept that form; a null content becomes the literal "null".
        var serialized = JsonSerializer.Serialize(content);
        // Sets the content type to application/json with a UTF-8 charset, matching how the string
        // is encoded.
        requestMessage.Content = new StringContent(serialized, System.Text.Encoding.UTF8, "application/json");

        return requestMessage;
    }
#pragma warning restore CA1054
}

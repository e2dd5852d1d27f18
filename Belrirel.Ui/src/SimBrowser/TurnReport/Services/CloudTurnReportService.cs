/*
 * Fetches one turn report over authenticated HTTP and turns every outcome into a Result, never a
 * thrown exception from the request itself. GetTurnReportAsync builds the path with BuildPath and
 * hands it to SendAsync. SendAsync deserializes a success body, records its byte count and maps
 * each failure to an ApiError kind. ProblemDetail pulls a readable message out of an error body.
 */
using System.Net.Http.Json;
using Flurl;
using Belrirel.Results;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Shared.Diagnostics;
using Belrirel.Ui.Utilities;
using Polly.CircuitBreaker;
using Polly.Timeout;

namespace Belrirel.Ui.Features.SimBrowser.TurnReport.Services;

/// <summary>
/// Fetches a turn report: <c>GET v2/reports/turn/{pokerSimId}?nodeId=…&amp;include=…</c>.
/// Failures map to <see cref="ApiError"/>, and the ProblemDetails <c>detail</c> of an error body
/// is surfaced as the message.
/// </summary>
public sealed class CloudTurnReportService : ITurnReportService
{
  private readonly System.Net.Http.IHttpClientFactory _httpClientFactory;

  public CloudTurnReportService(System.Net.Http.IHttpClientFactory httpClientFactory)
  {
    _httpClientFactory = httpClientFactory;
  }

  /// <summary>
  /// BuildPath runs before SendAsync's try block, so an undefined include value throws
  /// ArgumentOutOfRangeException to the caller instead of becoming an ApiError.
  /// </summary>
  public Task<Result<TurnReportResponse, ApiError>> GetTurnReportAsync(Guid pokerSimId, string nodeId, IReadOnlyCollection<TurnReportInclude> include, CancellationToken ct = default)
    => SendAsync(BuildPath(pokerSimId, nodeId, include), ct);

  /// <summary>The requested path + query. Includes serialize in enum order, de-duplicated.</summary>
  public static string BuildPath(Guid pokerSimId, string nodeId, IReadOnlyCollection<TurnReportInclude> include)
  {
    // Distinct then Order sorts by enum value, so {Ev, Ev} yields the single token "ev" and the
    // same set always produces the same query.
    var tokens = include.Distinct().Order().Select(IncludeToken).ToList();
    // A null value makes Flurl drop the parameter, so an empty include set leaves no include key
    // at all.
    return $"v2/reports/turn/{pokerSimId}"
        .SetQueryParam("nodeId", nodeId, true)
        .SetQueryParam("include", tokens.Count > 0 ? string.Join(',', tokens) : null, true)
        .ToString();
  }

  private static string IncludeToken(TurnReportInclude include) => include switch
  {
    TurnReportInclude.Strategy => "strategy",
    TurnReportInclude.Ev => "ev",
    TurnReportInclude.Equity => "equity",
    TurnReportInclude.Classes => "classes",
    _ => throw new ArgumentOutOfRangeException(nameof(include), include, null)
  };

  private async Task<Result<TurnReportResponse, ApiError>> SendAsync(string endpoint, CancellationToken ct)
  {
    var client = _httpClientFactory.CreateAuthenticatedClient();

    try
    {
      using var request = ApiHttpRequestBuilder.Build(endpoint, HttpMethod.Get);
      using var response = await client.SendAsync(request, ct).ConfigureAwait(false);

      if (!response.IsSuccessStatusCode)
      {
        var errorBody = await response.Content.ReadAsStringAsync(ct).ConfigureAwait(false);
        // The detail may be null, and the mapper receives it alongside the status code.
        return StatusCodeMapper.ToError(response, ProblemDetail(errorBody));
      }

      // A literal JSON null body deserializes to null and is reported below as a serialization
      // error.
      var result = await response.Content.ReadFromJsonAsync(PriteVexJsonContext.Default.TurnReportResponse, ct).ConfigureAwait(false);
      var contentLength = response.Content.Headers.ContentLength;
      // Bytes are counted from the Content-Length header, so a response without that header adds
      // 0.
      NetworkUsage.AddReportBytes(contentLength ?? 0);

      if (result is null)
      {
        return new ApiError(ApiErrorKind.Serialization, "Received invalid response from server", response.StatusCode);
      }

      return result;
    }
    catch (HttpRequestException exc)
    {
      return new ApiError(ApiErrorKind.Network, exc.Message, Exception: exc);
    }
    catch (OperationCanceledException exc) when (ct.IsCancellationRequested)
    {
      return new ApiError(ApiErrorKind.ClientCanceled, exc.Message, Exception: exc);
    }
    catch (OperationCanceledException exc)
    {
      return new ApiError(ApiErrorKind.Network, exc.Message, Exception: exc);
    }
    catch (TimeoutRejectedException exc)
    {
      return new ApiError(ApiErrorKind.Network, exc.Message, Exception: exc);
    }
    catch (BrokenCircuitException exc)
    {
      return new ApiError(ApiErrorKind.Network, exc.Message, Exception: exc);
    }
    catch (System.Text.Json.JsonException exc)
    {
      return new ApiError(ApiErrorKind.Serialization, exc.Message, Exception: exc);
    }
    catch (Exception exc)
    {
      return new ApiError(ApiErrorKind.Unspecified, exc.Message, Exception: exc);
    }
  }

  /// <summary>Extracts the ProblemDetails <c>detail</c> from an error body; null when absent or unparseable.</summary>
  internal static string ProblemDetail(string body)
  {
    // A blank body returns early because JsonDocument.Parse would throw on it.
    if (string.IsNullOrWhiteSpace(body))
      return null;
    try
    {
      using var document = System.Text.Json.JsonDocument.Parse(body);
      // {"detail":"Not found"} yields "Not found". A non-object root, a missing detail, or a
      // detail that is a number or blank string all yield null.
      return document.RootElement.ValueKind == System.Text.Json.JsonValueKind.Object
             && document.RootElement.TryGetProperty("detail", out var detail)
             && detail.ValueKind == System.Text.Json.JsonValueKind.String
             && !string.IsNullOrWhiteSpace(detail.GetString())
          ? detail.GetString()
          : null;
    }
    catch (System.Text.Json.JsonException)
    {
      return null;
    }
  }
}

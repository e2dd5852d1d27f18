using System;
using System.Text.Json.Serialization;

namespace Belrirel.Api.Contracts.Reports;

/// <summary>
/// Response of <c>POST /api/report/{simInfoId}/flop</c>. Identifies the cached blob for the
/// report so the browser can fetch the gzip body directly.
/// </summary>
public record ResolveFlopReportResponse
{
    /// <summary>Echo of the simInfoId path parameter.</summary>
    [JsonPropertyName("simInfoId")] public Guid SimInfoId { get; init; }

    /// <summary>
    /// Deterministic cache key of the form
    /// <c>{xx}/{ss_yyyymmdd_hhmmss_NNN_RANDOM4}_flop_v1_{fprHex32}.gz</c>. Byte-
    /// identical for the first publisher and any subsequent cache hit.
    /// </summary>
    [JsonPropertyName("blobKey")] public string BlobKey { get; init; } = "";
}

/*
 * Flop report metadata: text, source, drill id, content hash and total hand count, all optional,
 * plus Ok, Reason and Missing.
 */
using System.Collections.Generic;

namespace Belrirel.Api.Contracts.Reports;

public class FlopReportMetaResponse
{
    public bool Ok { get; set; }
    public string? Reason { get; set; }
    public List<string>? Missing { get; set; }
    public string? Text { get; set; }
    public string? Source { get; set; }
    public string? DrillId { get; set; }
    public string? ContentHash { get; set; }
    public int? TotalHands { get; set; }
}

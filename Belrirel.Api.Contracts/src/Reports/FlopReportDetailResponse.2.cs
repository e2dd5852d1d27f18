/*
 * One block of a flop report for a named hand, with Ok, Reason and Missing fields.
 */
using System.Collections.Generic;

namespace Belrirel.Api.Contracts.Reports;

public class FlopReportDetailResponse
{
    public bool Ok { get; set; }
    public string? Reason { get; set; }
    public List<string>? Missing { get; set; }
    public string? Block { get; set; }
    public string? HandName { get; set; }
}

/*
 * Win, tie and loss counts and equity for one hand; TotalHands, HandIndex and HandName are
 * optional and may be null.
 */
namespace Belrirel.Api.Contracts.Reports;

public class FlopReportHandAggResponse
{
    public bool Ok { get; set; }
    public string? Reason { get; set; }
    public int Wins { get; set; }
    public int Ties { get; set; }
    public int Losses { get; set; }
    public double Equity { get; set; }
    public int? TotalHands { get; set; }
    public int? HandIndex { get; set; }
    public string? HandName { get; set; }
}

/*
 * Aggregate flop report counts (hands, combos, wins, losses, ties and category count), with an Ok
 * flag and an optional Reason.
 */
namespace Belrirel.Api.Contracts.Reports;

public class FlopReportCategoryTotalsResponse
{
    public bool Ok { get; set; }
    public string? Reason { get; set; }
    public int TotalHands { get; set; }
    public int TotalCombos { get; set; }
    public int Wins { get; set; }
    public int Losses { get; set; }
    public int Ties { get; set; }
    public int Categories { get; set; }
}

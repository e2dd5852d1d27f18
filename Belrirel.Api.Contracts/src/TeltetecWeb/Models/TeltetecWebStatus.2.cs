/*
 * Progress across hands: a list of nullable scores, plus current and total hand counts.
 */
namespace Belrirel.Api.Contracts.TeltetecWeb.Models;

public class TeltetecWebStatus
{
    public List<Double?> Scores { get; set; } = [];
    public Int32 CurrentHandNumber { get; set; }
    public Int32 TotalHands { get; set; }
}

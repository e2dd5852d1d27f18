using Belrirel.Api.Contracts.Reports;

namespace Belrirel.Ui.Features.Reports;

/// <summary>
/// The selected board's figures for the player shown: combos reaching the line, and their
/// reach-weighted EV (in big blinds) and equity. Centichips are divided by 100 and quantized shares
/// by 65535, as in <see cref="Table.ReportBoardData"/>; combos without a value are left out of the means.
/// </summary>
public sealed record ReportSelectionStats(double Combos, double? EvBb, double? Equity)
{
    public static ReportSelectionStats From(FlopReportDetailResponse detail, bool forOop, float bbInChips)
    {
        var reach = forOop ? detail.ReachOop : detail.ReachIp;
        var ev = forOop ? detail.EvOopCc : detail.EvIpCc;
        var equity = forOop ? detail.EqOopU16 : detail.EqIpU16;

        double? Mean<T>(List<T?> values, double scale) where T : struct
        {
            double weight = 0, sum = 0;
            for (var i = 0; i < reach.Count && i < values.Count; i++)
            {
                if (values[i] is not { } value)
                    continue;
                weight += reach[i];
                sum += reach[i] * Convert.ToDouble(value) / scale;
            }
            return weight > 0 ? sum / weight : null;
        }

        return new ReportSelectionStats(reach.Sum(), Mean(ev, 100.0 * bbInChips), Mean(equity, 65535.0));
    }
}

using Belrirel.Ui.Features.Reports.Table;

namespace Belrirel.Ui.Sims.Tests;

public class AggregatedReportTests
{
    private static ReportBoardData Flop(int index, byte isoWeight, double matchup, double betFrequency, double betEv, double? evOop, double reachOop) => new()
    {
        Index = index,
        Board = "AsKdQh",
        IsoWeight = isoWeight,
        Matchup = matchup,
        ActionFrequencies = [betFrequency, 1 - betFrequency],
        ActionEvChips = [betEv, 0],
        EvOopChips = evOop,
        ReachOop = reachOop,
    };

    [Fact]
    public void Aggregate_averages_each_value_by_the_weights_its_rules_define()
    {
        // Weights iso × matchup: 2 and 1; iso weights alone: 2 and 2.
        var total = ReportTableBuilder.Aggregate([Flop(0, 2, 1, 0.5, 10, 3, 0.2), Flop(1, 2, 0.5, 1.0, 4, null, 0.8)], 2);

        Assert.Equal(2.0 / 3, total.ActionFrequencies[0], 9);
        // Action EVs are also weighted by the action's frequency: 2 × 0.5 and 1 × 1.0 weigh the same.
        Assert.Equal(7, total.ActionEvChips[0]!.Value, 9);
        // A board without an EV leaves the mean to the others.
        Assert.Equal(3, total.EvOopChips);
        Assert.Equal(0.5, total.ReachOop, 9);
    }
}

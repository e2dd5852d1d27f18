/*
 * Tests the aggregated flop report and the report navigation tree. Reports answers
 * ICloudFlopReportService with fixed data for one line over two flops, and fails the detail, hand
 * and category calls. ReportServices registers the program's services and then puts Reports in
 * place of the report source. The totals test loads the report through AggregatedReportViewModel
 * and reads totals by column id, before and after a pairing filter. Other tests check that an
 * error set before any load is shown, and build navigation nodes from a small line tree to find
 * end nodes and where a path stops.
 */
using Avalonia.Headless.XUnit;
using Belrirel.Api.Contracts.Reports;
using Belrirel.Api.Contracts.Reports.Models;
using Belrirel.Core.Sims.Models;
using Belrirel.Results;
using Belrirel.Ui.Features.Reports;
using Belrirel.Ui.Features.Reports.Filters;
using Belrirel.Ui.Features.Reports.Services;
using Belrirel.Ui.Features.Startup;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Configs;
using Belrirel.Ui.Shared.UserConfiguration;
using Microsoft.Extensions.DependencyInjection;
using Poker.Enums;

namespace Belrirel.Ui.Sims.Tests;

public class AggregatedReportTests
{
    /// <summary>The cloud's report for one line ("r:0", OOP checks or bets half pot) over two flops.</summary>
    private sealed class Reports : ICloudFlopReportService
    {
        /// <summary>
        /// This is the failed result shared by the three endpoints the aggregated totals never
        /// call.
        /// </summary>
        private static readonly ApiError None = new(default, "not served");

        /// <summary>
        /// Resolve always succeeds and returns a ref named report for any sim id.
        /// </summary>
        public Task<Result<FlopReportRef, ApiError>> ResolveAsync(Guid simInfoId, CancellationToken ct = default) =>
            Task.FromResult<Result<FlopReportRef, ApiError>>(new FlopReportRef(simInfoId, "report"));
        /// <summary>
        /// A root pot of 600 chips with a 100-chip big blind; the line offers a check, x, and a
        /// 300-chip bet, b300, which is half the pot.
        /// </summary>
        public Task<Result<FlopReportMetaResponse, ApiError>> GetMetaAsync(FlopReportRef report, CancellationToken ct = default) =>
            Task.FromResult<Result<FlopReportMetaResponse, ApiError>>(new FlopReportMetaResponse
            {
                BigBlindChips = 100, EffectiveStackChips = 10000, RootPotChips = 600, BoardCount = 2,
                Lines = [new ReportLine { Key = "r:0", Actor = "OOP", PotChips = 600, Actions = [new() { Token = "x" }, new() { Token = "b300" }] }],
            });
        // Iso weights 2 and 1 with equal matchup: the unpaired flop weighs twice the paired one.
        public Task<Result<FlopReportBoardsResponse, ApiError>> GetBoardsAsync(FlopReportRef report, CancellationToken ct = default) =>
            Task.FromResult<Result<FlopReportBoardsResponse, ApiError>>(new FlopReportBoardsResponse { Cards = ["AsKdQh", "7c7d2h"], IsoWeight = [2, 1] });
        /// <summary>
        /// Arrays are indexed board first. In FreqU16, 65535 is the full share, so the first flop
        /// always checks and the second always bets. Matchup and reach are equal on both flops, so
        /// only the iso weights 2 and 1 differ.
        /// </summary>
        public Task<Result<FlopReportEagerResponse, ApiError>> GetEagerAsync(FlopReportRef report, string line, CancellationToken ct = default) =>
            Task.FromResult<Result<FlopReportEagerResponse, ApiError>>(new FlopReportEagerResponse
            {
                BoardCount = 2,
                FreqU16 = [[65535, 0], [0, 65535]],
                ActionEvCc = [[500, 200], [800, 900]],
                EvOopCc = [300, 600],
                Matchup = [1, 1],
                ReachOop = [1, 1],
                RootReachOop = [1, 1],
            });
        public Task<Result<FlopReportDetailResponse, ApiError>> GetDetailAsync(FlopReportRef report, string line, string board, CancellationToken ct = default) =>
            Task.FromResult<Result<FlopReportDetailResponse, ApiError>>(None);
        public Task<Result<FlopReportHandAggResponse, ApiError>> GetHandAggAsync(FlopReportRef report, string line, ReportHandSelection selection, CancellationToken ct = default) =>
            Task.FromResult<Result<FlopReportHandAggResponse, ApiError>>(None);
        public Task<Result<FlopReportCategoryTotalsResponse, ApiError>> GetCategoryTotalsAsync(FlopReportRef report, string line, IReadOnlyList<int>? boards = null, int boardCount = 0, CancellationToken ct = default) =>
            Task.FromResult<Result<FlopReportCategoryTotalsResponse, ApiError>>(None);
    }

    // The program's services with the report source above.
    static ServiceProvider ReportServices()
    {
        // Both values are static and are set before the services are built.
        GlobalValues.IsHeadlessTesting = true;
        UserConfig.Settings = new UserSettings();
        var services = new ServiceCollection();
        ServiceRegistry.AddAppServices(services, BootstrapContext.Default);
        // Added after AddAppServices, so this later registration is the one GetRequiredService
        // resolves.
        services.AddScoped<ICloudFlopReportService, Reports>();
        return services.BuildServiceProvider();
    }

    [AvaloniaFact]
    public async Task Totals_average_the_flops_that_pass_the_filter_by_their_weights()
    {
        await using var provider = ReportServices();
        await using var scope = provider.CreateAsyncScope();
        var report = scope.ServiceProvider.GetRequiredService<AggregatedReportViewModel>();

        await report.LoadAsync(Guid.NewGuid(), "r:0");
        // Each total is found through the layout's ValueIndex for a column id, so the test does
        // not depend on column order.
        double? Total(string column) => report.Totals!.Values[report.Layout!.AxisColumns.Single(c => c.Id == column).ValueIndex];

        Assert.Equal(2, report.Rows.Count);
        // The check frequency is 1 on the flop with weight 2 and 0 on the flop with weight 1: (1×2
        // + 0×1)/3 = 2/3.
        Assert.Equal(2.0 / 3, Total("freq-0")!.Value, 9);
        // (300×2 + 600×1)/3 = 400, which is read back as 4.
        Assert.Equal(4, Total("evOop")!.Value, 9);
        // Each action's EV is weighted by how often it is taken: the bet is taken on the paired flop only.
        Assert.Equal(9, Total("ev-1")!.Value, 9);

        // Selecting the Paired option refilters straight away; no reload is called before the
        // asserts.
        report.Filter.Pairing.Single(o => o.Value == ReportBoardPairing.Paired).IsSelected = true;

        Assert.Equal("7c7d2h", Assert.Single(report.Rows).Board);
        // Only the paired flop is left, so the check frequency is 0 and the OOP EV of 600 reads as
        // 6.
        Assert.Equal(0, Total("freq-0")!.Value, 9);
        Assert.Equal(6, Total("evOop")!.Value, 9);
    }

    [AvaloniaFact]
    public async Task An_error_before_any_report_has_loaded_shows()
    {
        await using var provider = ReportServices();
        await using var scope = provider.CreateAsyncScope();
        var report = scope.ServiceProvider.GetRequiredService<AggregatedReportViewModel>();

        // The page's answer to a flop whose report the server doesn't have.
        report.ShowUnavailable("No aggregated report endpoint answered for this sim (HTTP 404).");

        // The message is kept exactly as given, even though no report has loaded.
        Assert.Equal("No aggregated report endpoint answered for this sim (HTTP 404).", report.ErrorMessage);
    }

    [Fact]
    public void A_check_back_closes_the_flop_and_a_fold_ends_the_hand()
    {
        // OOP checks or bets; IP checks back, or folds or calls the bet.
        var meta = new FlopReportMetaResponse
        {
            BigBlindChips = 100, EffectiveStackChips = 10000, RootPotChips = 600,
            Lines =
            [
                new ReportLine { Key = "r:0", Actor = "OOP", PotChips = 600, Actions = [new() { Token = "x", ChildLineIndex = 1 }, new() { Token = "b300", ChildLineIndex = 2 }] },
                new ReportLine { Key = "r:0:x", Actor = "IP", PotChips = 600, Actions = [new() { Token = "x", ChildLineIndex = -1 }] },
                new ReportLine { Key = "r:0:b300", Actor = "IP", PotChips = 900, Actions = [new() { Token = "f", ChildLineIndex = -1 }, new() { Token = "c", ChildLineIndex = -1 }] },
            ],
        };
        // The preflop line r:0:b25:c prefixes every node id, followed by the placeholder board.
        var simInfo = new PostflopSimInfo { TableSize = 2, SmallBlind = 5, BigBlind = 10, StartingStacksInBb = [100], PreflopLine = "r:0:b25:c" };
        var nodes = ReportNavigationNodes.Create(meta, simInfo, 2, StraddleType.None);
        var root = $"r:0:b25:c:{ReportNavigationNodes.PlaceholderBoard}";

        // A ChildLineIndex of -1 with a fold marks an end node.
        Assert.True(nodes.Single(n => n.NodeId == root + ":b300:f").IsEndNode);
        // IP's check back, the second x, closes the flop. The path therefore stops at the node
        // before it, root:x, and closesTheFlop comes back true.
        var (path, closesTheFlop) = ReportNavigationNodes.PathTo(nodes, root + ":x:x");
        Assert.True(closesTheFlop);
        Assert.Equal(root + ":x", path[^1].NodeId);
    }
}

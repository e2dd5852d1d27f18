using System;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.Ui.Features.Shared.Messages;
using Belrirel.Ui.Features.Shared.Services;
using Belrirel.Ui.Features.PlayerInsights.Drills;
using Belrirel.Ui.Features.PlayerInsights.Teltetec;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Shared.UserConfiguration.Configs;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.PlayerInsights;

/// <summary>
/// The Player Insights landing page. A small grid of tiles, one per insight area, so the player
/// picks what they want to look at. Each tile carries a couple of at-a-glance stats and opens its
/// own detailed insights page.
/// </summary>
[PageRoute("insights-landing", routeStateType: typeof(RouteState), viewType: typeof(InsightsLandingView))]
public partial class InsightsLandingViewModel : PageViewModelBase
{
    private readonly IDrillInsightsService _insightsService;
    private readonly ITeltetecInsightsService _teltetecInsightsService;
    private readonly PlayerInsightsSettings _settings;
    private readonly ILogger<InsightsLandingViewModel> _logger;

    [ObservableProperty]
    private int _drillsPlayed;

    [ObservableProperty]
    private double _bestPlayRate;

    [ObservableProperty]
    private double _avgEvLossBb;

    [ObservableProperty]
    private int _cardlesPlayed;

    [ObservableProperty]
    private int _teltetecAvgScore;

    [ObservableProperty]
    private int _teltetecBestStreakDays;

    public ICloudSyncService CloudSync { get; }

    public InsightsLandingViewModel(
        CommunityToolkit.Mvvm.Messaging.IMessenger messenger,
        IDrillInsightsService insightsService,
        ITeltetecInsightsService teltetecInsightsService,
        PlayerInsightsSettings settings,
        ICloudSyncService cloudSync,
        ILogger<InsightsLandingViewModel> logger)
    {
        Messenger = messenger;
        _insightsService = insightsService;
        _teltetecInsightsService = teltetecInsightsService;
        _settings = settings;
        CloudSync = cloudSync;
        _logger = logger;

        BreadcrumbLabel = "Insights";

        GlobalMessenger.Register<CloudSyncCompletedMessage>(this, OnCloudSyncCompleted);
    }

    /// <summary>
    /// Messenger handlers return void, so this is async void and nothing awaits it. An exception
    /// escaping here would not reach any caller, which is why the reload is wrapped and logged.
    /// </summary>
    private async void OnCloudSyncCompleted(object recipient, CloudSyncCompletedMessage message)
    {
        // Syncs that did not touch drill hands leave every tile, including the Teltetec ones, as
        // they are.
        if (!message.DrillHandsChanged)
        {
            return;
        }

        try
        {
            await LoadAsync();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to reload the insights landing tiles after a cloud sync");
        }
    }

    public override ValueTask OnRoutePresenting(bool isFirstPresent, CancellationToken token = default)
    {
        // Reloads on every presentation, not only the first. The sync-triggered reload passes no
        // token.
        return new ValueTask(LoadAsync(token));
    }

    private async Task LoadAsync(CancellationToken token = default)
    {
        // The drill range depends on settings and subscription status. The Teltetec query below
        // ignores it.
        var (start, end) = InsightsDateRange.ResolveDateRange(_settings, IsSubscribed);
        var today = DateOnly.FromDateTime(DateTime.UtcNow);

        // Awaited first, so neither summary query starts until the coverage refresh has finished.
        await CloudSync.RefreshHistoryCoverageAsync(token);

        // Both queries are started before either is awaited, so they run concurrently.
        var drillSummaryTask = _insightsService.GetDrillSummaryAsync(start, end, token);
        var teltetecSummaryTask = _teltetecInsightsService.GetPerformanceSummaryAsync(
            DateOnly.MinValue,
            today,
            null,
            token);

        var summary = await drillSummaryTask;
        DrillsPlayed = summary.DrillCount;
        BestPlayRate = summary.BestPlayRate;
        AvgEvLossBb = summary.EvLossBb;

        // Teltetec tile uses its own series: everything up to today, independent of the
        // player's insights date range.
        var teltetecSummary = await teltetecSummaryTask;

        // The drill tiles are already updated at this point. An unavailable Teltetec summary keeps
        // the previous Teltetec values rather than zeroing them.
        if (teltetecSummary.IsUnavailable)
        {
            return;
        }

        CardlesPlayed = teltetecSummary.PlayedCount;
        TeltetecAvgScore = teltetecSummary.Score;
        TeltetecBestStreakDays = teltetecSummary.StreakDays;
    }

    [RelayCommand]
    private void NavigateBack()
    {
        Messenger?.Send(new NavigateBackMessage());
    }

    [RelayCommand]
    private void ViewDrillInsights()
    {
        Messenger?.Send(NavigationRequestMessage.DrillInsights);
    }

    [RelayCommand]
    private void ViewTeltetecInsights()
    {
        Messenger?.Send(NavigationRequestMessage.TeltetecHistoryInsights);
    }
}

using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.Api.Contracts.Notifications.Models;
using Belrirel.AvaloniaControls;
using Belrirel.Core.Shared;
using Belrirel.Core.Sims.Interfaces;
using Belrirel.Results;
using Belrirel.Ui.Features.Reports.Services;
using Belrirel.Ui.Features.Reports.Table;
using Belrirel.Ui.Features.Shared;
using Belrirel.Ui.Features.Shared.Messages;
using Belrirel.Ui.Features.Shared.Services;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Shared.Paywall;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Utilities;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.Reports;

/// <summary>
/// The aggregated report page: navigate the path to a flop node by node, then view how
/// often line groups reach each flop and what they do there. The view model owns both
/// halves - the walk (through the page's own navigation model) and the report for the
/// selected node (through <see cref="AggregatedReportViewModel"/>).
/// </summary>
[PageRoute("aggregated-report", typeof(Belrirel.Ui.Features.Routes.States.AggregatedReportRouteState), typeof(AggregatedReportPageView))]
public partial class AggregatedReportPageViewModel : PageViewModelBase, IRouteHydrator
{
    private const string SelectFlopNodeMessage =
        "Aggregated reports are only available for flop nodes. Select a flop node to view its report.";

    private const string MovesToTurnMessage =
        "Aggregated reports cover flop decisions only. This action moves to the turn.";

    private const string OpensLastFlopDecisionMessage =
        "Aggregated reports cover flop decisions only, so this opens on your line's last flop decision.";

    private readonly ISimManagerFactory _simManagerFactory;
    private readonly PreflopNodeNavigationTreeCache _preflopNodeNavigationTreeCache;
    private readonly ICloudFlopReportService _reports;
    private readonly IInteractionService _interactionService;
    private readonly ILogger<AggregatedReportPageViewModel> _logger;
    private readonly CancellationTokenSource _cts = new();

    private CancellationTokenSource? _loading;
    private Belrirel.Core.Solving.BelrirelSolver? _belrirelSolver;
    private Belrirel.Core.Sims.Models.PokerSim? _pokerSim;

    // The flop whose decision graph the navigation model shows; null while none is shown.
    private Belrirel.Core.Sims.Models.PostflopSimInfo? _flopSimInfo;

    // True while the page itself moves the navigation model, so the model's echoes do not
    // recompute the path they were built from.
    private bool _isWalking;

    // While not presented, a notification waits in _pendingNotification until the next
    // presentation.
    private bool _isPresented;
    private Notification? _pendingNotification;

    [ObservableProperty]
    public partial bool IsLoadingFlop { get; set; }

    public NodeNavigationModel Navigation { get; }

    public AggregatedReportViewModel Report { get; }

    public override NotificationTag? ClaimTag => NotificationTag.AggregatedReport;

    public AggregatedReportPageViewModel(
        IMessenger messenger,
        ISimManagerFactory simManagerFactory,
        PreflopNodeNavigationTreeCache preflopNodeNavigationTreeCache,
        ICloudFlopReportService reports,
        IInteractionService interactionService,
        AggregatedReportViewModel report,
        ILogger<AggregatedReportPageViewModel> logger,
        PaywallService paywallService)
    {
        // Plan refusals in the report open the paywall with the refusal error attached.
        report.ReviewPlanHandler = error =>
            paywallService.ShowPaywall(PaywallRequest.ForError(
                PaywallReason.AggregatedReportLocked,
                error));

        Messenger = messenger;
        _simManagerFactory = simManagerFactory;
        _preflopNodeNavigationTreeCache = preflopNodeNavigationTreeCache;
        _reports = reports;
        _interactionService = interactionService;
        _logger = logger;
        Report = report;
        BreadcrumbLabel = "Aggregated Reports";
        // The node-selected and alert commands are handed to the model, so user selections reach
        // SelectNode.
        Navigation = new NodeNavigationModel
        {
            ShowTooltip = true,
            NodeSelectedCommand = SelectNodeCommand,
            SelectionAlertCommand = ShowSelectionAlertCommand,
        };
    }

    public bool CanRehydrate(RouteState state) =>
        state is Routes.States.AggregatedReportRouteState;

    public async ValueTask Rehydrate(RouteState state)
    {
        // An unknown state or a missing sim id leaves the page as it is.
        if (state is not Routes.States.AggregatedReportRouteState { PokerSimId: Guid pokerSimId } reportState)
        {
            return;
        }

        // Cancels any load from an earlier hydration before the sims are fetched.
        var ct = RestartLoading();
        var librariesResult = await _simManagerFactory.Create().GetSimLibraries(ct);
        if (librariesResult.IsError)
        {
            Report.ShowUnavailable(librariesResult.Error.Details ?? "Failed to load sim libraries.");
            return;
        }

        var library = librariesResult.Value.FirstOrDefault(l => l.PokerSims.Any(p => p.Id == pokerSimId));
        if (library is null)
        {
            Report.ShowUnavailable("This sim could not be found.");
            return;
        }

        // Cannot fail, because the library was chosen for containing this id.
        var pokerSim = library.PokerSims.First(p => p.Id == pokerSimId);
        BreadcrumbContext = $"{library.ShortName} · {pokerSim.BiggestStack}bb";
        _belrirelSolver = new Belrirel.Core.Solving.BelrirelSolver(pokerSim, new Belrirel.Core.Solving.BelrirelSolverOptions { FeatureContext = BelrirelFeature.Report }, _simManagerFactory);
        var preflopTreeResult = await _preflopNodeNavigationTreeCache.GetOrCreateAsync(_belrirelSolver, pokerSim, ct);
        if (preflopTreeResult.IsError)
        {
            Report.ShowUnavailable(preflopTreeResult.Error.Details);
            return;
        }

        _pokerSim = pokerSim;
        // Set before the preflop nodes.
        Navigation.PostflopStartingNodeIds = pokerSim.PostflopSimInfos.Select(p => p.PreflopLine).ToList();
        Navigation.PreflopNodes = preflopTreeResult.Value.GetPreflopNodes().ToList();

        // A route state without a node opens at the preflop root.
        var nodeId = reportState.NodeId ?? preflopTreeResult.Value.RootNode.Id;
        var target = ReportLineLocator.Locate(pokerSim.PostflopSimInfos, nodeId);
        var simInfo = pokerSim.PostflopSimInfos.FirstOrDefault(s =>
            s.Id == target?.SimInfoId);

        var parts = (simInfo?.PreflopLine ?? nodeId).Split(':');
        // Starts at two parts so the first id set is the root "r:0". Each longer prefix then steps
        // one node down. For example, "r:0:c:f" sets "r:0", "r:0:c" and "r:0:c:f" in turn, so the
        // model descends node by node rather than jumping.
        for (var i = 2; i <= parts.Length; i++)
        {
            SetCurrentNode(string.Join(':', parts[..i]));
        }

        if (target is { } location && simInfo is not null)
        {
            // Fire-and-forget; the load runs under this hydration's token, so a later navigation
            // cancels it.
            _ = ShowFlopAndReportAsync(simInfo, location.LineKey, ct);
        }
        else
        {
            // ShowAsync restarts loading itself, which cancels this hydration's token.
            _ = ShowAsync(nodeId);
        }
    }

    private async Task ShowFlopAndReportAsync(Belrirel.Core.Sims.Models.PostflopSimInfo simInfo, string lineKey, CancellationToken ct)
    {
        // The report loads on the line the flop walk actually reached.
        var actualLineKey = (await ShowFlopAsync(simInfo, lineKey, ct)).LineKey;
        if (actualLineKey is not null)
        {
            await Report.LoadAsync(simInfo, actualLineKey, ct);
        }
    }

    [RelayCommand]
    private void ShowSelectionAlert(NodeNavigationSelectionAlert alert)
    {
        if (NodeSelectionAlertNotifications.ToNotification(alert, NotificationTag.AggregatedReport)
                is { } notification)
        {
            _interactionService.PushNotification(notification, NotificationTarget.Local);
        }
    }

    [RelayCommand]
    private void SelectNode(string? nodeId)
    {
        // Echoes from the page's own walk are ignored, since the walk already chose the node and
        // the load.
        if (_isWalking)
        {
            return;
        }

        SetCurrentNode(nodeId);
        _ = ShowAsync(nodeId);
    }

    private async Task ShowAsync(string? nodeId)
    {
        if (_pokerSim is null)
        {
            return;
        }

        var ct = RestartLoading();

        // A node of the shown flop: only the line changes - unless the node closes the
        // flop and moves to the turn, which has no flop report.
        var shown = _flopSimInfo;
        // A line key exists only for a node inside the shown flop's graph. Preflop nodes fall
        // through to the lookup below.
        if (shown is not null && ReportNavigationNodes.ToLineKey(shown, nodeId) is { } lineKey)
        {
            var node = Navigation.FlopNodes.FirstOrDefault(n => n.NodeId == nodeId);
            // A node that closes the flop moves to the turn, and the turn has no flop report.
            if (node is not null && ReportNavigationNodes.ClosesTheFlop(node))
            {
                Report.ShowUnavailable(MovesToTurnMessage);
            }
            else
            {
                await Report.LoadAsync(shown, lineKey, ct);
            }

            return;
        }

        // A preflop node that starts a flop: resolve that flop's decision graph, walk to
        // its root and load the report there.
        var simInfo = _pokerSim.PostflopSimInfos.FirstOrDefault(s => s.PreflopLine == nodeId);
        if (simInfo is not null)
        {
            // "r:0" is the root line key, so the walk stops at the flop's root node.
            var actualLineKey = (await ShowFlopAsync(simInfo, "r:0", ct)).LineKey;
            if (actualLineKey is not null)
            {
                await Report.LoadAsync(simInfo, actualLineKey, ct);
            }

            return;
        }

        // Neither a flop-area node nor a matching flop: no report is available.
        _flopSimInfo = null;
        // Clearing the flop nodes removes the graph of a flop that no longer matches the
        // selection.
        Navigation.FlopNodes = [];
        Report.ShowUnavailable(SelectFlopNodeMessage);
    }

    /// <summary>
    /// Fetches the decision graph for <paramref name="simInfo"/> and walks its node path
    /// down from the root.
    /// </summary>
    private async Task<FlopShown> ShowFlopAsync(
        Belrirel.Core.Sims.Models.PostflopSimInfo simInfo,
        string lineKey,
        CancellationToken ct)
    {
        IsLoadingFlop = true;
        Report.ShowLoading();

        try
        {
            var resolveResult = await _reports.ResolveAsync(simInfo.Id, ct);
            // A newer navigation cancelled this token while the call was in flight. Returning the
            // default here keeps a superseded walk from touching the graph or the report pane.
            if (ct.IsCancellationRequested)
            {
                return default;
            }

            if (resolveResult.IsError)
            {
                ShowFlopError(resolveResult.Error, simInfo, lineKey, ct);
                return new FlopShown(true, null);
            }

            var reportResult = await _reports.GetMetaAsync(resolveResult.Value, ct);
            if (ct.IsCancellationRequested)
            {
                return default;
            }

            if (reportResult.IsError)
            {
                ShowFlopError(reportResult.Error, simInfo, lineKey, ct);
                return new FlopShown(true, null);
            }

            var flopNodes = ReportNavigationNodes.Create(
                reportResult.Value,
                simInfo,
                _pokerSim!.TableSize,
                _pokerSim.StraddleType,
                UserConfig.Settings.BetSizeDisplayMode);

            // The flop root is this decision graph's root node; the walk's steps go past it.
            var flopPath = flopNodes[0].NodeId + lineKey["r:0".Length..];
            var (path, lastDecisionOnly) = ReportNavigationNodes.PathTo(flopNodes, flopPath);

            // Pot and stack are shown in big blinds of the flop's own chips.
            var chipsPerBigBlind = ReportActions.ChipsPerBigBlind(simInfo.BigBlind, reportResult.Value.BigBlindChips);
            // Chip amounts are divided by the flop's chips per big blind. For example, 550 root
            // pot chips at 100 chips per big blind show as 5.5.
            Navigation.FlopPotSize = (float)reportResult.Value.RootPotChips / chipsPerBigBlind;
            Navigation.FlopStackSize = (double)reportResult.Value.EffectiveStackChips / chipsPerBigBlind;
            _flopSimInfo = simInfo;
            // Assigning the nodes and then each path step makes the model raise selection echoes.
            // SelectNode drops them while this flag is set, so they do not start a second load.
            _isWalking = true;
            try
            {
                Navigation.FlopNodes = flopNodes;
                foreach (var node in path)
                {
                    // Stepping one node at a time leaves the current node at the end of the path,
                    // even when the path has several steps.
                    Navigation.CurrentNodeId = node.NodeId;
                }
            }
            finally
            {
                _isWalking = false;
            }

            // The requested line went past the flop's decisions, so the player is warned that the
            // report opens on the last flop decision instead.
            if (lastDecisionOnly)
            {
                PushWhenPresented(new Notification
                {
                    Message = OpensLastFlopDecisionMessage,
                    Level = NotificationLevel.Warning,
                    Scope = NotificationScope.Tag,
                    Tag = NotificationTag.AggregatedReport,
                });
            }

            // The line the walk ended on. Null when it has no line to aggregate.
            var actualLineKey = ReportNavigationNodes.ToLineKey(simInfo, path[^1].NodeId);
            // A walk that ends on a node with no line returns the default, with Current false.
            // Callers treat that the same as a cancelled walk.
            return actualLineKey is null ? default : new FlopShown(true, actualLineKey);
        }
        catch (OperationCanceledException)
        {
            return default;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex,
                "Failed to build flop navigation for sim info {SimInfoId} at line {LineKey}",
                simInfo.Id,
                lineKey);
            Report.ShowUnavailable("This report could not be loaded.");
            return new FlopShown(true, null);
        }
        finally
        {
            // A cancelled walk leaves the flag to the load that replaced it. RestartLoading
            // already reset it, and clearing it here could hide the newer load's progress.
            if (!ct.IsCancellationRequested)
            {
                IsLoadingFlop = false;
            }
        }
    }

    /// <summary>
    /// A plan refusal pauses the flop resolution on a review; any other error describes
    /// itself in the report pane.
    /// </summary>
    private void ShowFlopError(
        ApiError error,
        Belrirel.Core.Sims.Models.PostflopSimInfo simInfo,
        string lineKey,
        CancellationToken load)
    {
        if (ReportErrorMessage.IsPlanRefusal(error))
        {
            // Once the plan is reviewed, the flop is reopened for the refused load.
            Report.ShowPlanRefusal(error, () => ReopenFlopAsync(simInfo, lineKey, load));
            return;
        }

        Report.ShowUnavailable(ReportErrorMessage.Describe(error));
    }

    /// <summary>
    /// Reopens the flop and its report after a plan refusal was reviewed. False when the
    /// refused load or the replay was cancelled, or the flop could not be shown.
    /// </summary>
    private async Task<bool> ReopenFlopAsync(
        Belrirel.Core.Sims.Models.PostflopSimInfo simInfo,
        string lineKey,
        CancellationToken refusedLoad)
    {
        // A cancelled refused load means a newer navigation has replaced it. A cancelled page
        // token means the page was released. Either way there is nothing to reopen.
        if (refusedLoad.IsCancellationRequested || _cts.IsCancellationRequested)
        {
            return false;
        }

        // The replay takes a fresh token, so it cancels whatever load is running when the plan
        // review ends.
        var ct = RestartLoading();
        var shown = await ShowFlopAsync(simInfo, lineKey, ct);
        if (!shown.Current || ct.IsCancellationRequested)
        {
            return false;
        }

        // No line to aggregate: there is no report to load.
        var replayKey = shown.LineKey;
        return replayKey is null
            || await Report.LoadCoreAsync(simInfo.Id, simInfo.BigBlind, replayKey, ct);
    }

    /// <summary>
    /// Points the model at a path node. <see cref="_isWalking"/> keeps the model's echoes
    /// from recomputing the path they were built from.
    /// </summary>
    private void SetCurrentNode(string? nodeId)
    {
        _isWalking = true;
        try
        {
            Navigation.CurrentNodeId = nodeId;
        }
        finally
        {
            _isWalking = false;
        }
    }

    /// <summary>
    /// Every flop walk and report load runs under its own link of the page token, so a
    /// new navigation first cancels the load it obsoletes.
    /// </summary>
    private CancellationToken RestartLoading()
    {
        _loading?.Cancel();
        _loading = CancellationTokenSource.CreateLinkedTokenSource(_cts.Token);
        // The cancelled walk's finally block skips clearing the flag, so it is reset here for the
        // new load.
        IsLoadingFlop = false;
        return _loading.Token;
    }

    /// <summary>
    /// Pushes immediately while presented; deferred until presentation otherwise (see
    /// <see cref="OnRoutePresented"/>).
    /// </summary>
    private void PushWhenPresented(Notification notification)
    {
        if (_isPresented)
        {
            _interactionService.PushNotification(notification, NotificationTarget.Local);
            return;
        }

        // Only the latest deferred notification is kept; an earlier one is replaced.
        _pendingNotification = notification;
    }

    /// <summary>
    /// Presentation: a notification queued while hidden is pushed now.
    /// </summary>
    public override ValueTask OnRoutePresented(bool isFirstPresent)
    {
        _isPresented = true;
        if (_pendingNotification is { } notification)
        {
            // Cleared before the push, so the same notification is never delivered twice.
            _pendingNotification = null;
            _interactionService.PushNotification(notification, NotificationTarget.Local);
        }

        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// Publishes the report's line on dismissal, so another view can mirror it.
    /// </summary>
    public override ValueTask OnRouteDismissing(CancellationToken token = default)
    {
        // Cleared before publishing, so warnings from loads still in flight are queued for the
        // next presentation instead of toasting on a hidden page.
        _isPresented = false;
        if (ClosingLine() is { } closingLine)
        {
            Messenger?.Send(closingLine);
        }

        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// The line the report is showing, published on dismissal. Null when no report is
    /// showing - nothing to mirror.
    /// </summary>
    private AggregatedReportClosingMessage? ClosingLine()
    {
        if (_flopSimInfo is null)
        {
            return null;
        }

        // The path may be empty when the current node is not in the flop graph. In that case
        // nothing is published.
        var (path, _) = ReportNavigationNodes.PathTo(Navigation.FlopNodes, Navigation.CurrentNodeId);

        var lineKey = path.Count > 0 ? ReportNavigationNodes.ToLineKey(_flopSimInfo, path[^1].NodeId) : null;
        return lineKey is null
            ? null
            : new AggregatedReportClosingMessage(
                new ReportLineTarget(
                    _flopSimInfo.Id,
                    lineKey),
                Report.SelectedRow is { IsTotals: false, Board: { Length: > 0 } board } ? board : null);
    }

    [RelayCommand]
    private async Task NavigateBack()
    {
        if (Navigator is not null)
        {
            await Navigator.TryNavigateBack();
        }
    }

    public override ValueTask OnRouteReleased()
    {
        // Cancelling the page token also cancels every linked load token.
        _cts.Cancel();
        Report.Dispose();
        _belrirelSolver?.Dispose();
        return ValueTask.CompletedTask;
    }

    private readonly record struct FlopShown(bool Current, string? LineKey);
}

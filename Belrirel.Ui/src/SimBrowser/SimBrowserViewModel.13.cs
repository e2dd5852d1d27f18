/*
 * Opens a custom solve in the sim browser and lets the player retry or abandon it when it won't
 * open. When an edited solve comes from another sim, the flop solve is fetched first and mapped
 * onto the current sim. The method then waits for navigation and tries to browse the solve. After
 * every await it checks the released flag and whether the sim has changed. A design-time subclass
 * builds the view model from the default service container.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.AvaloniaControls.SoundPlayer;
using Belrirel.Core.Sims.Interfaces;
using Belrirel.Core.Sims.Models;
using Belrirel.Core.Solving;
using Belrirel.Ui.Features.Routes.States;
using Belrirel.Ui.Features.Shared;
using Belrirel.Ui.Features.Shared.Services;
using Belrirel.Ui.Features.SimBrowser.Solving;
using Belrirel.Ui.Features.SimBrowser.TurnReport.Services;
using Belrirel.Ui.Features.SimResolver.Services;
using Belrirel.Ui.Features.UserLogin;
using Belrirel.Ui.Shared.Analytics;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.FeatureFlags;
using Belrirel.Ui.Shared.Launcher;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Utilities;
using Belrirel.Ui.Utilities.UserSessions;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Immutable;
using System.Threading.Tasks;

namespace Belrirel.Ui.Features.SimBrowser
{
    public partial class SimBrowserViewModel : PageViewModelBase, IRouteHydrator
    {
        /// <summary>
        /// Opens the given custom solve in this browser. When the solve belongs to another sim
        /// in edit mode, its flop solve is fetched first; a solve that has ended is reported and
        /// the previous view restored. If opening fails, the player may try again or cancel.
        /// </summary>
        private async Task RunSolveAndBrowseAsync(CustomSolve solve, bool isEdit)
        {
            // Keeps the current sim in pokerSim so a later check can detect that navigation
            // swapped in a different sim.
            if (_librarySolver == null || PokerSim is not { } pokerSim) return;

            // Takes this reading before any navigation; it is passed to the restore and abandon
            // helpers if the solve never opens.
            var onCurrentSim = HasCustomSolveSourceLost(out _);
            // Stays false until navigation has been awaited, so cleanup knows whether the view was
            // already moved.
            var browsedAway = false;

            // Each pass is one attempt to open the solve. The loop ends on success, an ended flop
            // solve, release of the model, or a Rejected prompt; any other prompt result starts
            // another attempt.
            while (true)
            {
                // Defaults to the solve as given; only the edit-from-another-sim branch replaces
                // it.
                CustomSolve? onto = solve;

                if (isEdit && solve.SourcePokerSimId != PokerSim.Id)
                {
                    var flopResult = await _flopSolveService.GetAsync(solve.SolveId, _cts.Token);
                    // The fetch is awaited, so the model may have been released meanwhile;
                    // continuing would act on a discarded view.
                    if (_isReleased) return;

                    var flopReason = DescribeEndedFlopSolve(flopResult);
                    // A non-null reason means the flop solve has ended. The previous view is
                    // restored before the alert, so the player reads it on the restored view.
                    if (flopReason != null)
                    {
                        await RestoreAfterUnopenedSolve(solve, isEdit, onCurrentSim, browsedAway);

                        await _interactionService.AlertAsync("Custom solve", flopReason);
                        return;
                    }

                    // An error result sets onto to null, which skips browsing and goes straight to
                    // the retry prompt.
                    onto = flopResult.IsError ? null : await FlopSolveFor(flopResult.Value, PokerSim);
                }

                if (onto != null)
                {
                    await WaitForNavigation();

                    // The view we were on may have outlived this model by the time navigation completes.
                    if (_isReleased || PokerSim != pokerSim) return;

                    // Read again because navigation may have changed which solve source is
                    // current. The fresh value is what a later abandon receives.
                    onCurrentSim = HasCustomSolveSourceLost(out _);
                    browsedAway = true;

                    // Only success leaves here; a failed browse falls through to the same prompt
                    // as a failed fetch.
                    if (await TryBrowseSolve(onto, onCurrentSim)) return;
                }

                // The browse or fetch above awaited, so release is checked again before showing a
                // dialog.
                if (_isReleased) return;

                // The message names the solve the player was on only when editing with an active
                // custom solve; otherwise it names the library sim.
                var choice = await _interactionService.PromptAsync(
                    new PromptChoice("Try again", "Cancel solve", null),
                    "Couldn't open your solve",
                    $"It's still running on the server. Try again, or cancel it and go back to {(isEdit && ActiveCustomSolve != null ? "the solve you were on" : "the library sim")}.");

                if (choice == PromptResult.Rejected)
                {
                    // Receives the state as of the last attempt, including whether navigation
                    // already happened.
                    await AbandonFlopSolve(solve, isEdit, onCurrentSim, browsedAway);
                    return;
                }
            }
        }
    }

    /// <inheritdoc />
    public class DesignSimBrowserViewModel : SimBrowserViewModel
    {
        /// <inheritdoc />
        public DesignSimBrowserViewModel()
            : base(CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetRequiredService<ISimManagerFactory>(),
                   CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetRequiredService<IInteractionService>(),
                   CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetRequiredService<IClipboardService>(),
                   CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetRequiredService<ISoundPlayer>(),
                   CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetRequiredService<ILauncherService>(),
                   WeakReferenceMessenger.Default,
                   CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetRequiredService<ILogger<SimBrowserViewModel>>(),
                   CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetRequiredService<IAnalyticsReporter>(),
                   CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetRequiredService<IActivityDurationTracker>(),
                   CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetRequiredService<AvatarService>(),
                   CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetRequiredService<PaywallService>(),
                   CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetRequiredService<UserSessionManager>(),
                   CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetRequiredService<LoginViewModel>(),
                   CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetRequiredService<PreflopNodeNavigationTreeCache>(),
                   CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetRequiredService<FeatureFlagService>(),
                   CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetRequiredService<ITurnReportService>(),
                   CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetRequiredService<ISimResolverService>(),
                   CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetRequiredService<CustomSolveSizingStore>(),
                   CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetRequiredService<ICustomSolveService>(),
                   CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetRequiredService<IFlopSolveService>())
        {
            // Fixed names give the view text to show when it is built without a loaded sim.
            // GetRequiredService in the base call throws if any listed service is not registered.
            SimFolderName = "Cash";
            PokerSimName = "50bb";
        }
    }
}

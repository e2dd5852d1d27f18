using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls;
using Belrirel.Core.Shared;
using Belrirel.Core.Sims;
using Belrirel.Core.Sims.Models;
using Belrirel.Core.Solving;
using Belrirel.Results;
using Belrirel.Ui.Features.Teltetec.TeltetecHandBuilder;
using Belrirel.Ui.Features.Routes.States;
using Belrirel.Ui.Features.SimBrowser.Solving;
using Belrirel.Ui.Features.SimResolver.Services;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Data.Entities;
using Belrirel.Ui.Data.V2Migration;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Analytics;
using Belrirel.Ui.Shared.Dialogs;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.Ui.Features.SimBrowser;

public partial class SimBrowserViewModel : PageViewModelBase, IRouteHydrator
{
    #region Methods

    private async Task LoadPokerSimInternal(PokerSim pokerSim, string? nodeId = null, bool forceReload = false, CustomSolve? customSolve = null, bool centerTable = false)
    {
        // The guard sits outside the try, so a call that is turned away here never reaches the
        // finally and cannot clear the flag owned by the load already running.
        if (IsLoadingPokerSim) return;
        try
        {
            IsLoadingPokerSim = true;
            
            // Returning here still runs the finally and resets the flag. Spot reviews and forced
            // reloads always rebuild, even for the same sim.
            if (PokerSim != null &&
                PokerSim.Id == pokerSim.Id &&
                IsSpotReview == false &&
                forceReload == false)
            {
                return;
            }

            // If Teltetec builder is active on a different SimPack, cancel it
            var currentBuildSession = _teltetecHandBuilder.Current;
            if (currentBuildSession != null &&
                currentBuildSession.Identity.PokerSimId != pokerSim.Id)
            {
                _teltetecHandBuilder.Cancel();
                NotifyTeltetecHandBuilderStateChanged();
            }

            // If no library matches, First throws and the general catch clears the saved sim and
            // closes the page.
            var simLibrary = SimLibraries.First(lib => lib.Id == pokerSim.SimLibraryId);
            
            SimFolderName = simLibrary.GameFormatName;
            SimLibraryShortName = simLibrary.ShortName;
            PokerSimName = pokerSim.BiggestStack.ToString();
            PokerSim = pokerSim;
            CurrentLibrary = simLibrary;

            // This covers only solver creation, the tree cache and navigation setup. It is read
            // before the game state is fetched and the table is built.
            var bufferTimer = new Stopwatch();
            bufferTimer.Start();

            var solverOptions = GetSolverOptions(overridePersistedSolve: false);
            BelrirelSolver solver = new BelrirelSolver(PokerSim, solverOptions, _simManagerFactory);

            _librarySolver = new LibrarySimBrowserSolver(solver, _playersCards);
            // _librarySolver is always set. A custom solve wraps it rather than replacing it.
            _solver = customSolve is not null ? CreateCustomSolver(_librarySolver, customSolve, PokerSim) : _librarySolver;
            ActiveCustomSolve = customSolve;
            // This load cannot be cancelled, unlike the game state fetch below, which uses
            // _cts.Token.
            var result = await _preflopNodeNavigationTreeCache.GetOrCreateAsync(solver, PokerSim, CancellationToken.None);
            // On error, clear the saved sim, alert and close. The finally still resets the loading
            // flag.
            if (result.IsError)
            {
                await SimBrowserViewModel.ClearSavedSimOnLoadFailure(pokerSim);
                await _interactionService.AlertAsync("Loading Error", result.Error!.Details);
                Close();
                return;
            }

            _nodeTree = result.Value;
            
            ResetState();

            // A null nodeId starts at the root.
            CurrentNodeId = nodeId ?? _nodeTree.RootNode.Id;

            Navigation.PostflopStartingNodeIds = pokerSim.PostflopSimInfos.Select(p => p.PreflopLine).ToList();
            Navigation.PreflopNodes = _nodeTree.GetPreflopNodes().ToList();
            
            TimeSpan gameStateBufferTimer = bufferTimer.Elapsed;

            var allPositions = PokerHelper.GetAbsolutePositions(PokerSim.TableSize, PokerSim.StraddleType);
            var teltetecHandBuilderSession = _teltetecHandBuilder.Current;
            // If the review and the builder both pin the same seat, the review's hand wins.
            foreach (var allPosition in allPositions)
            {
                // Use the review's hero hand if we're viewing a spot review at this position,
                // else the active builder's hero (edit mode) for its pinned position, otherwise a generic fallback
                var cards = IsSpotReview && allPosition == _spotReview?.HeroPosition
                    ? PokerHelper.GetCardsFromString(_spotReview.HeroHand)
                    : (teltetecHandBuilderSession is not null && allPosition == teltetecHandBuilderSession.HeroPosition
                        ? PokerHelper.GetCardsFromString(teltetecHandBuilderSession.HeroHand)
                        : new List<string> { "As", "Kd" });
                _playersCards.Add(allPosition, cards);
            }

            _gameState = await _solver.GetGameState(_nodeTree.RootNode, _playersCards, _cts.Token);

            Dictionary<AbsolutePosition, float> playerPositionsAndStacks = _gameState.Players.ToDictionary(p => p.AbsolutePosition, p => p.ChipsInStack);
            // Seats with an empty stack are left out of the actual stacks passed to the table.
            IEnumerable<float> actualPlayerStacks = _gameState.Players.Where(p => p.ChipsInStack > 0).Select(p => p.ChipsInStack);

            // Here the builder's hero wins over the review's hero, the reverse of the card choice
            // above. With neither, the centered seat falls back to the first to act (UTG where the
            // table has one) while heroPosition stays null.
            var activeHeroPos = teltetecHandBuilderSession?.HeroPosition
                ?? _spotReview?.HeroPosition;

            await PokerTableModel.SetupTable(PokerSim.TableSize, playerPositionsAndStacks,
                centeredPosition: activeHeroPos ?? allPositions[0],
                actualPlayerStacks, PokerSim.StraddleType, heroPosition: activeHeroPos);

            LoadPlayerAvatars();
            if (IsSpotReview)
            {
                // Prepopulate from the saved review
                var heroPlayer = PokerTableModel.Players.FirstOrDefault(p => p.AbsolutePosition == _spotReview.HeroPosition);
                if (heroPlayer is not null)
                {
                    heroPlayer.SetCards(_spotReview.HeroHand);
                    heroPlayer.IsShowingCards = true;
                }

                var combo = PokerHelper.GetComboGroupFromCombo(_spotReview.HeroHand);
                RangeDisplay.LockedComboGroup = combo;
                RangeDisplay.ActiveComboGroup = combo;
            }
            await UpdateDisplay(_gameState, false);
            
            // With no nodeId the view stays on the root state shown above.
            if (nodeId != null)
            {
                if (IsSpotReview)
                {
                    // Jump straight to the spot line.
                    await GoToSpotLine();

                    // Snapshot the street nodes for the spot before the sidebars are cleared.
                    _spotStreetNodes = (Navigation.FlopNodes, Navigation.TurnNodes, Navigation.RiverNodes);

                    // When the requested node differs from the spot node, clear the street
                    // sidebars and skip to the requested node.
                    if (nodeId != _spotNodeId)
                    {
                        Navigation.FlopNodes = Array.Empty<NodeNavigationNode>();
                        Navigation.TurnNodes = Array.Empty<NodeNavigationNode>();
                        Navigation.RiverNodes = Array.Empty<NodeNavigationNode>();
                        await SkipToNode(nodeId, animate: true);
                    }
                }
                else
                {
                    await SkipToNode(nodeId, true);
                }
            }

            // The last sim is saved only outside spot reviews and only when it changed, which
            // avoids a settings write on every reload.
            if (IsSpotReview == false &&
                pokerSim.Id != UserConfig.Settings.PreviousPokerSimId)
            {
                UserConfig.Settings.PreviousSimLibraryId = simLibrary.Id;
                UserConfig.Settings.PreviousPokerSimId = pokerSim.Id;
                await UserConfig.SaveSettings();
            }
            
            // The time is sent in milliseconds with invariant formatting, e.g. 1234.5, whatever
            // the user's locale.
            var additional = new Dictionary<string, string> { { "simload_time", gameStateBufferTimer.TotalMilliseconds.ToString(CultureInfo.InvariantCulture) } };
            _analyticsReporter.ReportSimPackLoaded(simLibrary, pokerSim, BelrirelFeature.SimBrowser, additional);
        }
        catch (SolverLoadException ex)
        {
            // The ApiError fields may be null and are logged as empty.
            _logger.LogError(
                ex,
                "Failed to load node due to solver load exception: {NodeId} {PokerSimId} {Message} {Area} {Details} {Kind} {StatusCode}",
                nodeId,
                PokerSim?.Id,
                ex.Message,
                "SimBrowserViewModel.LoadPokerSimInternal",
                ex.ApiError?.Details,
                ex.ApiError?.Kind,
                ex.ApiError?.StatusCode);

            await SimBrowserViewModel.ClearSavedSimOnLoadFailure(pokerSim);

            await _interactionService.AlertAsync(
                "Error",
                $"Failed to load node: {ex.Message}");

            Close();
        }
        catch (Exception ex)
        {
            _logger.LogError(
                ex,
                "Failed to load node due to exception: {NodeId} {PokerSimId} {Message} {Area}", 
                nodeId, 
                PokerSim?.Id,
                ex.Message, 
                "SimBrowserViewModel.LoadPokerSimInternal");
            
            // Every failure path clears the saved sim before alerting, so the sim that failed is
            // not kept as the previous one.
            await SimBrowserViewModel.ClearSavedSimOnLoadFailure(pokerSim);

            await _interactionService.AlertAsync(
                "Error",
                $"Failed to load node: {ex.Message}");

            Close();
        }
        finally
        {
            IsLoadingPokerSim = false;
        }
    }

#if CUSTOM_SOLVE_FORM
    /// <summary>
    /// Without isEdit, solve is used as given, and null loads the plain library solver.
    /// </summary>
    public async Task StartSolve(bool isEdit = false, CustomSolve? solve = null)
    {
        if (isEdit)
        {
            PromptResult<CustomSolve> result;
            try
            {
                // A loaded sim is required here, since PokerSim is forced non-null.
                result = await Prompt.ShowAsync(new CustomSolveFormOptions
                {
                    PokerSim = PokerSim!,
                    HeroPosition = null,

                    // In edit mode, if there is an existing solve preselect that in the form
                    PreselectFrom = solve is not null 
                        ? CustomSolveField.Solve 
                        : null,
                    CreateButtonLabel = "Start Solve"
                });
                // Any result other than a value or a cancel is reported as a failure.
                if (result is ValueResult<CustomSolve> valueResult)
                {
                    solve = valueResult.Value;
                }
                else if (result is CancelledResult<CustomSolve>)
                {
                    return;
                }
                else
                {
                    await _interactionService.AlertAsync("Error", $"Failed to start custom solve");
                    return;
                }
            }
            catch(Exception ex)
            {
                _logger.LogError(ex, "Failed to start custom solve");
                await _interactionService.AlertAsync("Error", $"Failed to start custom solve: {ex.Message}");
                return;
            }
        }
        // forceReload is needed because the same sim id would otherwise return early without
        // applying the custom solve.
        await LoadPokerSimInternal(PokerSim, nodeId: "0", forceReload: true, customSolve: solve);
        _ = await SkipToNode(RootNodeId, true);
    }
#endif

    #endregion

}

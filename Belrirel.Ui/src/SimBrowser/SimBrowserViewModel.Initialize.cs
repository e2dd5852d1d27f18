/*
 * Sets up the sim browser from route data and lets the current spot be reopened in it. Initialize
 * loads the sim libraries, picks a sim and node, optionally reopens a custom solve, then hands
 * everything to LoadPokerSimInternal. IsInitializing stays true for the whole run and is cleared
 * in the finally block. The review command sends a navigation message carrying the current sim,
 * node and active custom solve.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.Api.Contracts.Notifications.Models;
using Belrirel.AvaloniaControls;
using Belrirel.Core.Teltetec;
using Belrirel.Core.Sims.Models;
using Belrirel.Ui.Features.Teltetec;
using Belrirel.Ui.Features.Routes.States;
using Belrirel.Ui.Features.Shared.Messages;
using Belrirel.Ui.Features.SimResolver;
using Belrirel.Ui.Features.SimResolver.Services;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.Paywall;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Shared.UserConfiguration;
using Microsoft.Extensions.DependencyInjection;
using Poker.Solvers.UniversalSolver;
using Belrirel.Results;
using Serilog;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Belrirel.Ui.Features.SimBrowser;

public partial class SimBrowserViewModel
	: PageViewModelBase, IRouteHydrator
{
	public async Task Initialize(Belrirel.Core.Sims.Models.PokerSim? pokerSim, string? nodeId, Belrirel.Ui.Features.Routes.States.SpotReviewContext? spotReview, Guid? pokerSimId = null, Guid? customSolveId = null)
	{
		try
		{
			IsInitializing = true;

			var simLibraries = await _simManager.GetSimLibraries();

			// A failed library load ends initialization: paywall errors show the paywall, and any
			// other error is logged and shown as an alert.
			if (simLibraries is { IsError: true } error)
			{
				if (error.IsPaywallError())
				{
					await _paywallService.ShowPaywall(PaywallRequest.ForError(PaywallReason.SimBrowser, error.Error));
				}
				else
				{
					Log.Error("Failed to load sim libraries: {Details} {Kind} {StatusCode}", error.Error.Details, error.Error.Kind, error.Error.StatusCode);

					await _interactionService.AlertAsync("Error", error.Error?.Details ?? "Failed to load sim libraries");
				}

				// The browser closes after either error path, since no sim can be chosen without
				// libraries.
				Close();
			}
			else
			{
				SimLibraries = new(simLibraries.Value);

				var libSim = SimLibraries
					.SelectMany(x => x.PokerSims)
					.FirstOrDefault(x => x.Id == pokerSimId);

				if (spotReview != null)
				{
					// The requested sim id is kept for the spot even when it matches no library
					// sim.
					_spotSimId = pokerSimId;
					_spotNodeId = nodeId;
					_spotReview = spotReview;
					Navigation.ReviewPathNodeId = IsSpotReview ? _spotNodeId : null;
				}

				// The sim is chosen by fallback: the requested id first, then the previously used
				// library and sim from user settings.
				if (libSim == null)
				{
					libSim = SimLibraries
						.FirstOrDefault(x => x.Id == UserConfig.Settings.PreviousSimLibraryId)?
						.PokerSims.FirstOrDefault(sim => sim.Id == UserConfig.Settings.PreviousPokerSimId);
				}

				if (libSim == null)
				{
					// If there is no earlier match, the first sim of the first library is used;
					// First throws when either list is empty.
					libSim = SimLibraries.First().PokerSims.First();
				}

				var customSolve = customSolveId is Guid customSolveId_
					? await ReopenSolve(customSolveId_, libSim)
					: null;

				if (customSolve is { IsFlopSolve: true })
				{
					// A flop solve keeps the requested node only if it lies at or below the
					// solve's base node; a null node becomes BaseNodeId.
					if (nodeId is null || !CustomSolve.IsAtOrBelow(nodeId, customSolve.BaseNodeId))
					{
						nodeId = customSolve.BaseNodeId;
					}
				}

				if (customSolveId.HasValue && customSolve is null && nodeId is not null)
				{
					// If a solve was requested but could not be reopened, a new spot line clears
					// the node, otherwise it falls back to the street root when one is found.
					nodeId = SimPackResolverService.IsNewSpotLine(nodeId)
						? null
						: SimPackResolverService.StreetRootNodeId(nodeId) is { Length: > 0 } streetRoot
							? streetRoot
							: nodeId;

					_interactionService.PushNotification(new Notification
					{
						Message = "This custom solve is no longer available. Showing the library sim instead",
						Scope = NotificationScope.Global,
						Level = NotificationLevel.Warning,
						Tag = NotificationTag.SimBrowser
					});
				}

				await LoadPokerSimInternal(libSim, nodeId, customSolve: customSolve);
			}
		}
		finally
		{
			// This runs even when loading throws, so the flag is never left set.
			IsInitializing = false;
		}
	}

	[RelayCommand]
	private async Task ReviewPokerSimInSimBrowser()
	{
		if (PokerSim?.Id is null)
		{
			await _interactionService.AlertAsync("Error", "Sim ID is unavailable for the current spot");
			return;
		}

		Belrirel.Ui.Features.Shared.Messages.NavigationRequestMessage.SimBrowserFromSpot(
			PokerSim!.Id,
			CurrentNodeId,
			customSolveId: ActiveCustomSolve?.SolveId).Send();
	}
}

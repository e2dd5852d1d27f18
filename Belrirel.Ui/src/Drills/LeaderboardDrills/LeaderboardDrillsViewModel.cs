/*
 * Drives a page that lists leaderboard sim libraries, shows the top players and the current user's
 * standing for the selected library, and launches a leaderboard drill. On first presentation,
 * Initialize loads the libraries and their images, picks a selection, and loads that library's
 * leaderboard before assigning the selection. Each later non-null selection cancels the previous
 * load token and starts a new background load. Releasing the route cancels and disposes that
 * token. Play builds a fixed preflop drill configuration, saves the chosen library as the previous
 * one, and navigates to the drill table.
 */
using DrillType = Belrirel.Core.Drills.Models.DrillType;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Avalonia.Media.Imaging;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.Results;
using Belrirel.AvaloniaControls;
using Belrirel.Core.Sims.Interfaces;
using Belrirel.Core.Sims.Models;
using Belrirel.Ui.Features.Shared.Messages;
using Belrirel.Ui.Features.Shared.Services;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Features.UserLogin;
using Belrirel.Ui.Utilities;
using Belrirel.Ui.Utilities.UserSessions;
using Microsoft.Extensions.Logging;
using Belrirel.Core.Drills;
using Belrirel.Core.Solving;
using Belrirel.Ui.Data.Models.Drills;
using Belrirel.Core.Shared;
using Poker.Enums;
using Belrirel.Ui.Shared.Analytics;

namespace Belrirel.Ui.Features.Drills.LeaderboardDrills;

[PageRoute("drills-lb", typeof(LeaderboardDrillsRouteState), typeof(LeaderboardDrillsView))]
public partial class LeaderboardDrillsViewModel : PageViewModelBase, IRouteHydrator
{
	private readonly ISimManager _simManager;
	private readonly IInteractionService _interactionService;
	private readonly ICloudDrillService _cloudDrillService;
	private readonly IAnalyticsReporter _analyticsReporter;
	private readonly AvatarService _avatarService;
	private readonly ImageLoader _imageLoader;
	private readonly ILogger<LeaderboardDrillsViewModel> _logger;
	private readonly PaywallService _paywallService;
	private readonly UserSessionManager _userSessionManager;
	private readonly LoginViewModel _loginViewModel;

	/// <summary>
	/// Set by OnRoutePresenting and awaited in OnRoutePresented, so the first presentation finishes
	/// only after the initial load.
	/// </summary>
	private Task? _routeLoading;
	/// <summary>
	/// Token source for the newest selection-triggered load. It is replaced on every non-null
	/// selection and cancelled and disposed when the route is released.
	/// </summary>
	private CancellationTokenSource? _loadLeaderboardCts;
	/// <summary>
	/// Library id taken from route state by Rehydrate. Initialize prefers it over the saved
	/// previous library.
	/// </summary>
	private Guid? _requestedSimLibraryId;

	[ObservableProperty] private bool _isShowingLoginButton;
	[ObservableProperty] private List<SimLibrariesDisplay> _simLibraries = [];

	[ObservableProperty] private LeaderboardWidgetInfo _leaderboardInfo = new();

	[ObservableProperty] private LeaderboardDisplayItem? _currentUserLeaderboardItem;

	/// <summary>
	/// A selection change also refreshes CanPlayGame, the play command's enabled state and the
	/// index binding.
	/// </summary>
	[ObservableProperty, NotifyPropertyChangedFor(nameof(CanPlayGame)), NotifyCanExecuteChangedFor(nameof(PlayLeaderboardCommand)), NotifyPropertyChangedFor(nameof(SelectedSimLibraryIndex))]
	private SimLibrariesDisplay? _selectedSimLibrary;

	public LeaderboardDrillsViewModel(ISimManager simManager, IInteractionService interactionService, ICloudDrillService cloudDrillService, IAnalyticsReporter analyticsReporter, AvatarService avatarService, ImageLoader imageLoader, ILogger<LeaderboardDrillsViewModel> logger, IMessenger messenger, PaywallService paywallService, UserSessionManager userSessionManager, LoginViewModel loginViewModel)
	{
		_simManager = simManager;
		_interactionService = interactionService;
		_cloudDrillService = cloudDrillService;
		_avatarService = avatarService;
		_analyticsReporter = analyticsReporter;
		_imageLoader = imageLoader;
		_logger = logger;
		_paywallService = paywallService;
		_userSessionManager = userSessionManager;
		_loginViewModel = loginViewModel;
		Messenger = messenger;
	}

	/// <summary>
	/// Returns the index of the selected SimLibrary item or -1 if not found
	/// </summary>
	public int SelectedSimLibraryIndex
	{
		// Gives -1 when nothing is selected, when the list is null, or when the selection is not
		// in the list.
		get => SelectedSimLibrary == null ? -1 : SimLibraries?.IndexOf(SelectedSimLibrary) ?? -1;
		set
		{
			// Out-of-range values are ignored. With three libraries, a value of 3 or -1 leaves the
			// selection unchanged, and a null list compares false.
			if (value >= 0 && value < SimLibraries?.Count)
			{
				SelectedSimLibrary = SimLibraries[value];
			}
		}
	}

	public bool CanPlayGame => SelectedSimLibrary != null;

	public bool CanRehydrate(RouteState state) => state is LeaderboardDrillsRouteState;

	/// <summary>
	/// Only records the requested id. The selection itself is made later in Initialize, after the
	/// library list exists.
	/// </summary>
	public ValueTask Rehydrate(RouteState state)
	{
		if (state is not LeaderboardDrillsRouteState leaderboardState)
		{
			return ValueTask.CompletedTask;
		}

		_requestedSimLibraryId = leaderboardState.SimLibraryId;
		return ValueTask.CompletedTask;
	}

	public override ValueTask OnRoutePresenting(bool isFirstPresent, CancellationToken token = default)
	{
		if (isFirstPresent)
		{
			// Initialize is started but not awaited, so presenting is not blocked. The task is
			// kept for OnRoutePresented.
			_routeLoading = Initialize();
		}

		return ValueTask.CompletedTask;
	}

	public override async ValueTask OnRoutePresented(bool isFirstPresent)
	{
		if (isFirstPresent && _routeLoading != null)
		{
			await _routeLoading;
		}
	}

	public override ValueTask OnRouteReleased()
	{
		// Cancels only selection-triggered loads. The initial load in Initialize runs without a
		// token.
		_loadLeaderboardCts?.Cancel();
		_loadLeaderboardCts?.Dispose();
		_loadLeaderboardCts = null;

		return ValueTask.CompletedTask;
	}

	partial void OnSelectedSimLibraryChanged(SimLibrariesDisplay? value)
	{
		// A new selection always starts a leaderboard request, superseding any load in progress.
		if (value != null)
		{
			// Cancelling the older token makes its pending load throw OperationCanceledException,
			// which LoadLeaderboardDataAsync swallows.
			_loadLeaderboardCts?.Cancel();
			_loadLeaderboardCts = new CancellationTokenSource();
			// The load runs in the background. Its errors other than cancellation surface through
			// the alerts in LoadLeaderboardData.
			_ = LoadLeaderboardDataAsync(value.Id, _loadLeaderboardCts.Token);
		}
	}

	private async Task Initialize()
	{
		IsLoading = true;

		IsShowingLoginButton = !_userSessionManager.IsLoggedIn;

		// Get available leaderboard sim libraries
		var simLibrariesResult = await _simManager.GetLeaderboardSimLibraries();

		if (simLibrariesResult.IsError)
		{
			// On failure the user is alerted and the page closes, leaving the list empty.
			await _interactionService.AlertAsync("Error", simLibrariesResult.Error?.Details ?? "Could not load leaderboard libraries", true);
			Close();
			return;
		}

		List<SimLibrariesDisplay> libraries = [];
		foreach (SimLibrary library in simLibrariesResult.Value)
		{
			var displayLibrary = new SimLibrariesDisplay(library);
			// Images load one at a time. A failed image is logged and the library is still listed,
			// without an image.
			if (!string.IsNullOrWhiteSpace(library.ImageUrl))
			{
				try
				{
					displayLibrary.Image = await _imageLoader.LoadImage(library.ImageUrl, default);
				}
				catch (Exception ex)
				{
					_logger.LogWarning(ex, "Failed to load image for library {LibraryName}", library.Name);
				}
			}

			libraries.Add(displayLibrary);
		}

		SimLibraries = libraries;

		// The route id wins, then the saved previous id, then the first library. If the route id
		// is not in the list, the saved id is tried. With an empty list the result is null and no
		// leaderboard loads.
		SimLibrariesDisplay? selectedLibrary = SimLibraries.FirstOrDefault(library => _requestedSimLibraryId.HasValue && library.Id == _requestedSimLibraryId.Value)
			?? SimLibraries.FirstOrDefault(library => library.Id == UserConfig.Settings.Drills.PreviousLeaderboardSimLibraryId)
			?? SimLibraries.FirstOrDefault();
		if (selectedLibrary != null)
		{
			// Data loads before the selection is assigned. The assignment then triggers
			// OnSelectedSimLibraryChanged, which starts another load with a fresh token.
			await LoadLeaderboardData(selectedLibrary.Id);
			SelectedSimLibrary = selectedLibrary;
		}

		IsLoading = false;
	}

	private async Task LoadLeaderboardDataAsync(Guid simLibraryId, CancellationToken cancellationToken)
	{
		try
		{
			// Wraps LoadLeaderboardData so that a superseded request ends quietly instead of
			// faulting the discarded task.
			await LoadLeaderboardData(simLibraryId, cancellationToken);
		}
		catch (OperationCanceledException)
		{
			// Expected when rapid selection changes should supersede an older leaderboard request.
		}
	}

	private async Task<Result<List<Api.Contracts.Drills.Models.LeaderboardPlayer>, Belrirel.Results.ApiError>> LoadLeaderboardPlayers(Guid simLibraryId, int? count = null, CancellationToken cancellationToken = default)
	{
		return await _cloudDrillService.GetLeaderboardList(simLibraryId, count, cancellationToken).ConfigureAwait(false);
	}

	private async Task<Result<Api.Contracts.Drills.Models.LeaderboardPlayer, Belrirel.Results.ApiError>> LoadCurrentUserLeaderboardPlayer(Guid simLibraryId, CancellationToken cancellationToken = default)
	{
		return await _cloudDrillService.GetCurrentUserLeaderboardPlayer(simLibraryId, cancellationToken).ConfigureAwait(false);
	}

	private async Task LoadLeaderboardData(Guid simLibraryId, CancellationToken cancellationToken = default)
	{
		IsLoading = true;

		try
		{
			// Requests the top 10 first and then the current user's entry, one after the other
			// with the same token.
			Result<List<Api.Contracts.Drills.Models.LeaderboardPlayer>, Belrirel.Results.ApiError> lbListResult = await LoadLeaderboardPlayers(simLibraryId, 10, cancellationToken);
			Result<Api.Contracts.Drills.Models.LeaderboardPlayer, Belrirel.Results.ApiError> currentUserResult = await LoadCurrentUserLeaderboardPlayer(simLibraryId, cancellationToken);

			// Checked once both requests return, so a superseded load stops before it alerts or
			// replaces the displayed leaderboard.
			cancellationToken.ThrowIfCancellationRequested();

			if (lbListResult.IsError)
			{
				// On a list error the previous LeaderboardInfo stays shown, and the finally block
				// still clears IsLoading.
				await _interactionService.AlertAsync("Error", lbListResult.Error?.Details ?? "Could not load leaderboard data", true);
				return;
			}

			var items = lbListResult.Value.ToList();

			var lbPlayers = new List<LeaderboardDisplayItem>();

			foreach (var player in items)
			{
				Bitmap? avatar = null;
				// Players without an avatar URL get a null avatar. Avatar loads share the token,
				// so cancellation can also stop the loop here.
				if (!string.IsNullOrEmpty(player.AvatarUrl))
				{
					// Load avatar
					avatar = await _avatarService.LoadAvatarAsync(player.AvatarUrl, cancellationToken);
				}

				lbPlayers.Add(new LeaderboardDisplayItem(
					rank: player.Rank,
					username: player.Username,
					score: player.Score,
					hands: player.TotalDrillCount,
					maxStreak: player.MaxStreak,
					avatar: avatar));
			}

			// Set current user leaderboard data
			LeaderboardDisplayItem? currentUserLeaderboard = null;
			// If the current user's request fails, the current-user item becomes null while the
			// top list is still shown.
			if (currentUserResult.IsSuccess)
			{
				var current = currentUserResult.Value;

				Bitmap? avatar = null;
				if (!string.IsNullOrEmpty(current.AvatarUrl))
				{
					// Load avatar
					avatar = await _avatarService.LoadAvatarAsync(current.AvatarUrl, cancellationToken);
				}

				currentUserLeaderboard = new LeaderboardDisplayItem(
					rank: current.Rank,
					username: current.Username,
					score: current.Score,
					hands: current.TotalDrillCount,
					maxStreak: current.MaxStreak,
					avatar: avatar);
			}

			CurrentUserLeaderboardItem = currentUserLeaderboard;

			// Built after CurrentUserLeaderboardItem, so both hold the same current-user item.
			LeaderboardInfo = new LeaderboardWidgetInfo(leaderboardPlayers: lbPlayers, currentPlayer: currentUserLeaderboard);
		}
		finally
		{
			// Runs on every exit, including the error return and cancellation.
			IsLoading = false;
		}
	}

	[RelayCommand]
	private void NavigateToDrillsLanding()
	{
		Messenger?.Send(NavigationRequestMessage.DrillsLanding);
	}

	[RelayCommand]
	private async Task Login()
	{
		// The login button's visibility is recomputed from the session after the dialog closes,
		// whatever result the dialog returns.
		await _interactionService.RequestAsync<bool>(_loginViewModel, DialogPlacements.FillOnSmall);
		IsShowingLoginButton = !_userSessionManager.IsLoggedIn;
	}

	[RelayCommand(CanExecute = nameof(CanPlayGame))]
	private async Task PlayLeaderboard()
	{
		// Repeats the CanExecute check, because the command can still be invoked directly.
		if (SelectedSimLibrary == null)
			return;

		// A fixed preflop configuration with a forced starting node and no preset hero or villain
		// positions. Only the library comes from the selection.
		var config = new DrillConfiguration()
		{
			PreflopOrPostflop = PreflopOrPostflop.Preflop,
			SimLibraryId = SelectedSimLibrary.Id,
			ForcedNodeId = "r:0",
			HeroPosition = null,
			VillainPosition = null,

			RecalcConfigurationId = null,
			IsForcingRecalcTurns = false,
			IsForcingRecalcRivers = false,
			EndPoint = DrillEndPoint.HandEnd,

			SolverOptions = new BelrirelSolverOptions()
			{
				FeatureContext = BelrirelFeature.LeaderboardDrills
			},
		};

		// Settings are written only when the library differs from the saved one, which avoids a
		// save on every replay.
		if (UserConfig.Settings.Drills.PreviousLeaderboardSimLibraryId != SelectedSimLibrary.Id)
		{
			UserConfig.Settings.Drills.PreviousLeaderboardSimLibraryId = SelectedSimLibrary.Id;
			await UserConfig.SaveSettings();
		}

		var drillRouteState = new DrillTableRouteState()
		{
			Configuration = config,
			DrillType = DrillType.Leaderboard,
			OpponentDrillBehavior = new Belrirel.Core.Drills.OpponentDrillBehavior()
			{
				Preflop = OpponentPreflopBehavior.Realistic,
				EnsureFirstHeroAction = true
			}
		};

		// The launch is reported before the navigation message is sent.
		_analyticsReporter.ReportLeaderboardDrillLaunched(SelectedSimLibrary);

		NavigationRequestMessage.DrillTable(drillRouteState).Send();
		return;
	}

	/// <summary>
	/// Copies each listed SimLibrary property into a subclass that adds an image and a display
	/// name. A SimLibrary property missing from this constructor keeps its default in display
	/// items.
	/// </summary>
	public class SimLibrariesDisplay : SimLibrary
	{
		public SimLibrariesDisplay(SimLibrary simLibrary)
		{
			Id = simLibrary.Id;
			GameFormatName = simLibrary.GameFormatName;
			Name = simLibrary.Name;
			ShortName = simLibrary.ShortName;
			LeaderboardName = simLibrary.LeaderboardName;
			Description = simLibrary.Description;
			StorageLocation = simLibrary.StorageLocation;
			HeroPosition = simLibrary.HeroPosition;
			TableSize = simLibrary.TableSize;
			Rake = simLibrary.Rake;
			RakeCap = simLibrary.RakeCap;
			RakeName = simLibrary.RakeName;
			AntePercent = simLibrary.AntePercent;
			StraddleType = simLibrary.StraddleType;
			PostflopSizeConfigName = simLibrary.PostflopSizeConfigName;
			PreflopSizeConfigName = simLibrary.PreflopSizeConfigName;
			ImageUrl = simLibrary.ImageUrl;
			PokerSims = simLibrary.PokerSims;
		}

		public Bitmap? Image { get; set; }

		/// <summary>
		/// Computed on each read from the copied fields by GetLeaderboardDisplayName.
		/// </summary>
		public string DisplayName => this.GetLeaderboardDisplayName();
	}
}

/// <summary>
/// Design-time subclass that passes null for every dependency. Only construction and property
/// defaults work without services.
/// </summary>
public class DesignLeaderboardDrillsViewModel : LeaderboardDrillsViewModel
{
	public DesignLeaderboardDrillsViewModel() : base(null!, null!, null!, null!, null!, null!, null!, null!, null!, null!, null!)
	{

	}
}

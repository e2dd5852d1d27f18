/*
 * Runs a poker quiz made of scripted hands: the quiz is fetched and loaded, each hand is dealt in
 * turn, and the hero's choices are scored until the whole run ends. Rehydrate fetches the quiz and
 * picks a starting hand. OnRoutePresenting starts SetupTeltetec, which resets per-run state, and
 * OnRoutePresented awaits that setup, skips earlier hands and deals the first one. GoToNextHand
 * and PlayUntilHeroDecision then drive the TeltetecGame engine until the hero must act, and
 * ChooseAction scores each choice, records it and resumes play. When the engine reports the quiz
 * finished, the result is submitted and the completion panel is shown. The engine,
 * CurrentHandNumber, the HandDecisions progress chips and the mobile chat state are shared by all
 * of these steps, so each step depends on the ones before it having run.
 */
using Avalonia.Media.Imaging;
using Avalonia;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaControls.Utilities;
using Belrirel.AvaloniaControls.SoundPlayer;
using Belrirel.Results;
using Belrirel.Api.Contracts.Teltetec.Models;
using Belrirel.Ui.Features.Teltetec.Messages;
using Belrirel.Ui.Features.Teltetec.Services;
using Belrirel.Ui.Features.Shared.Messages;
using Belrirel.Ui.Features.Routes;
using Belrirel.Ui.Features.Routes.States;
using Belrirel.Ui.Features.UserLogin;
using Belrirel.Ui.Shared.Teltetec;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Utilities;
using Belrirel.Ui.Utilities.UserSessions;
using Belrirel.Ui.Shared.Launcher;
using Belrirel.Ui.Shared.Analytics;
using Belrirel.Core.Scoring;
using Microsoft.Extensions.Logging;
using Poker;
using Poker.Enums;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace Belrirel.Ui.Features.Teltetec;

[PageRoute("teltetec", typeof(TeltetecGameRouteState), typeof(TeltetecGameView), typeof(BelrirelUriRouteHandler))]
public partial class TeltetecGameViewModel : PageViewModelBase, IRouteHydrator
{
	/// <summary>
	/// Answers from anonymous play are kept here instead of being submitted. SetupTeltetec clears
	/// them at the start of each run.
	/// </summary>
	private readonly List<TeltetecUserAnswer> _anonymousAnswers = [];
	/// <summary>
	/// Cancelled only in OnRouteReleased. Its token flows into the fetch, the image and avatar
	/// loads, the submissions and the playback delays. Being readonly, it is never replaced, so
	/// every use after release sees a cancelled token.
	/// </summary>
	private readonly CancellationTokenSource _cts = new();
	private readonly TeltetecManager _teltetecManager;
	private readonly UserSessionManager _userSessionManager;
	private readonly IInteractionService _interactionService;
	private readonly ImageLoader _imageLoader;
	private readonly ILogger<TeltetecGameViewModel> _logger;
	private readonly ILoggerFactory _loggerFactory;
	private readonly AvatarService _avatarService;
	private readonly TeltetecCompleteViewModel _teltetecCompleteViewModel;
	private readonly LoginViewModel _loginViewModel;
	private readonly ILauncherService _launcherService;
	private readonly IAnalyticsReporter _analyticsReporter;
	private readonly IActivityDurationTracker _activityDurationTracker;
	/// <summary>
	/// Set by Rehydrate from the fetched quiz and set again by SetupTeltetec. Most commands return
	/// early, or use the null-forgiving operator, on the assumption that it is loaded.
	/// </summary>
	private TeltetecQuiz? _teltetec;
	/// <summary>
	/// Zero-based index of the hand to start at, already clamped by Rehydrate. For example, route
	/// hand 3 on a five-hand quiz gives 2, so OnRoutePresented skips hands 1 and 2 before dealing.
	/// </summary>
	private int? _teltetecStartingHandIndex;
	/// <summary>
	/// Engine for the current run. SetupTeltetec replaces it, so each run starts at the first hand.
	/// </summary>
	private TeltetecGame? _teltetecGame;
	/// <summary>
	/// Hand currently on the table as returned by NextHand. It is null until the first deal.
	/// </summary>
	private TeltetecHand? _teltetecHand;
	/// <summary>
	/// Setup task started by OnRoutePresenting and awaited once by OnRoutePresented, which then
	/// clears it.
	/// </summary>
	private Task? _routeLoading;
	private TeltetecPlayMode _playMode;
	/// <summary>
	/// Id returned by the activity tracker on first present. OnRouteReleased ends the activity with
	/// it and then clears it.
	/// </summary>
	private Guid? _activitySessionId;
	/// <summary>
	/// Score and rating of the hero's latest decision in the current hand. GoToNextHand clears
	/// them, and FinalizeCurrentHandProgress copies them into that hand's chip, so the chip shows
	/// the hand's last decision.
	/// </summary>
	private double? _currentHandLastDecisionScore;
	private DecisionRating? _currentHandLastDecisionRating;
	/// <summary>
	/// Guards SubmitTeltetecResult so the result is sent once per run. It is set before the await and
	/// reset on failure, so a later finish can retry. SetupTeltetec resets it for a replay.
	/// </summary>
	private bool _hasSubmittedResult;

	[ObservableProperty]
	[NotNull]
	public partial PokerTableModel? PokerTable { get; set; }

	/// <summary>
	/// Buttons for the pending hero decision. This is set to an empty collection whenever no
	/// decision is pending.
	/// </summary>
	[ObservableProperty]
	[NotNull]
	public partial ObservableCollection<PlayerStrategyOption>? HeroActionOptions { get; set; } = [];

	/// <summary>
	/// Size submitted by the BetRaise command. It defaults to the first bet or raise option and is
	/// moved by the arrow-key and number-key commands.
	/// </summary>
	[ObservableProperty]
	public partial PlayerStrategyOption? SelectedBetOption { get; set; }

	[ObservableProperty]
	[NotifyPropertyChangedFor(nameof(IsShowingHandEndCtas))]
	[NotifyPropertyChangedFor(nameof(IsShowingMobileBottomCtaLane))]
	[NotifyPropertyChangedFor(nameof(MobileChatLayerRowSpan))]
	public partial bool IsShowingNextHandButton { get; set; }

	[ObservableProperty]
	[NotifyPropertyChangedFor(nameof(IsShowingStudyCta))]
	[NotifyPropertyChangedFor(nameof(IsShowingHandEndCtas))]
	[NotifyPropertyChangedFor(nameof(IsShowingMobileBottomCtaLane))]
	[NotifyPropertyChangedFor(nameof(MobileChatLayerRowSpan))]
	public partial bool IsShowingStudyButton { get; set; }

	public TeltetecCompleteViewModel TeltetecCompleteViewModel => _teltetecCompleteViewModel;

	[ObservableProperty]
	[NotifyPropertyChangedFor(nameof(IsShowingCollapsedMobileChat))]
	[NotifyPropertyChangedFor(nameof(IsShowingExpandedMobileChat))]
	[NotifyPropertyChangedFor(nameof(ShouldShowMobileChatPreview))]
	public partial TeltetecMobileChatState MobileChatState { get; set; }

	public bool IsShowingCollapsedMobileChat => MobileChatState == TeltetecMobileChatState.Collapsed;
	public bool IsShowingExpandedMobileChat => MobileChatState == TeltetecMobileChatState.Expanded;
	public bool HasMobileChatPreview => !string.IsNullOrWhiteSpace(MobileChatPreviewText);
	public bool ShouldShowMobileChatPreview => IsShowingCollapsedMobileChat && HasMobileChatPreview;

	/// <summary>
	/// Shows the one-based number of hands dealt, so it reads "Hand 0 of N" between setup and the
	/// first deal.
	/// </summary>
	public string TeltetecProgressLabel => $"Hand {CurrentHandNumber} of {TotalHandsCount}";
	/// <summary>
	/// Hides the study call-to-action for non-members even when IsShowingStudyButton is true.
	/// OnAuthChanged raises change notifications for this property and for the properties below
	/// that build on it.
	/// </summary>
	public bool IsShowingStudyCta => IsShowingStudyButton && IsOrganizationMember;
	public bool IsShowingHandEndCtas => IsShowingNextHandButton || IsShowingStudyCta;
	public bool IsShowingMobileBottomCtaLane => IsShowingHandEndCtas;
	/// <summary>
	/// With the bottom lane hidden, the chat layer spans two rows and takes over the lane's row.
	/// </summary>
	public int MobileChatLayerRowSpan => IsShowingMobileBottomCtaLane ? 1 : 2;

	[ObservableProperty]
	[NotifyPropertyChangedFor(nameof(HasMobileChatPreview))]
	[NotifyPropertyChangedFor(nameof(ShouldShowMobileChatPreview))]
	public partial string MobileChatPreviewText { get; set; } = "";

	[ObservableProperty]
	public partial ObservableCollection<TeltetecChatMessage> TeltetecChatMessages { get; set; } = [];

	[ObservableProperty]
	public partial TeltetecChatMessage? CurrentActiveMessage { get; set; }

	[ObservableProperty]
	public partial bool IsShowingTeltetecFinishedMessage { get; set; }

	[ObservableProperty]
	public partial double TotalScore { get; set; }

	[ObservableProperty]
	[NotifyPropertyChangedFor(nameof(TeltetecProgressLabel))]
	public partial int CurrentHandNumber { get; set; }

	[ObservableProperty]
	[NotifyPropertyChangedFor(nameof(TeltetecProgressLabel))]
	public partial int TotalHandsCount { get; set; }

	[ObservableProperty]
	public partial int? RandomNumber { get; set; }

	[ObservableProperty]
	[NotNull]
	public partial string? RngExplanation { get; set; } = "";

	[ObservableProperty]
	public partial float CallPriceInBb { get; set; }

	[ObservableProperty]
	[NotNull]
	public partial TeltetecAuthor? Author { get; set; } = new TeltetecAuthor();

	[ObservableProperty]
	public partial Bitmap? AuthorImage { get; set; }

	[ObservableProperty]
	[NotNull]
	public partial string? ActionHistory { get; set; } = "";

	[ObservableProperty]
	public partial bool IsShowingAnonCompleteMessage { get; set; }

	[ObservableProperty]
	public partial bool IsShowingTeltetecComplete { get; set; }

	[ObservableProperty]
	[NotNull]
	public partial string? NextHandText { get; set; } = "Play next hand";

	[ObservableProperty]
	[NotNull]
	public partial ObservableCollection<TeltetecDecisionViewModel>? HandDecisions { get; set; } = [];

	private bool _wasAnonymousBeforeComplete;

	/// <summary>
	/// PromptCloseTeltetec uses this to choose its leave message. It is true once the completion
	/// panel is up or once the engine reports the quiz finished.
	/// </summary>
	private bool HasFinishedAllHands => IsShowingTeltetecComplete || (_teltetecGame?.IsTeltetecFinished() ?? false);

	public bool IsReplay => _playMode is TeltetecPlayMode.FullReplay or TeltetecPlayMode.SingleHandReplay;

	/// <summary>
	/// Only stores services and builds the table model with animations set from the user setting.
	/// Loading happens later, in Rehydrate and the route callbacks.
	/// </summary>
	public TeltetecGameViewModel(
		TeltetecManager teltetecManager,
		UserSessionManager userSessionManager,
		IInteractionService interactionService,
		ImageLoader imageLoader,
		ISoundPlayer soundPlayer,
		IMessenger messenger,
		ILogger<TeltetecGameViewModel> logger,
		ILoggerFactory loggerFactory,
		AvatarService avatarService,
		TeltetecCompleteViewModel teltetecCompleteViewModel,
		LoginViewModel loginViewModel,
		ILauncherService launcherService,
		IAnalyticsReporter analyticsReporter,
		IActivityDurationTracker activityDurationTracker
	)
	{
		_teltetecManager = teltetecManager;
		_userSessionManager = userSessionManager;
		_interactionService = interactionService;
		_imageLoader = imageLoader;
		_logger = logger;
		_loggerFactory = loggerFactory;
		_avatarService = avatarService;
		_teltetecCompleteViewModel = teltetecCompleteViewModel;
		_loginViewModel = loginViewModel;
		_launcherService = launcherService;
		_activityDurationTracker = activityDurationTracker;
		_analyticsReporter = analyticsReporter;
		Messenger = messenger;
		PokerTable = new PokerTableModel(true, UserConfig.Settings.Animation.IsEnabled, soundPlayer)
		{
		};
	}

	/// <summary>
	/// Keeps IsCurrentActiveMessage true on at most one message by clearing the old message's flag
	/// before setting the new one's. Setting the property to null only clears the flag.
	/// </summary>
	partial void OnCurrentActiveMessageChanged(TeltetecChatMessage? oldValue, TeltetecChatMessage? newValue)
	{
		if (oldValue is not null)
			oldValue.IsCurrentActiveMessage = false;
		if (newValue is not null)
			newValue.IsCurrentActiveMessage = true;
	}

	/// <summary>
	/// Re-raises the derived call-to-action properties, since IsShowingStudyCta reads
	/// IsOrganizationMember, which is not an observable property of this class.
	/// </summary>
	protected override void OnAuthChanged(Supabase.Gotrue.Constants.AuthState state)
	{
		base.OnPropertyChanged(nameof(IsShowingStudyCta));
		base.OnPropertyChanged(nameof(IsShowingHandEndCtas));
		base.OnPropertyChanged(nameof(IsShowingMobileBottomCtaLane));
		base.OnPropertyChanged(nameof(MobileChatLayerRowSpan));
	}

	public override ValueTask OnRoutePresenting(bool isFirstPresent, CancellationToken token = default)
	{
		// Setup starts only on the first present and only when Rehydrate loaded a quiz with at
		// least one hand. The task is stored rather than awaited, and autoplay is false so that
		// OnRoutePresented can skip hands before the first deal.
		if (isFirstPresent && _teltetec is { Hands.Count: > 0 })
		{
			_activitySessionId = _activityDurationTracker.StartActivity(new ActivityMetadata
			{
				ActivityType = ActivityType.Teltetec,
				TeltetecId = _teltetec.Id,
			});
			_routeLoading = SetupTeltetec(_teltetec, false);
		}

		return ValueTask.CompletedTask;
	}

	public override async ValueTask OnRoutePresented(bool isFirstPresent)
	{
		// A missing or empty Teltetec alerts and closes before any setup is awaited.
		if (_teltetec is not { Hands.Count: > 0 })
		{
			await _interactionService.AlertAsync(
				"Error",
				"No hands found for this Teltetec.",
				true
			);
			Close();
			return;
		}

		try
		{
			// Only the first presentation awaits setup and deals. Later presentations leave the
			// table as it is.
			if (isFirstPresent && _routeLoading is not null)
			{
				await _routeLoading;
				_routeLoading = null;
				// Animations are turned off while earlier hands are skipped and then restored from
				// the user setting.
				if (_playMode is TeltetecPlayMode.SingleHandReplay || _teltetecStartingHandIndex is not null)
				{
					PokerTable.AnimationsEnabled = false;
					if (_teltetecStartingHandIndex is not null)
					{
						// Advances the engine past the earlier hands. In Resume mode, each skipped
						// hand's saved answers repaint its chip. An index of 0 skips nothing.
						for (int i = 0; i < _teltetecStartingHandIndex; i++)
						{
							var skippedHand = _teltetecGame?.NextHand();
							if (skippedHand is not null && _playMode == TeltetecPlayMode.Resume)
								RestoreSkippedHandProgress(skippedHand, i);
						}
						// CurrentHandNumber counts hands already dealt, so it is set to the number
						// of hands skipped; GoToNextHand then adds one for the hand actually
						// shown.
						CurrentHandNumber = _teltetecStartingHandIndex.Value;
					}
					PokerTable.AnimationsEnabled = UserConfig.Settings.Animation.IsEnabled;
				}
				await GoToNextHand(true);
			}
		}
		catch (OperationCanceledException)
		{
		}
		catch (Exception e)
		{
			_logger.LogError(e, "Failed to load the Teltetec hand with {Date} {Id} {HandId}", _teltetec.PublishDate, _teltetecHand?.TeltetecId, _teltetecHand?.Id);
			await _interactionService.AlertAsync(
				"Error",
				"Failed to load the Teltetec.",
				false
			);
			// After logging and alerting, the original exception is rethrown to the caller. A
			// cancellation is swallowed without any alert.
			throw;
		}
	}

	/// <summary>
	/// Ends activity tracking at most once, cancels all pending work, and removes the completion
	/// view model's delegates so they no longer point back into this instance.
	/// </summary>
	public override ValueTask OnRouteReleased()
	{
		if (_activitySessionId.HasValue)
		{
			_activityDurationTracker.EndActivity(_activitySessionId.Value);
			_activitySessionId = null;
		}
		_cts.Cancel();
		_teltetecCompleteViewModel.OnReplayRequested = null;
		_teltetecCompleteViewModel.OnCloseRequested = null;
		_teltetecCompleteViewModel.OnGoToSummaryRequested = null;
		CurrentActiveMessage = null;
		return ValueTask.CompletedTask;
	}

	public bool CanRehydrate(Belrirel.Ui.Shared.Routing.RouteState state)
	{
		return state is TeltetecGameRouteState;
	}

	public async ValueTask Rehydrate(Belrirel.Ui.Shared.Routing.RouteState state)
	{
		// Any state other than a TeltetecGameRouteState throws.
		if (!CanRehydrate(state) || state is not TeltetecGameRouteState teltetecState)
			throw new InvalidOperationException();

		_playMode = teltetecState.PlayMode;
		Result<TeltetecQuiz, ApiError> result = await _teltetecManager.GetTeltetec(
			teltetecState.Id,
			true,
			_cts.Token
		);
		// A cancelled fetch closes the page silently. Any other error alerts with the server's
		// details or a default text, then closes the page. In both cases _teltetec is left
		// unchanged.
		if (result.IsError)
		{
			if (result.Error.Kind != ApiErrorKind.ClientCanceled)
			{
				await _interactionService.AlertAsync(
					"Error",
					result.Error.Details ?? "Could not retrieve the Teltetec",
					false
				);
			}
			Close();
		}
		else
		{
			_teltetec = result.Value;
			// The route's hand number is one-based. It becomes a zero-based index clamped to the
			// quiz: hand 0 or below gives 0, and hand 9 on a five-hand quiz gives 4. An empty quiz
			// gives 0.
			_teltetecStartingHandIndex = _teltetec.Hands.Count > 0
				? Math.Clamp(teltetecState.Hand - 1, 0, _teltetec.Hands.Count - 1)
				: 0;
		}
	}

	/// <summary>
	/// Resets all per-run state. It serves both the first load and PlayAgain. A new TeltetecGame is
	/// created each time, so a replay starts from the first hand.
	/// </summary>
	private async Task SetupTeltetec(TeltetecQuiz teltetec, bool autoplay)
	{
		// A fresh engine means both a first load and PlayAgain begin at the first hand.
		_teltetec = teltetec;
		_teltetecGame = new TeltetecGame(_teltetec, _loggerFactory.CreateLogger<TeltetecGame>());
		Author = teltetec.Author;
		if (!string.IsNullOrWhiteSpace(Author.ImageUrl))
		{
			// The image loads on a worker thread. Cancellation or disposal is only logged and
			// keeps the previous AuthorImage; any other exception propagates to the caller of
			// SetupTeltetec.
			try
			{
				AuthorImage = await Task.Run(
					() => _imageLoader.LoadImage(Author.ImageUrl, _cts.Token),
					_cts.Token
				);
			}
			catch (Exception e) when (e is OperationCanceledException or ObjectDisposedException)
			{
				_logger.LogInformation(e, "Failed to load the {AuthorImage}", Author.ImageUrl);
			}
		}

		// Clears the hand-end buttons, score, counters and completion flags so that a replay shows
		// no leftovers from the previous run.
		HeroActionOptions = [];
		IsShowingNextHandButton = false;
		IsShowingStudyButton = false;
		IsShowingTeltetecFinishedMessage = false;
		TotalScore = 0;
		TotalHandsCount = teltetec.Hands.Count;
		CurrentHandNumber = 0;
		IsShowingAnonCompleteMessage = false;
		NextHandText = "Play Next Hand";
		_hasSubmittedResult = false;
		_anonymousAnswers.Clear();
		// Rebuilds one progress chip per hand and empties the chat before the intro is added.
		ResetMobileChatState(teltetec.Hands.Count);

		if (!string.IsNullOrWhiteSpace(teltetec.Intro))
		{
			// The intro is tagged with hand 0, which AppendMobilePromptMessage refuses, so only
			// this path can add it.
			TeltetecChatMessages.Add(TeltetecChatMessage.CreatePrompt(0, teltetec.Intro));
		}

		// Waits for the table's animator connection before returning or dealing.
		await PokerTable.WaitForAnimatorConnect();

		// PlayAgain passes false and deals itself, so the first hand is dealt only once.
		if (autoplay)
		{
			await GoToNextHand(autoplay);
		}
	}

	/// <summary>
	/// Either deals the next hand or, when the engine says the quiz is finished, shows the
	/// completion panel and hides both hand-end buttons.
	/// </summary>
	[RelayCommand]
	private async Task GoToNextHand(bool autoplay)
	{
		// Clears the mobile chat, the active message and the previous hand's decision score, so
		// that a hand without a hero decision leaves its chip unchanged.
		HideMobileChat();
		CurrentActiveMessage = null;
		_currentHandLastDecisionScore = null;
		_currentHandLastDecisionRating = null;

		if (_teltetecGame is not null && _teltetecGame.IsTeltetecFinished())
		{
			EndTeltetec();
			IsShowingNextHandButton = false;
			IsShowingStudyButton = false;
			return;
		}

		try
		{
			IsShowingNextHandButton = false;
			IsShowingStudyButton = false;
			ActionHistory = "";
			// If NextHand returns null, the table and the counter stay as they were.
			_teltetecHand = _teltetecGame?.NextHand();
			if (_teltetecHand is null)
				return;
			CurrentHandNumber = CurrentHandNumber + 1;

			// Starting stacks are in seat order. GetAbsolutePositions maps index i to its position
			// for this player count and straddle type, and each stack is stored in big blinds; for
			// example, 200 chips with BbInChips 2 becomes 100.
			int numPlayers = _teltetecHand.StartingStacks.Count;
			var absolutePositions = PokerHelper.GetAbsolutePositions(
				numPlayers,
				_teltetecHand.StraddleType
			);
			var playerStacksDict = new Dictionary<AbsolutePosition, float>();
			for (int i = 0; i < numPlayers; i++)
			{
				var position = absolutePositions[i];
				var startingStack = _teltetecHand.StartingStacks[i];
				playerStacksDict[position] = startingStack / _teltetecHand.BbInChips;
			}

			// Posts the small blind and then the big blind, both in chips.
			List<float> initialPot = new(2)
			{
				_teltetecHand.SbInChips,
				_teltetecHand.BbInChips,
			};
			await PokerTable.SetupTable(
				numPlayers,
				playerStacksDict,
				_teltetecHand.HeroPosition,
				initialPot,
				_teltetecHand.StraddleType,
				heroPosition: _teltetecHand.HeroPosition
			);

			await LoadPlayerAvatarsAndUsernames();

			if (autoplay)
			{
				// Without autoplay, the hand is set up but no action is played.
				await PlayUntilHeroDecision();
			}
		}
		catch (OperationCanceledException)
		{
		}
		catch (Exception e)
		{
			// Any other failure alerts, logs the quiz and hand ids, and closes the page.
			await _interactionService.AlertAsync(
				"Error",
				"Failed to advance the Teltetec hand.",
				false
			);
			_logger.LogError(
				e,
				"Failed to advance the Teltetec hand with date='{Date}', id='{Id}', and hand id='{HandId}'.",
				_teltetec?.PublishDate,
				_teltetecHand?.TeltetecId,
				_teltetecHand?.Id
			);
			Close();
		}
	}

	/// <summary>
	/// Plays each engine state on the table with a 650 ms pause after it and builds a
	/// comma-separated shorthand history. Text such as "Raise 3" becomes "r3", and spaces are
	/// dropped. The method stops when the hero must act or the hand is over.
	/// </summary>
	private async Task PlayUntilHeroDecision()
    {
        Belrirel.Ui.Shared.Teltetec.TeltetecGameState? teltetecGameState = null;
		foreach (var gameState in _teltetecGame!.PlayUntilHeroDecision())
		{
			await PokerTable.UpdateFromGameState(gameState);

			const int delayMs = 650;
			try
			{
				// Cancellation returns at once, so no buttons are set up and no chip is finalised.
				if (_cts.IsCancellationRequested)
					return;
				await Task.Delay(delayMs, _cts.Token);
			}
			catch (Exception e) when (e is OperationCanceledException or ObjectDisposedException)
			{
				return;
			}

			teltetecGameState = gameState;
            var lastActionText = teltetecGameState.LastAction?.ToString()
				.Replace("Fold", "F")
				.Replace("Bet", "B")
				.Replace("Raise", "R")
				.Replace("Check", "X")
				.Replace("Call", "C")
				.Replace(" ", "")
				.ToLowerInvariant();
			// When the last colon-separated token of the node id matches the card pattern, the
			// entry becomes that card in brackets instead of the action text.
			var nodeTokens = teltetecGameState.NodeId.Split(':');
			string? aiCardStr = nodeTokens.Last();
			if (PokerHelper.CARD_REGEX.IsMatch(aiCardStr))
			{
				lastActionText = $" [{aiCardStr}]";
			}
			ActionHistory += (ActionHistory.Length == 0 ? "" : ", ") + $"{lastActionText}";
		}

		// Only changes the button label. GoToNextHand still opens the completion panel on the next
		// press.
		if (_teltetecGame.IsTeltetecFinished())
		{
			NextHandText = "Finish Teltetec";
		}

		// A finished hand updates its chip and shows the study button. Single-hand replays never
		// show a next-hand button.
		if (_teltetecGame.IsHandFinished())
		{
			FinalizeCurrentHandProgress();
			IsShowingStudyButton = true;
			if (_playMode != TeltetecPlayMode.SingleHandReplay)
			{
				IsShowingNextHandButton = true;
			}
		}
        else
		{
			// A pending hero decision relies on the loop having produced at least one state; the
			// last one supplies the random number and the options.
			RandomNumber = teltetecGameState!.RandomNumber;
			// The engine's decision intro becomes the collapsed mobile preview and also a chat
			// prompt for the current hand.
			AppendPromptIntoChat(_teltetecGame.GetDecisionIntro);

			AddHeroActionButtons(teltetecGameState);
		}
	}

	private async Task SubmitTeltetecResult(TeltetecGame teltetecGame, TeltetecQuiz teltetec)
	{
		_hasSubmittedResult = true;
		double score = teltetecGame.GetScore();

		_analyticsReporter.ReportTeltetecHandCompleted(
			teltetec.Id,
			teltetec.Title,
			teltetec.AuthorId,
			teltetec.Author?.Name ?? "",
			teltetec.PublishDate,
			IsReplay,
			score);

		if (!_userSessionManager.IsAnonymous)
		{
			try
			{
			var submitResult = new TeltetecUserResult
				{
					TeltetecId = teltetec.Id,
					Score = score,
				};
				var submitResultResponse = await _teltetecManager.SubmitResult(
					submitResult,
					_cts.Token
				);

				if (submitResultResponse.IsError)
				{
					_hasSubmittedResult = false;
					await _interactionService.AlertAsync(
						"Error",
						"Failed to submit the Teltetec result.",
						true
					);
					return;
				}

				TeltetecCompletedMessage message = new() { TeltetecQuiz = teltetec, Score = score, IsReplay = IsReplay };
				GlobalMessenger.Send(message);
			}
			catch (Exception)
			{
				_hasSubmittedResult = false;
				// Swallow, send will throw exceptions if no one is listening.
			}
		}
	}

	/// <summary>
	/// Copies the run's results into the completion view model and wires its three callbacks back
	/// to this instance. The HandDecisions collection is copied, so SetupTeltetec replacing it
	/// later does not change the panel's list.
	/// </summary>
	private void EndTeltetec()
	{
		double score = _teltetecGame!.GetScore();
		_teltetecCompleteViewModel.PublishDate = _teltetec!.PublishDate;
		_teltetecCompleteViewModel.TeltetecNumber = null;
		_teltetecCompleteViewModel.HandDecisions = [.. HandDecisions];
		_teltetecCompleteViewModel.TotalScore = score;
		_teltetecCompleteViewModel.IsLoggedIn = _userSessionManager.IsLoggedIn;
		_teltetecCompleteViewModel.IsSubscribed = _userSessionManager.HasValidSubscription();
		_teltetecCompleteViewModel.OnReplayRequested = HandleTeltetecCompleteReplay;
		_teltetecCompleteViewModel.OnCloseRequested = HandleTeltetecCompleteClose;
		_teltetecCompleteViewModel.OnGoToSummaryRequested = HandleTeltetecCompleteGoToSummary;
		// Runs after every field above has been assigned, just before the panel is shown.
		_teltetecCompleteViewModel.BuildResultShareText();
		_wasAnonymousBeforeComplete = _userSessionManager.IsAnonymous;
		IsShowingTeltetecComplete = true;
	}

	/// <summary>
	/// Hides the panel and requests navigation to the review step of this quiz's home page.
	/// HandleTeltetecCompleteClose sends the same request.
	/// </summary>
	private async Task HandleTeltetecCompleteGoToSummary()
	{
		IsShowingTeltetecComplete = false;
		Messenger?.Send(NavigationRequestMessage.TeltetecHomeAfterGame(new TeltetecHomeRouteState
		{
			Id = _teltetec?.Id,
			CurrentStep = TeltetecHomePageSteps.Review,
		}));
	}

	/// <summary>
	/// Hides the panel and restarts the whole quiz from its first hand.
	/// </summary>
	private async Task HandleTeltetecCompleteReplay()
	{
		IsShowingTeltetecComplete = false;
		await PlayAgain();
	}

	private async Task HandleTeltetecCompleteClose()
	{
		IsShowingTeltetecComplete = false;
		Messenger?.Send(NavigationRequestMessage.TeltetecHomeAfterGame(new TeltetecHomeRouteState
		{
			Id = _teltetec?.Id,
			CurrentStep = TeltetecHomePageSteps.Review,
		}));
	}

	private void AddHeroActionButtons(Belrirel.Ui.Shared.Teltetec.TeltetecGameState gameState)
	{
		// Read after PlayUntilHeroDecision has pushed the decision state to the table, so the
		// price matches this decision.
		CallPriceInBb = PokerTable.GetCallPriceInBb();

		var hero = gameState.Players.FirstOrDefault(p => p.IsActingPlayer);
		// An option is flagged all-in when the engine marks it as all-in or when it would leave
		// the hero nothing behind.
		var opts = gameState.HeroActionOptions.Select(o => new PlayerStrategyOption(
				o.Action.Amount, o.Action.BbInChips,
				o.Action.PercentOfPot, o.Action.Type, o.NodeId, "",
				o.Action.IsAllin || LeavesNothingBehind(o.Action, hero)
			));
		HeroActionOptions = [.. opts];
		PokerActionStyler.AssignColorsToActions(HeroActionOptions);
		// Null when the hero can only fold, check or call.
		SelectedBetOption = HeroActionOptions.FirstOrDefault(
			(x) =>
				x.ActionType is ActionType.Raise or ActionType.Bet
		);
	}

	/// <summary>
	/// Checks only bets and raises with a positive big blind. The amount is divided by BbInChips,
	/// and the result is subtracted from the hero's stack plus chips out, which are read in big
	/// blinds. For example, a stack of 20 and 5 out, with an amount of 50 and BbInChips 2, leaves
	/// 0. IsStackAllIn judges that remainder.
	/// </summary>
	private static bool LeavesNothingBehind(PlayerAction action, TeltetecGamePlayer? hero)
	{
		if (hero is null || action.Type is not (ActionType.Raise or ActionType.Bet) || action.BbInChips <= 0)
			return false;
		return PlayerAction.IsStackAllIn(
			hero.ChipsInStack + hero.ChipsOut - action.Amount / action.BbInChips);
	}

	[RelayCommand]
	private async Task ChooseAction(PlayerStrategyOption? chosenOption)
	{
		if (_teltetecHand is null || _teltetecGame is null || _teltetec is null)
			return;

		// Clear out the action buttons from the UI
		HeroActionOptions = [];
		RandomNumber = null;

		// SubmitHeroAction only passes options that exist. The stored decision node id is the
		// option's node id with its last colon segment removed, so "a:b:c" becomes "a:b".
		var answerResult = _teltetecGame.EvaluateHeroAction(chosenOption!.NodeId);
		var nodeId = chosenOption!.NodeId[..chosenOption!.NodeId.LastIndexOf(':')];
		TeltetecUserAnswer answer = new()
		{
			TeltetecId = _teltetec.Id,
			TeltetecHandId = _teltetecHand.Id,
			ChosenAction = answerResult.ChosenAction,
			Score = answerResult.Score,
			Rating = answerResult.Rating,
			DecisionNodeId = nodeId,
		};

		// Anonymous answers stay in memory. A signed-in user's failed submission is only logged,
		// and play goes on.
		if (_userSessionManager.IsAnonymous)
		{
			_anonymousAnswers.Add(answer);
		}
		else
		{
			var submitResult = await _teltetecManager.SubmitAnswer(
				answer,
				_cts.Token
			);
			if (submitResult.IsError)
			{
				_logger.LogError(
					submitResult.Error.Exception,
					"Submitting Teltetec answer failed with {Error}",
					submitResult.Error.Details
				);
			}
		}

		AppendMobileUserActionMessage(answerResult.ChosenAction);
		_currentHandLastDecisionScore = answerResult.Score;
		_currentHandLastDecisionRating = answerResult.Rating;

		// This is read before play resumes, because afterwards the engine has moved past the
		// decision. A decision that ends the hand gets its feedback only after the rest of the
		// hand has played out.
		bool handWillFinish = _teltetecGame.WillCurrentDecisionFinishHand();
		if (!handWillFinish)
		{
			AppendMobileChatMessage(answerResult);
		}
		await Task.Delay(800);

		// Sent after every hero decision, not only after the last decision of a hand.
		TeltetecHandCompletedMessage m = new()
		{
			TeltetecQuiz = _teltetec,
			Hand = CurrentHandNumber,
			Answer = answer,
			HandScore = answerResult.Score,
			IsReplay = IsReplay
		};
		GlobalMessenger.Send(m);

		if (!handWillFinish)
			AppendActionEvaluationIntoChat(answerResult);
		await PlayUntilHeroDecision();

		if (handWillFinish)
		{
			AppendMobileChatMessage(answerResult);
			AppendActionEvaluationIntoChat(answerResult);
		}

		// Single-hand replays never submit. Elsewhere, the flag stops a second submission, and
		// after a failure it is false again, so a later finish can retry.
		if (_playMode != TeltetecPlayMode.SingleHandReplay
			&& !_hasSubmittedResult
			&& _teltetecGame is not null
			&& _teltetec is not null
			&& _teltetecGame.IsTeltetecFinished())
		{
			await SubmitTeltetecResult(_teltetecGame, _teltetec);
		}
	}

	[RelayCommand]
	private void UpdateSelectedBetOption(PlayerStrategyOption option)
	{
		SelectedBetOption = option;
	}

	/// <summary>
	/// Keeps the order of HeroActionOptions. The index and arrow commands rely on that order.
	/// </summary>
	private List<PlayerStrategyOption> BetRaiseOptions =>
		[.. HeroActionOptions.Where(o => o.ActionType is ActionType.Raise or ActionType.Bet)];

	[RelayCommand]
	private void Fold()
	{
		SubmitHeroAction(HeroActionOptions.FirstOrDefault(o => o.ActionType == ActionType.Fold));
	}

	[RelayCommand]
	private void CheckCall()
	{
		SubmitHeroAction(HeroActionOptions.FirstOrDefault(
			o => o.ActionType is ActionType.Check or ActionType.Call));
	}

	[RelayCommand]
	private void BetRaise()
	{
		SubmitHeroAction(SelectedBetOption);
	}

	[RelayCommand]
	private void AllIn()
	{
		// Does nothing when no bet or raise is flagged all-in.
		SubmitHeroAction(BetRaiseOptions.FirstOrDefault(o => o.IsAllin));
	}

	/// <summary>
	/// Submits the Nth bet/raise size (0 = smallest). Used by the number keys.
	/// </summary>
	[RelayCommand]
	private void SelectBetSizeAtIndex(int index)
	{
		var options = BetRaiseOptions;
		// An out-of-range index is ignored; with three sizes, index 3 does nothing.
		if (index < 0 || index >= options.Count)
			return;
		SelectedBetOption = options[index];
		SubmitHeroAction(SelectedBetOption);
	}

	/// <summary>
	/// Selects the next-larger bet/raise size. Used by the up-arrow key.
	/// </summary>
	[RelayCommand]
	private void ChooseBiggerBetSize()
	{
		StepSelectedBetSize(1);
	}

	/// <summary>
	/// Selects the next-smaller bet/raise size. Used by the down-arrow key.
	/// </summary>
	[RelayCommand]
	private void ChooseSmallerBetSize()
	{
		StepSelectedBetSize(-1);
	}

	/// <summary>
	/// With no selection, or a selection not in the list, either direction picks index 0. Otherwise
	/// the step stops at the ends: with three sizes and index 2 selected, +1 stays at 2.
	/// </summary>
	private void StepSelectedBetSize(int step)
	{
		var options = BetRaiseOptions;
		if (options.Count == 0)
			return;
		var currentIndex = SelectedBetOption is null ? -1 : options.IndexOf(SelectedBetOption);
		var nextIndex = currentIndex < 0 ? 0 : Math.Clamp(currentIndex + step, 0, options.Count - 1);
		SelectedBetOption = options[nextIndex];
	}

	/// <summary>
	/// Only options still on screen are sent. An async RelayCommand reports it cannot execute while
	/// it is running, so extra key presses during ChooseAction are ignored.
	/// </summary>
	private void SubmitHeroAction(PlayerStrategyOption? option)
	{
		if (option is not null
			&& HeroActionOptions.Contains(option)
			&& ChooseActionCommand.CanExecute(option))
		{
			ChooseActionCommand.Execute(option);
		}
	}

	/// <summary>
	/// The preview is updated even for a blank prompt, which hides the mobile chat. Only a
	/// non-blank prompt is added to the chat.
	/// </summary>
	private void AppendPromptIntoChat(string? prompt)
	{
		var preview = GetMobileQuickHitPreview(null, prompt);
		UpdateMobileChatPreview(preview, false);

		if (string.IsNullOrWhiteSpace(prompt))
			return;

		AppendMobilePromptMessage(prompt);
	}

	/// <summary>
	/// Prefers the quick-hit text and falls back to the explanation. It opens expanded so the
	/// feedback is seen at once.
	/// </summary>
	private void AppendActionEvaluationIntoChat(TeltetecAnswerEvaluation answerResult)
	{
		var preview = GetMobileQuickHitPreview(answerResult.QuickHit, answerResult.Explanation);
		UpdateMobileChatPreview(preview, true);
	}

	/// <summary>
	/// A blank preview clears the text and hides the chat.
	/// </summary>
	private void UpdateMobileChatPreview(string? preview, bool shouldExpand)
	{
		if (string.IsNullOrWhiteSpace(preview))
		{
			MobileChatPreviewText = "";
			MobileChatState = TeltetecMobileChatState.Hidden;
			return;
		}

		MobileChatPreviewText = preview;
		MobileChatState = shouldExpand ? TeltetecMobileChatState.Expanded : TeltetecMobileChatState.Collapsed;
	}

	private void ResetMobileChatState(int totalHandsCount)
	{
		HideMobileChat();
		_currentHandLastDecisionScore = null;
		_currentHandLastDecisionRating = null;
		// One chip per hand, numbered from 1; five hands give chips 1 to 5.
		HandDecisions = [.. Enumerable.Range(1, totalHandsCount).Select(hand => TeltetecDecisionViewModel.CreateProgressChip(hand))];
		TeltetecChatMessages.Clear();
		CurrentActiveMessage = null;
	}

	private void HideMobileChat()
	{
		MobileChatState = TeltetecMobileChatState.Hidden;
		MobileChatPreviewText = "";
	}

	/// <summary>
	/// Both texts are normalised first. The quick hit wins unless it is blank after normalising.
	/// </summary>
	private static string? GetMobileQuickHitPreview(string? quickHit, string? fallbackText)
	{
		var preferredText = TeltetecChatMessage.NormalizeDisplayText(quickHit);
		return string.IsNullOrWhiteSpace(preferredText)
			? TeltetecChatMessage.NormalizeDisplayText(fallbackText)
			: preferredText;
	}

	private void AppendMobilePromptMessage(string prompt)
	{
		// Hand number 0 means no hand is dealt yet. The intro is added at 0 directly by
		// SetupTeltetec.
		if (CurrentHandNumber <= 0 || string.IsNullOrWhiteSpace(prompt))
			return;

		TeltetecChatMessages.Add(TeltetecChatMessage.CreatePrompt(CurrentHandNumber, prompt));
	}

	private void AppendMobileUserActionMessage(string action)
	{
		// Skipped before the first deal or for a blank action label.
		if (CurrentHandNumber <= 0 || string.IsNullOrWhiteSpace(action))
			return;

		TeltetecChatMessages.Add(TeltetecChatMessage.CreateUserAction(CurrentHandNumber, action));
	}

	/// <summary>
	/// A hand without a recorded decision leaves its chip as it was. The chip index is
	/// CurrentHandNumber - 1, so hand 3 updates HandDecisions[2].
	/// </summary>
	private void FinalizeCurrentHandProgress()
	{
		if (_currentHandLastDecisionScore is null)
			return;

		var index = CurrentHandNumber - 1;
		if (index < 0 || index >= HandDecisions.Count)
			return;

		var current = HandDecisions[index];
		current.Score = _currentHandLastDecisionScore.Value;
		current.Rating = _currentHandLastDecisionRating;
		current.IsCompleted = true;
	}

	/// <summary>
	/// Restores progress chip colors for hands skipped during resume setup.
	/// Uses the last recorded saved answer for the hand as the representative score/rating.
	/// </summary>
	private void RestoreSkippedHandProgress(TeltetecHand hand, int handIndex)
	{
		// handIndex is zero-based. No saved answers, or an index beyond the chips, leaves the chip
		// unchanged.
		var answers = _teltetecGame?.RestoreHandAnswers(hand, _teltetec?.UserAnswers) ?? [];
		if (answers.Count == 0 || handIndex >= HandDecisions.Count)
			return;

		var lastAnswer = answers[answers.Count - 1];
		var current = HandDecisions[handIndex];
		current.Score = lastAnswer.Score;
		current.Rating = lastAnswer.Rating;
		current.IsCompleted = true;
	}

	private void AppendMobileChatMessage(TeltetecAnswerEvaluation answerResult)
	{
		if (CurrentHandNumber <= 0)
			return;

		// Coach feedback for the current hand. It becomes the active message, and
		// OnCurrentActiveMessageChanged moves the highlight onto it.
		var message = TeltetecChatMessage.CreateCoachFeedback(
			CurrentHandNumber,
			answerResult.QuickHit,
			answerResult.Explanation,
			answerResult.FullDeal,
			answerResult.Rating,
			answerResult.BrilliantMatches);

		// With the user setting on, messages that have a full deal open expanded.
		if (UserConfig.Settings.Teltetec.AlwaysShowFullDeal && message.HasFullDeal)
			message.IsExpanded = true;

		TeltetecChatMessages.Add(message);
		CurrentActiveMessage = message;
	}

	[RelayCommand]
	private async Task PlayAgain()
	{
		// Setup without autoplay, then one explicit deal, so the first hand is dealt once.
		await SetupTeltetec(_teltetec!, false);
		await GoToNextHand(true);
	}

	private async Task LoadPlayerAvatarsAndUsernames()
	{
		try
		{
			// Get all players dealt in, then those that are not the hero
			var activePlayers = PokerTable.Players.Where(p => p.WasDealtIn).ToList();
			// Non-hero players are those whose position differs from the hero's.
			var nonHeroPlayers = activePlayers.Where(p => p.AbsolutePosition != _teltetecHand?.HeroPosition).ToList();

			// Load random avatars for all non-hero players
			if (nonHeroPlayers.Count > 0)
			{
				var randomAvatars = await _avatarService.GetRandomAvatarsAsync(nonHeroPlayers.Count, _cts.Token);
				// If the service returns fewer avatars than there are players, the remaining
				// players keep their current avatars; extra avatars are ignored.
				for (int i = 0; i < nonHeroPlayers.Count && i < randomAvatars.Count; i++)
				{
					nonHeroPlayers[i].Avatar = randomAvatars[i];
				}
			}

			// Set current hero to user avatar and username
			var heroPlayer = PokerTable.Players.FirstOrDefault(p => p.AbsolutePosition == _teltetecHand?.HeroPosition);
			if (heroPlayer != null)
			{
				heroPlayer.Avatar = await _avatarService.GetHeroAvatarAsync(_cts.Token);
				var username = _userSessionManager.GetUsername();
				// A null or empty username keeps the model's default name.
				if (!string.IsNullOrEmpty(username))
				{
					heroPlayer.Username = username;
				}
			}
		}
		catch (Exception ex)
		{
			_logger.LogError(ex, "Failed to load avatars and usernames");
			// If something goes wrong, we keep the default values from the models
		}
	}

	[RelayCommand]
    private void ReviewHand()
    {
        // Throws when no hand has been dealt.
        ArgumentNullException.ThrowIfNull(_teltetecHand, nameof(_teltetecHand));
        var simId = _teltetecHand.PokerSimId;
        var endNodeId = _teltetecHand.ExternalEndNodeId;
        // The hand history is the end node id without its last colon segment, while the spot
        // context gets the full end node id.
        var handHistory = endNodeId[..endNodeId.LastIndexOf(':')];
        Belrirel.Ui.Features.Routes.States.SpotReviewContext initialSpot = new(
            _teltetecHand.HeroHand, _teltetecHand.HeroPosition, endNodeId);
        NavigationRequestMessage.SimBrowserFromSpot(simId, handHistory, initialSpot).Send();
    }

	[RelayCommand]
	private async Task ShowLogin()
	{
		// Shows the login dialog through the interaction service.
		var result = await _interactionService.RequestAsync(_loginViewModel);
	}

	[RelayCommand]
	private async Task OpenConceptUrl(string? url)
	{
		// Null or empty links are ignored. A non-empty string that is not an absolute URI makes
		// the Uri constructor throw.
		if (!string.IsNullOrEmpty(url))
		{
			await _launcherService.LaunchUriAsync(new Uri(url));
		}
	}

	[RelayCommand]
	private void ExpandMobileChat()
	{
		// Expands only when there is a preview or at least one chat message.
		if (!HasMobileChatPreview && TeltetecChatMessages.Count == 0)
			return;

		MobileChatState = TeltetecMobileChatState.Expanded;
	}

	[RelayCommand]
	private void CollapseMobileChat()
	{
		// Without a preview, collapsing hides the chat entirely.
		MobileChatState = HasMobileChatPreview
			? TeltetecMobileChatState.Collapsed
			: TeltetecMobileChatState.Hidden;
	}

	[RelayCommand]
	private void ExpandCurrentActiveMessage()
	{
		if (CurrentActiveMessage is null)
			return;

		CurrentActiveMessage.IsExpanded = true;
	}

	[RelayCommand]
	private void ToggleExpandFullDeal(TeltetecChatMessage? message)
	{
		// Only messages that have a full deal can be toggled.
		if (message is null || !message.HasFullDeal)
			return;

		message.IsExpanded = !message.IsExpanded;
	}

	[RelayCommand]
	private async Task PromptCloseTeltetec()
	{
		string message = "Partially completed Cardles do not count towards your streak. You can return later to resume where you left off.";
		// Single-hand replays close without asking. Finished runs and full replays get the
		// home-page message, while any other run is warned about partial completion. The page
		// closes only if the dialog returns true.
		if (_playMode == TeltetecPlayMode.SingleHandReplay)
		{
			Close();
			return;
		}
		else if (HasFinishedAllHands || _playMode == TeltetecPlayMode.FullReplay)
		{
			message = "Leaving will navigate you back to our Teltetec home page.";
		}
		CloseTeltetecViewModel vm = new() { Message = message };
		var result = await _interactionService.RequestAsync(vm);
		if (result)
			Close();
	}
}

/// <summary>
/// Mobile chat display state. The preview text only shows in Collapsed, through
/// ShouldShowMobileChatPreview.
/// </summary>
public enum TeltetecMobileChatState
{
	Hidden,
	Collapsed,
	Expanded
}

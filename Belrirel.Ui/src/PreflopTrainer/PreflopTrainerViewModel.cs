using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.Api.Contracts.Drills.Models;
using Belrirel.AvaloniaControls;
using Belrirel.Core.Drills;
using Belrirel.Core.Sims.Interfaces;
using Belrirel.Core.Sims.Models;
using Belrirel.Results;
using Belrirel.Ui.Data.Models.Drills;
using Belrirel.Ui.Features.Drills;
using Belrirel.Ui.Features.Shared.Messages;
using Belrirel.Ui.Features.Shared.Services;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.Paywall;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Utilities;
using Belrirel.Ui.Utilities.UserSessions;
using Poker.Enums;

namespace Belrirel.Ui.Features.PreflopTrainer;

[PageRoute("preflop-trainer", typeof(RouteState), typeof(PreflopTrainerView), null, null)]
public partial class PreflopTrainerViewModel : PageViewModelBase
{
    private readonly ISimManagerFactory _simManagerFactory;
    private readonly ILogger<PreflopTrainerViewModel> _logger;
    private readonly PaywallService _paywallService;
    private readonly UserSessionManager _userSessionManager;
    private readonly IInteractionService _interactionService;
    private readonly ICloudDrillService _cloudDrillService;

    private IReadOnlyList<SimLibrary> _allLibraries = [];
    private Task? _loadLibrariesTask;

    /// <summary>
    /// Whether the sim libraries are currently being loaded.
    /// </summary>
    [ObservableProperty]
    public partial bool IsLoadingLibraries { get; set; }

    private IReadOnlyList<PreflopTrainerGameFormatGroup> _gameFormatGroups = Array.Empty<PreflopTrainerGameFormatGroup>();

    /// <summary>
    /// Game format (game type) options: Texas Hold'em, Plo, Plo5, etc.
    /// </summary>
    public ObservableCollection<SelectionOption<string>> GameTypeOptions { get; } = [];

    /// <summary>
    /// Currently selected game type for the Preflop step (Step 1).
    /// </summary>
    [ObservableProperty]
    public partial SelectionOption<string>? SelectedGameType { get; set; }

    /// <summary>
    /// Preflop trainer bundles for the selected game type.
    /// </summary>
    public ObservableCollection<PreflopTrainerBundle> PreflopBundleOptions { get; } = [];

    /// <summary>
    /// Currently selected preflop trainer bundle (one bundle under the game type).
    /// </summary>
    [ObservableProperty]
    public partial PreflopTrainerBundle? SelectedPreflopBundle { get; set; }

    /// <summary>
    /// Currently selected bundle item (the sim library within the selected bundle).
    /// </summary>
    [ObservableProperty]
    public partial PreflopTrainerBundleItem? SelectedPreflopBundleItem { get; set; }

    /// <summary>
    /// Hand-count options for the training session (shown on step 2).
    /// </summary>
    public ObservableCollection<HandCountSelectionOption> HandCountOptions { get; } = new()
    {
        new(HandCountOption.Hands10, "10"),
        new(HandCountOption.Hands25, "25"),
        new(HandCountOption.Hands50, "50"),
        new(HandCountOption.Hands100, "100"),
        new(HandCountOption.Endless, "Endless"),
    };

    /// <summary>
    /// Set to the first option (10 hands) in the constructor. Null is treated as endless when the
    /// session starts.
    /// </summary>
    [ObservableProperty]
    public partial SelectionOption<HandCountOption>? SelectedHandCount { get; set; }

    /// <summary>
    /// Drives the step label, the progress ratio and the upper bound for Continue.
    /// </summary>
    private const int MaxSteps = 2;

    /// <summary>
    /// Current step in the preflop trainer flow: 1 = Preflop (game type + bundle), 2 = Hand count.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsStep1))]
    [NotifyPropertyChangedFor(nameof(IsStep2))]
    [NotifyPropertyChangedFor(nameof(CurrentStepDescription))]
    [NotifyPropertyChangedFor(nameof(CurrentStepLabel))]
    public partial int CurrentStep { get; set; } = 1;

    /// <summary>
    /// Gets a value indicating whether currently are on step 1.
    /// </summary>
    public bool IsStep1 => CurrentStep == 1;

    /// <summary>
    /// Gets a value indicating whether currently are on step 2.
    /// </summary>
    public bool IsStep2 => CurrentStep == 2;

    /// <summary>
    /// Current step description.
    /// </summary>
    public string CurrentStepDescription => IsStep1 ? "Pick your table" : "Session length";

    /// <summary>
    /// Current step label: i.e. Step 1 of 2.
    /// </summary>
    public string CurrentStepLabel => $"Step {CurrentStep} of {MaxSteps}";

    /// <summary>
    /// Progress ratio for the step progress bar (0–1). Step 1 = 0.5, Step 2 = 1.
    /// </summary>
    [ObservableProperty]
    public partial double ProgressRatio { get; set; }

    /// <summary>
    /// Step 1 gives 1/2 = 0.5 and step 2 gives 2/2 = 1.0. The clamp keeps any out-of-range step
    /// within 0–1.
    /// </summary>
    private static double CalculateProgressRatio(int step) => Math.Clamp((double)step / MaxSteps, 0, 1);

    public PreflopTrainerViewModel(
        ISimManagerFactory simManagerFactory,
        IMessenger messenger,
        ILogger<PreflopTrainerViewModel> logger,
        PaywallService paywallService,
        UserSessionManager userSessionManager,
        IInteractionService interactionService,
        ICloudDrillService cloudDrillService
    )
    {
        _simManagerFactory = simManagerFactory;
        Messenger = messenger;
        _logger = logger;
        _paywallService = paywallService;
        _userSessionManager = userSessionManager;
        _interactionService = interactionService;
        _cloudDrillService = cloudDrillService;
        SelectedHandCount = HandCountOptions?.FirstOrDefault();
    }

	public override async ValueTask OnRoutePresented(bool isFirstPresent)
	{
        // Loading happens only on the first presentation; later presentations keep the existing
        // options and selections.
        if (isFirstPresent)
        {
            // ProgressRatio has no initializer, so it is seeded from the current step before the
            // first step change.
            ProgressRatio = CalculateProgressRatio(CurrentStep);
            await LoadSimLibrariesAndBundlesAsync();
        }
    }

    /// <summary>
    /// Loads the sim libraries for the current user.
    /// </summary>
    private async Task LoadSimLibrariesAndBundlesAsync()
	{
        // Every caller awaits the same in-flight load, so a second presentation or call during
        // loading doesn't start a second fetch.
        _loadLibrariesTask ??= LoadSimLibrariesAndBundlesCore();
        await _loadLibrariesTask;
    }

    private async Task LoadSimLibrariesAndBundlesCore()
	{
        IsLoadingLibraries = true;

        try
        {
            // Fetch preflop trainer bundles (grouped by game format).
            var bundlesResult = await _cloudDrillService.GetPreflopTrainerBundles();
            await bundlesResult.Match(
                groups =>
                {
                    _gameFormatGroups = groups;
                    return Task.CompletedTask;
                },
                async error =>
                {
                    _gameFormatGroups = Array.Empty<PreflopTrainerGameFormatGroup>();
                    _logger.LogError(error.Exception, "Error loading preflop trainer bundles: {Error}", error.ToString());
                    await _interactionService.AlertAsync("Error", "Failed to load preflop trainer bundles.");
                    // Closes the page after the alert because there are no bundles to offer.
                    Close();
                }
            );

            // Fetch sim manager libraries for PokerSims lookup
            var simManager = _simManagerFactory.Create();
            var libraryResult = await simManager.GetSimLibraries();
            await libraryResult.Match(
                libraries =>
                {
                    _allLibraries = libraries;
                    return Task.CompletedTask;
                },
                async error =>
                {
                    _allLibraries = Array.Empty<SimLibrary>();
                    _logger.LogError(error.Exception, "Error loading sim libraries: {Error}", error.ToString());
                    await _interactionService.AlertAsync("Error", "Failed to load sim libraries. Please try again later.");
                    // Without libraries, no bundle item can be resolved to a sim, so the page
                    // closes.
                    Close();
                }
            );
        }
        finally
        {
            IsLoadingLibraries = false;
            // Cleared once the load finishes, whether it succeeded or failed, so a later call
            // starts a fresh fetch instead of awaiting the finished task.
            _loadLibrariesTask = null;
            // Runs after both success and failure. After a failure the lists are empty, so the
            // game type options are cleared.
            UpdateOptions();
        }
    }

    private void UpdateOptions()
    {
        UpdateGameTypeOptions();
        // Also called directly because assigning SelectedGameType only refreshes bundles through
        // its change handler when the value actually changes.
        UpdatePreflopBundleOptions();
    }

    private void UpdateGameTypeOptions()
    {
        // Groups with a blank format are dropped. The format string serves as both value and
        // label.
        var gameTypeOptionsFiltered = _gameFormatGroups
            .Where(g => !string.IsNullOrWhiteSpace(g.GameFormat))
            .Select(g => new SelectionOption<string>(g.GameFormat, g.GameFormat))
            .ToList();

        string? previousValue = SelectedGameType?.Value;
        GameTypeOptions.Clear();
        foreach (var option in gameTypeOptionsFiltered)
            GameTypeOptions.Add(option);

        // Keeps the user's game type across reloads, matched case-insensitively. If a previous
        // value exists but is no longer offered, the selection becomes null rather than the first
        // option.
        SelectedGameType = string.IsNullOrEmpty(previousValue)
            ? GameTypeOptions.FirstOrDefault()
            : GameTypeOptions.FirstOrDefault(option => string.Equals(option.Value, previousValue, StringComparison.OrdinalIgnoreCase));
    }

    private void UpdatePreflopBundleOptions()
    {
        // Without a game type, the bundle list is left untouched.
        if (string.IsNullOrEmpty(SelectedGameType?.Value))
            return;

        var group = _gameFormatGroups.FirstOrDefault(
            g => string.Equals(g.GameFormat, SelectedGameType.Value, StringComparison.OrdinalIgnoreCase)
        );
        // A game type with no matching group gives an empty bundle list.
        var bundlesForGame = group?.Bundles.ToList() ?? new List<PreflopTrainerBundle>();

        var previousId = SelectedPreflopBundle?.Id;
        PreflopBundleOptions.Clear();
        foreach (var bundle in bundlesForGame)
            PreflopBundleOptions.Add(bundle);

        // Keeps the previously chosen bundle by Id when it is still offered; otherwise falls back
        // to the first bundle, or null when none exist.
        SelectedPreflopBundle = previousId.HasValue
            ? PreflopBundleOptions.FirstOrDefault(b => b.Id == previousId.Value) ?? PreflopBundleOptions.FirstOrDefault()
            : PreflopBundleOptions.FirstOrDefault();
    }

    partial void OnSelectedGameTypeChanged(SelectionOption<string>? value)
    {
        UpdatePreflopBundleOptions();
    }

    partial void OnSelectedPreflopBundleChanged(PreflopTrainerBundle? value)
    {
        // Picking a bundle always resets the item to that bundle's first item, or to null when the
        // bundle is null or empty.
        SelectedPreflopBundleItem = value?.Items.FirstOrDefault();
    }

    partial void OnSelectedPreflopBundleItemChanged(PreflopTrainerBundleItem? value)
    {
        if (value is not null)
            return;

        if (SelectedPreflopBundle?.Items is null)
            return;

        // If selected item is cleared, select first item in selected bundle.
        SelectedPreflopBundleItem = SelectedPreflopBundle.Items.FirstOrDefault();
    }

    [RelayCommand]
    private void Cancel()
    {
        Close();
    }

    [RelayCommand]
    private void Continue()
    {
        // Continue never goes past the last step; starting the drill is a separate command.
        if (CurrentStep < MaxSteps)
            CurrentStep++;
    }

    [RelayCommand]
    private void Back()
    {
        // Back from step 1 leaves the page.
        if (CurrentStep > 1)
            CurrentStep--;
        else
            Close();
    }

    partial void OnCurrentStepChanged(int value)
    {
        ProgressRatio = CalculateProgressRatio(value);
    }

    /// <summary>
    /// Selects a bundle item (used when user clicks a bundle chip). Syncs selected bundle and bundle item.
    /// </summary>
    [RelayCommand]
    private void SelectBundleItem(PreflopTrainerBundleItem item)
    {
        if (item is null)
            return;

        var bundle = PreflopBundleOptions.FirstOrDefault(b => b.Items.Any(i => i.Id == item.Id));
        if (bundle is not null && bundle != SelectedPreflopBundle)
            SelectedPreflopBundle = bundle;

        // The bundle is set first because changing it resets the item to that bundle's first item.
        // Setting the item afterwards keeps the clicked one. If no listed bundle owns the item,
        // only the item changes.
        SelectedPreflopBundleItem = item;
    }

    [RelayCommand]
    private async Task StartTraining()
    {
        // Libraries may not be loaded yet, so the lookups below could miss.
        if (IsLoadingLibraries)
            return;

        if (SelectedPreflopBundleItem is null)
            return;

        // Resolve sim library and poker sim from the selected bundle item (API only gives IDs).
        var simLibrary = _allLibraries.FirstOrDefault(l => l.Id == SelectedPreflopBundleItem.SimLibraryId);
        if (simLibrary is null)
        {
            // Both Ids are logged because the bundle data and the library list come from different
            // sources and can disagree.
            _logger.LogError("SimLibrary not found for selected bundle item in StartTraining - {BundleId} {SimLibraryId} {BundleLabel}", SelectedPreflopBundleItem.Id, SelectedPreflopBundleItem.SimLibraryId, SelectedPreflopBundleItem.ItemLabel);
            await _interactionService.AlertAsync("Error", "Error attempting to load preflop trainer.");
            return;
        }

        var pokerSim = simLibrary.PokerSims.FirstOrDefault(p => p.Id == SelectedPreflopBundleItem.PokerSimId);
        if (pokerSim is null)
        {
            _logger.LogError("PokerSim not found for selected bundle item in StartTraining - {BundleId} {SimLibraryId} {PokerSimId} {BundleLabel}", SelectedPreflopBundleItem.Id, SelectedPreflopBundleItem.SimLibraryId, SelectedPreflopBundleItem.PokerSimId, SelectedPreflopBundleItem.ItemLabel);
            await _interactionService.AlertAsync("Error", "No poker simulations found in the selected library.");
            return;
        }

        // Preflop only: single sim in the bundle, no history selection.
        DrillConfiguration config = CreatePreflopDrillConfiguration(simLibrary, pokerSim);

        // The hand-count target travels with the route state and is read when the drill table
        // opens.
        NavigationRequestMessage.DrillTable(
            new DrillTableRouteState { Configuration = config, DrillType = Belrirel.Core.Drills.Models.DrillType.PreflopTrainer, SessionConfiguration = GetDrillSessionConfiguration() }
        ).Send();
    }

    private DrillSessionConfiguration GetDrillSessionConfiguration()
    {
        // Endless, a missing selection, or a non-positive value all mean no target count.
        // Otherwise the enum's numeric value is used directly as the hand count, so each
        // HandCountOption member must hold its hand count as its value.
        if (SelectedHandCount is null || SelectedHandCount.Value == HandCountOption.Endless || (int)SelectedHandCount.Value <= 0)
			return new DrillSessionConfiguration { TargetHandCount = null };

        return new DrillSessionConfiguration { TargetHandCount = (int)SelectedHandCount.Value };
    }

    [RelayCommand]
    private async Task Explore()
    {
        if (!_userSessionManager.HasValidSubscription())
        {
            // Continues only if the paywall reports success and the session now holds a valid
            // subscription.
            if (!await _paywallService.ShowPaywall(PaywallReason.CustomDrills) || !_userSessionManager.HasValidSubscription())
                return;
        }

        NavigationRequestMessage.CustomDrillBuilder().Send();
    }

    /// <summary>
    /// Creates preflop-only drill configuration for Step 1 (single sim, no history selection).
    /// </summary>
    private DrillConfiguration CreatePreflopDrillConfiguration(SimLibrary library, PokerSim pokerSim)
    {
        return new DrillConfiguration
        {
            Name = $"Preflop Trainer - {library.ShortName}",
            PreflopOrPostflop = PreflopOrPostflop.Preflop,
            SimStorageLocation = library.StorageLocation,
            // Library
            SimLibraryId = library.Id,
            SimLibrary = library,
            // Sims
            PokerSimIds = [pokerSim.Id],
            PokerSims = [pokerSim],
            // Preflop only: single sim at root node (r:0), no staged history selection
            ForcedNodeId = "r:0",
            HeroPosition = null,
            VillainPosition = null,
            // End point: single action
            EndPoint = DrillEndPoint.FirstAction,
            // Recalc config (preflop-only: no recalc)
            RecalcConfigurationId = null,
            IsForcingRecalcTurns = false,
            IsForcingRecalcRivers = false,
            // Solver: the custom drills feature for preflop
            SolverOptions = new Belrirel.Core.Solving.BelrirelSolverOptions { FeatureContext = Belrirel.Core.Shared.BelrirelFeature.CustomDrills },
            // Custom hands (empty for preflop trainer)
            PreflopHands = [],
            // Flop filter - no defaults for preflop trainer
            FlopFilter = new FlopFilterOptions()
        };
    }
}

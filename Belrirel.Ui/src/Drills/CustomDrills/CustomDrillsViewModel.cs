/*
 * View model for the custom drill wizard, routed at "custom-drills", which walks the steps held in
 * Steps. Choosing a pack builds a fresh CustomDrillSetupState and wraps it in Scenario and Draft,
 * and every later step reads and edits that setup. Each change to the setup refreshes all
 * bindings, the step labels, and the Save and Play commands. A route state can carry a saved
 * configuration and a starting street; these are applied on the first presentation, and a saved
 * drill reopens on its own pack. Save goes through a dialog and then syncs to the cloud, while
 * Play records the drill as last played and navigates to the drill table.
 */
using Belrirel.Core.Drills;
using DrillType = Belrirel.Core.Drills.Models.DrillType;
using Belrirel.Core.Sims.Interfaces;
using Belrirel.Core.Sims.Models;
using Belrirel.Ui.Data;
using Belrirel.Ui.Data.Models.Drills;
using Belrirel.Ui.Features.Drills.Services;
using Belrirel.Ui.Features.Shared.Messages;
using Belrirel.Ui.Features.Shared.Services;
using Belrirel.Ui.Features.SimPicker;
using Belrirel.Ui.Shared.Analytics;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.Paywall;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Utilities;
using Belrirel.Ui.Utilities.UserSessions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Poker.Enums;

namespace Belrirel.Ui.Features.Drills.CustomDrills;

/// <summary>
/// The custom drill builder: pick a pack and stack, the scenario, the filters, then review, save
/// and play. The drill's values live in a <see cref="CustomDrillSetupState"/> made for the chosen pack.
/// </summary>
[PageRoute("custom-drills", typeof(CustomDrillsRouteState), typeof(CustomDrillsView))]
public partial class CustomDrillsViewModel : PageViewModelBase, IRouteHydrator
{
    private readonly IInteractionService _interactionService;
    private readonly ISimManagerFactory _simManagerFactory;
    private readonly ISimManager _simManager;
    private readonly FlopFilterViewModel _flopFilterVm;
    private readonly IDbContextFactory<LocalDbContext> _dbContextFactory;
    private readonly PaywallService _paywallService;
    private readonly UserSessionManager _userSessionManager;
    private readonly IAnalyticsReporter _analyticsReporter;
    private readonly PreflopNodeNavigationTreeCache _treeCache;
    private readonly IDrillConfigurationSyncService _configSyncService;
    private readonly ILogger<CustomDrillsViewModel> _logger;
    private readonly ILoggerFactory _loggerFactory;

    /// <summary>
    /// This is set from the route state or after a save. While it is set, every configuration built
    /// takes its id, name and sync fields, so saving updates that drill.
    /// </summary>
    private DrillConfiguration? _loadedConfiguration;
    /// <summary>
    /// This comes from the route state and applies only to a new setup built without a
    /// configuration.
    /// </summary>
    private PreflopOrPostflop? _startingStreet;

    public CustomDrillsViewModel(
        IMessenger messenger,
        IInteractionService interactionService,
        ISimManagerFactory simManagerFactory,
        FlopFilterViewModel flopFilterVm,
        IDbContextFactory<LocalDbContext> dbContextFactory,
        PaywallService paywallService,
        UserSessionManager userSessionManager,
        IAnalyticsReporter analyticsReporter,
        PreflopNodeNavigationTreeCache treeCache,
        IDrillConfigurationSyncService configSyncService,
        ILogger<CustomDrillsViewModel> logger,
        ILoggerFactory loggerFactory)
    {
        Messenger = messenger;
        _interactionService = interactionService;
        _simManagerFactory = simManagerFactory;
        // Made once and used here only to list libraries; each new setup receives the factory
        // itself.
        _simManager = simManagerFactory.Create();
        _flopFilterVm = flopFilterVm;
        _dbContextFactory = dbContextFactory;
        _paywallService = paywallService;
        _userSessionManager = userSessionManager;
        _analyticsReporter = analyticsReporter;
        _treeCache = treeCache;
        _configSyncService = configSyncService;
        _logger = logger;
        _loggerFactory = loggerFactory;

        // Fire-and-forget: SelectPackAsync reports a load failure through its own alert. A null
        // configuration loads the pack's default configuration.
        SimPicker.LibraryRequested += library => _ = SelectPackAsync(library, null);
        // A new poker sim edits the current setup in place instead of rebuilding it. It is ignored
        // before any pack is chosen.
        SimPicker.PokerSimRequested += sim =>
        {
            if (Setup is null) return;
            Setup.SelectedPokerSim = sim;
            SimPicker.SetSelection(SelectedPack, sim);
        };
        GoToStep(Steps.Pack);
    }

    public SimPickerModel SimPicker { get; } = new();

    public CustomDrillSteps Steps { get; } = new();

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsPackStep), nameof(IsScenarioStep), nameof(IsFiltersStep), nameof(IsSummaryStep))]
    public partial DrillWizardStep CurrentStep { get; set; }

    public bool IsPackStep => CurrentStep == Steps.Pack;
    public bool IsScenarioStep => CurrentStep == Steps.Scenario;
    public bool IsFiltersStep => CurrentStep == Steps.Filters;
    public bool IsSummaryStep => CurrentStep == Steps.Summary;

    /// <summary>Null until a pack is chosen.</summary>
    [ObservableProperty]
    public partial CustomDrillSetupState? Setup { get; private set; }

    [ObservableProperty]
    public partial CustomDrillScenario? Scenario { get; private set; }

    [ObservableProperty]
    public partial CustomDrillDraft? Draft { get; private set; }

    [ObservableProperty]
    public partial SimLibrary? SelectedPack { get; private set; }

    public bool IsPreflopStart => Setup?.SelectedStartingStreet == PreflopOrPostflop.Preflop;
    public bool IsPostflopStart => Setup?.SelectedStartingStreet == PreflopOrPostflop.Postflop;
    public bool ShowFlopActionHint => IsPostflopStart;

    public string GameTypeSummary => SelectedPack?.GameFormatName ?? "—";
    public string EffectiveStackSummary => Setup?.SelectedPokerSim is { } sim ? $"{sim.BiggestStack:0.##}bb" : "—";

    /// <summary>
    /// This is empty unless the setup is showing node navigation, so HasBoard is true only when
    /// that navigation yields at least one street.
    /// </summary>
    public IReadOnlyList<BoardStreetSummary> BoardStreets =>
        Setup is { IsShowingNodeNav: true } setup ? BoardStreetSummary.FromNavigation(setup.Navigation) : [];
    public bool HasBoard => BoardStreets.Count > 0;

    /// <summary>
    /// Holds at most one street, built from the current node id, the sim's preflop info and the
    /// user's bet size display mode. It is empty when there is no node navigation or no preflop
    /// info, or when FromPreflopLine returns null.
    /// </summary>
    public IReadOnlyList<ActionTreeStreet> ActionTreeStreets =>
        Setup is { IsShowingNodeNav: true, SelectedPokerSim.PreflopSimInfo: { } stakes } setup
        && ActionTreeStreet.FromPreflopLine(setup.CustomNodeId, stakes, UserConfig.Settings.BetSizeDisplayMode) is { } street
            ? [street]
            : [];
    public bool ShowActionTree => Setup?.IsShowingNodeNav == true;
    public bool HasActionTreeSteps => ActionTreeStreets.Count > 0;
    public bool ShowActionTreeSteps => HasActionTreeSteps;
    public string ActionTreeEmptyText => "No action yet";

    /// <summary>
    /// For example, 40 selected hands show as "40 of 169". It shows a dash before a pack is chosen.
    /// </summary>
    public string HandCountSummary => Setup is null ? "—" : $"{Setup.SelectedHands.Count} of 169";
    public string FlopFilterSummary => Setup is null || !Setup.HasFlopFilter ? "None" : $"{Setup.FilteredFlopsCount} flops";
    /// <summary>
    /// The comparison with false makes this true with no setup as well as for a preflop-only setup,
    /// so the control stays locked until a pack is chosen.
    /// </summary>
    public bool IsPreflopBehaviorLocked => Setup?.IsPreflopOnly != false;
    public bool IsReady => Setup?.CanStartDrill == true;

    public bool CanRehydrate(RouteState state) => state is CustomDrillsRouteState;

    /// <summary>
    /// Only stores the route values. Initialize reads them on the first presentation, so they take
    /// effect only if this runs before then.
    /// </summary>
    public ValueTask Rehydrate(RouteState state)
    {
        if (state is CustomDrillsRouteState custom)
        {
            _loadedConfiguration = custom.Configuration;
            _startingStreet = custom.StartingStreet;
        }

        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// Initialization runs only on the first presentation, so returning to the page keeps the
    /// current setup.
    /// </summary>
    public override async ValueTask OnRoutePresented(bool isFirstPresent)
    {
        if (isFirstPresent)
        {
            await Initialize();
        }
    }

    public override ValueTask OnRouteReleased()
    {
        Setup?.Dispose();
        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// Checks the subscription, loads the libraries into the picker, and opens a saved drill's pack
    /// at the summary. A failed check or load closes the page, and IsLoading is cleared in the
    /// finally block even if loading throws.
    /// </summary>
    private async Task Initialize()
    {
        // Same soft paywall gate as the custom drills landing.
        if (!_userSessionManager.HasValidSubscription())
        {
            await _paywallService.ShowPaywall(PaywallReason.CustomDrillsGated);
            // Checked again because the paywall may have led to a subscription. If there is still
            // none, the page closes before anything loads.
            if (!_userSessionManager.HasValidSubscription())
            {
                Close();
                return;
            }
        }

        try
        {
            IsLoading = true;
            var result = await _simManager.GetSimLibraries();
            if (result.IsError)
            {
                await _interactionService.AlertAsync("Error", result.Error?.Details ?? "Failed to load sim libraries", true);
                Close();
                return;
            }

            SimPicker.LoadLibraries(result.Value);
            // A saved drill opens on its own pack, at the summary.
            var library = _loadedConfiguration is { } config
                ? result.Value.FirstOrDefault(candidate => candidate.Id == config.SimLibraryId)
                : null;
            // If the saved drill's library is not in the list, no pack is selected and the wizard
            // stays on its current step.
            if (library is not null)
            {
                await SelectPackAsync(library, _loadedConfiguration);
                GoToStep(Steps.Summary);
            }
        }
        finally
        {
            IsLoading = false;
        }
    }

    /// <summary>Makes a new setup for the chosen pack and loads the configuration (or the default one) into it.</summary>
    public async Task SelectPackAsync(SimLibrary library, DrillConfiguration? config)
    {
        // The old setup stays in place until the new one has loaded, so a failed load leaves the
        // previous pack, scenario and draft untouched.
        var previous = Setup;
        var setup = new CustomDrillSetupState(
            library,
            _simManagerFactory,
            _flopFilterVm,
            _interactionService,
            new SolverDrillNavigationSource(_simManagerFactory, _treeCache),
            _loggerFactory.CreateLogger<CustomDrillSetupState>());

        // The route's starting street applies only when no configuration is given.
        if (config is null && _startingStreet is { } street)
            setup.SelectedStartingStreet = street;

        var init = await setup.InitializeAsync(config);
        if (init.IsError)
        {
            setup.Dispose();
            await _interactionService.AlertAsync("Error", init.Error?.Details ?? "Failed to load the pack", true);
            return;
        }

        // Only after a successful load: the old setup is disposed, and the new one is activated
        // and subscribed. Then SelectedPack, Setup, Scenario and Draft are switched, so the final
        // OnSetupChanged sees them all set.
        previous?.Dispose();
        setup.IsActive = true;
        setup.PropertyChanged += (_, _) => OnSetupChanged();
        SelectedPack = library;
        Setup = setup;
        Scenario = new CustomDrillScenario(setup);
        Draft = new CustomDrillDraft(setup);
        SimPicker.SetSelection(library, setup.SelectedPokerSim!);
        OnSetupChanged();
    }

    /// <summary>
    /// Runs on every setup change and once after a pack loads. The step values become the pack
    /// name, the start street and the end street label, or a dash. The last step makes both
    /// commands re-check CanUseDrill.
    /// </summary>
    private void OnSetupChanged()
    {
        // The summary values are all read from Setup.
        OnPropertyChanged(string.Empty);
        Steps.Pack.Value = SelectedPack?.Name ?? "—";
        Steps.Scenario.Value = Draft?.StartStreetLabel ?? "—";
        Steps.Filters.Value = Draft?.EndStreetLabel ?? "—";
        SaveDrillCommand.NotifyCanExecuteChanged();
        PlayDrillCommand.NotifyCanExecuteChanged();
    }

    private void GoToStep(DrillWizardStep step)
    {
        // For example, with four steps and the third chosen, steps one and two become Done, the
        // third Current and the fourth Upcoming. A step not in the list gives an index of -1,
        // which marks every step Upcoming.
        var index = Steps.All.ToList().IndexOf(step);
        for (var i = 0; i < Steps.All.Count; i++)
        {
            Steps.All[i].State = i < index ? WizardStepState.Done : i == index ? WizardStepState.Current : WizardStepState.Upcoming;
        }

        CurrentStep = step;
    }

    [RelayCommand]
    private void EditStep(DrillWizardStep step)
    {
        // Jumps straight to any step, forward or back, without the setup check that NextStep
        // makes.
        if (step is not null) GoToStep(step);
    }

    [RelayCommand]
    private void NextStep()
    {
        // No step after the pack can be shown until a pack is chosen.
        if (Setup is null) return;
        var steps = Steps.All;
        var index = steps.ToList().IndexOf(CurrentStep);
        // On the last step this does nothing.
        if (index < steps.Count - 1) GoToStep(steps[index + 1]);
    }

    [RelayCommand]
    private void PreviousStep()
    {
        var steps = Steps.All;
        var index = steps.ToList().IndexOf(CurrentStep);
        // Going back from the first step leaves the wizard for the custom drills landing page.
        if (index > 0) GoToStep(steps[index - 1]);
        else Messenger?.Send(NavigationRequestMessage.CustomDrillsLanding);
    }

    [RelayCommand]
    private void ResetActionTree()
    {
        // Sets the node id that ActionTreeStreets is built from back to "r:0"; before a pack is
        // chosen there is nothing to reset.
        if (Setup is not null) Setup.CustomNodeId = "r:0";
    }

    /// <summary>
    /// Save and Play are enabled only while the setup reports that it can start. OnSetupChanged
    /// re-checks this.
    /// </summary>
    private bool CanUseDrill() => IsReady;

    /// <summary>
    /// Saves the drill through the save dialog, then uploads it. A saved drill being edited keeps
    /// its identity, so saving updates it.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanUseDrill))]
    private async Task SaveDrill()
    {
        var config = CreateConfiguration();
        if (config is null) return;

        // The dialog gets the saved drill's current name, if there is one, and a name suggested
        // from the pack, the sim, the configuration and the starting action. "Any" is used when no
        // action is picked.
        var save = new SaveCustomDrillViewModel(
            _dbContextFactory,
            config,
            _loadedConfiguration?.Name,
            DrillNameSuggester.Suggest(SelectedPack!, Setup!.SelectedPokerSim!, config, Setup.SelectedStartingAction ?? "Any"));
        // A cancelled dialog stores nothing and syncs nothing.
        if (!await _interactionService.RequestAsync(save)) return;

        // Remembered before the sync, so later saves and plays keep this drill's identity even
        // when the sync throws.
        _loadedConfiguration = config;
        try
        {
            // Editing a saved drill in place updates its cloud copy; a new drill, or a save as a
            // copy, uploads a new one.
            if (save.IsEditingSavedDrill && !save.SavedAsCopy)
                await _configSyncService.UpdateConfigurationInCloudAsync(config);
            else
                await _configSyncService.SyncConfigurationToCloudAsync(config);
        }
        catch (Exception ex)
        {
            // The drill stays saved locally and unsynced; the next sync uploads it.
            _logger.LogError(ex, "Failed to sync the saved drill configuration");
        }
    }

    [RelayCommand(CanExecute = nameof(CanUseDrill))]
    private async Task PlayDrill()
    {
        var config = CreateConfiguration();
        if (config is null || SelectedPack is null) return;

        // Stored as the last drill played and written to settings before the navigation message is
        // sent.
        UserConfig.Settings.Drills.LastDrillConfigurationPlayed = config;
        await UserConfig.SaveSettings();
        _analyticsReporter.ReportCustomDrillLaunched(SelectedPack);

        NavigationRequestMessage.DrillTable(new DrillTableRouteState
        {
            Configuration = config,
            DrillType = DrillType.Normal,
        }).Send();
    }

    /// <summary>
    /// The configuration the setup describes. A drill opened from the saved list keeps its id,
    /// name and sync fields, so saving it updates that row.
    /// </summary>
    private DrillConfiguration? CreateConfiguration()
    {
        var config = Setup?.CreateDrillConfig();
        if (config is null) return null;

        // Setup is set only after SelectedPack in SelectPackAsync, so SelectedPack is non-null
        // whenever the setup has returned a configuration.
        config.SimLibrary = SelectedPack!;
        // CreatedOn and LastPlayedOn are copied as well, so an edited drill keeps its creation and
        // last-played times. A drill that was never saved or loaded gets none of these fields.
        if (_loadedConfiguration is { } loaded)
        {
            config.Id = loaded.Id;
            config.Name = loaded.Name;
            config.ServerConfigId = loaded.ServerConfigId;
            config.CreatedOn = loaded.CreatedOn;
            config.LastPlayedOn = loaded.LastPlayedOn;
        }

        return config;
    }
}

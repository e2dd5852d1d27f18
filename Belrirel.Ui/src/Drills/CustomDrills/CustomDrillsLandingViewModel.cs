/*
 * Shows the user's saved custom drills, lets them search and select them, and launches a single
 * drill or a rotation of several. On first presentation it checks the subscription, loads the sim
 * libraries and stored configurations together, and binds each configuration to its library.
 * Configurations whose library is gone are deleted, and the remaining ones become rows. A
 * background cloud sync then reloads the list. Later presentations re-read the database. Row
 * commands edit, toggle or delete a drill, and every change to the rows flows through the
 * selection count and the search filter.
 */
using DrillType = Belrirel.Core.Drills.Models.DrillType;
using Avalonia.Collections;
using Belrirel.AvaloniaControls;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.Core.Sims.Interfaces;
using Belrirel.Ui.Data.Models.Drills;
using Belrirel.Ui.Data;
using Belrirel.Ui.Features.Drills.Services;
using Belrirel.Ui.Features.Shared.Messages;
using Belrirel.Ui.Shared.Analytics;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.Paywall;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Utilities;
using Belrirel.Ui.Utilities.UserSessions;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Poker.Enums;
using System.Collections.ObjectModel;
using Belrirel.Core.Sims.Models;
using Belrirel.Core.Drills;
using Belrirel.Ui.Data.Models;
using Belrirel.Core.Shared;

namespace Belrirel.Ui.Features.Drills.CustomDrills;

[PageRoute("custom-drills-landing", typeof(RouteState), typeof(CustomDrillsLandingView))]
public partial class CustomDrillsLandingViewModel : PageViewModelBase
{
    /// <summary>
    /// Replaced on first presentation and used both to bind configurations to libraries and to
    /// attach sims before play. While it is empty, the sync step is skipped.
    /// </summary>
    private List<SimLibrary> _simLibraries = [];
    private readonly IInteractionService _interactionService;
    private readonly ISimManager _simManager;
    private readonly IDbContextFactory<LocalDbContext> _dbContextFactory;
    private readonly IDrillConfigurationSyncService _configSyncService;
    private readonly PaywallService _paywallService;
    private readonly UserSessionManager _userSessionManager;
    private readonly IAnalyticsReporter _analyticsReporter;
    private readonly ILogger<CustomDrillsLandingViewModel> _logger;

    /// <summary>
    /// Holds every playable configuration, newest first. VisibleDrills is the search-filtered
    /// subset that the view shows.
    /// </summary>
    public ObservableCollection<SavedDrillRowModel> SavedDrills { get; } = [];

    [ObservableProperty]
    public partial ObservableCollection<SavedDrillRowModel> VisibleDrills { get; set; } = [];

    [ObservableProperty]
    public partial string SearchText { get; set; }

    [ObservableProperty]
    public partial string LoadingMessage { get; set; } = "";

    [ObservableProperty]
    public partial bool IsSyncing { get; set; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasSavedDrills))]
    [NotifyPropertyChangedFor(nameof(SavedDrillCount))]
    public partial bool HasLoaded { get; set; }

    /// <summary>
    /// Changing this also re-evaluates PlaySelectedCommand, so Play is enabled only while at least
    /// one row is selected.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasSelection))]
    [NotifyPropertyChangedFor(nameof(IsRotation))]
    [NotifyPropertyChangedFor(nameof(RotationSummary))]
    [NotifyCanExecuteChangedFor(nameof(PlaySelectedCommand))]
    public partial int SelectedCount { get; set; }

    /// <summary>
    /// Separates having no saved drills at all from having drills that the current search filters
    /// out entirely.
    /// </summary>
    public bool HasNoSearchMatches => HasSavedDrills && VisibleDrills.Count == 0;

    public bool HasSavedDrills => SavedDrills.Count > 0;
    public int SavedDrillCount => SavedDrills.Count;
    public bool HasSelection => SelectedCount > 0;
    public bool IsRotation => SelectedCount > 1;
    public string RotationSummary => $"{SelectedCount} drills selected · they'll rotate as you play";

    public CustomDrillsLandingViewModel(
        IMessenger messenger,
        IInteractionService interactionService,
        ISimManagerFactory simManagerFactory,
        IDbContextFactory<LocalDbContext> dbContextFactory,
        IDrillConfigurationSyncService configSyncService,
        PaywallService paywallService,
        UserSessionManager userSessionManager,
        IAnalyticsReporter analyticsReporter,
        ILogger<CustomDrillsLandingViewModel> logger)
    {
        _interactionService = interactionService;
        // One sim manager is created per view model and reused for every library load.
        _simManager = simManagerFactory.Create();
        _dbContextFactory = dbContextFactory;
        _configSyncService = configSyncService;
        _paywallService = paywallService;
        _userSessionManager = userSessionManager;
        _analyticsReporter = analyticsReporter;
        _logger = logger;
        Messenger = messenger;
    }

    public override async ValueTask OnRoutePresented(bool isFirstPresent)
    {
        if (isFirstPresent)
        {
            await Initialize();
            return;
        }

        // While a sync is running, it reloads the list itself when it finishes, so a refresh here
        // would only repeat that read.
        if (HasLoaded && !IsSyncing)
        {
            await RefreshSavedDrills();
        }
    }

    private async Task RefreshSavedDrills()
    {
        try
        {
            await LoadSavedDrills();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to refresh saved drill configurations");
        }
    }

    #region methods

    private async Task Initialize()
    {
        // Soft paywall gate: reading saved drills is part of the premium
        // gameplay surface.
        if (!_userSessionManager.HasValidSubscription())
        {
            // The subscription is checked again after the paywall closes, because the user may
            // have subscribed from it. If they still have no subscription, the page closes before
            // any data is read.
            await _paywallService.ShowPaywall(PaywallReason.CustomDrillsGated);
            if (!_userSessionManager.HasValidSubscription())
            {
                Close();
                return;
            }
        }

        try
        {
            IsLoading = true;
            LoadingMessage = "Loading your saved drills...";

            // Both tasks start before either is awaited, so the library load and the database read
            // overlap.
            var simLibraryTask = _simManager.GetSimLibraries();
            var configsTask = ReadSavedConfigsAsync();
            var result = await simLibraryTask;
            var configs = await configsTask;
            if (result.IsError)
            {
                // On a library error the configurations already read are discarded. The return
                // inside the try also skips the sync below, while the finally still clears
                // IsLoading.
                await _interactionService.AlertAsync("Error", result.Error?.Details ?? "Failed to load sim libraries", true);
                Close();
                return;
            }

            _simLibraries = [.. result.Value];
            await ApplySavedConfigs(configs);
        }
        finally
        {
            IsLoading = false;
        }

        // Always try a sync to pull remote-only drills — even when none are cached locally.
        _ = SyncSavedDrills();
    }

    private async Task<List<DrillConfiguration>> ReadSavedConfigsAsync()
    {
        // Each read uses a fresh context, and AsNoTracking returns detached entities. Later
        // deletes and removals therefore run in their own new contexts.
        using var db = await _dbContextFactory.CreateDbContextAsync();
        return await db.DrillConfigs.AsNoTracking().ToListAsync();
    }

    /// <summary>
    /// Resolves each config's library references against the freshly loaded
    /// sim library list and rebuilds the rows. Configurations whose library
    /// has been removed locally are deleted from the database.
    /// </summary>
    private async Task ApplySavedConfigs(List<DrillConfiguration> configs)
    {
        var playable = new List<DrillConfiguration>();
        var unplayable = new List<DrillConfiguration>();

        foreach (var config in configs)
        {
            // A config whose sims are stored in the cloud resolves against the loaded libraries
            // like any other. If none matches, it is skipped but kept, and only other configs
            // whose library is gone are deleted below.
            var library = _simLibraries.FirstOrDefault(candidate => candidate.Id == config.SimLibraryId);
            if (library == null)
            {
                if (config.SimStorageLocation != StorageLocation.Cloud)
                    unplayable.Add(config);
                continue;
            }

            config.SimLibrary = library;
            playable.Add(config);
        }

        // A context is opened only when something needs deleting, so a clean load costs one
        // database read.
        if (unplayable.Count > 0)
        {
            using var db = await _dbContextFactory.CreateDbContextAsync();
            db.DrillConfigs.RemoveRange(unplayable);
            await db.SaveChangesAsync();
        }

        RebuildRows(playable);
        // Refreshes in OnRoutePresented run only once this flag is set, so a later presentation
        // cannot reload before the first load completes.
        HasLoaded = true;
    }

    private async Task LoadSavedDrills()
    {
        var configs = await ReadSavedConfigsAsync();
        await ApplySavedConfigs(configs);
    }

    private void RebuildRows(IEnumerable<DrillConfiguration> configs)
    {
        // Selection is kept across rebuilds by configuration Id, because every rebuild creates new
        // row objects. A selected drill stays selected after a sync or refresh unless it was
        // deleted.
        var previousSelection = SavedDrills
            .Where(row => row.IsSelected)
            .Select(row => row.Configuration.Id)
            .ToHashSet();

        // The latest edit time is used, and CreatedOn is the fallback when UpdatedOn was never
        // set. A drill created long ago but edited recently therefore sorts above a newer drill
        // that was never edited.
        DateTime SavedOn(DrillConfiguration config)
            => config.UpdatedOn != default ? config.UpdatedOn : config.CreatedOn;

        SavedDrills.Clear();
        foreach (var config in configs.OrderByDescending(SavedOn))
        {
            SavedDrills.Add(new SavedDrillRowModel(config, ToggleDrillCommand, EditDrillCommand, DeleteDrillCommand)
            {
                IsSelected = previousSelection.Contains(config.Id),
            });
        }

        // These are computed properties without generated notifications, so they are raised by
        // hand after the collection changes.
        OnPropertyChanged(nameof(HasSavedDrills));
        OnPropertyChanged(nameof(SavedDrillCount));
        UpdateSelectedCount();
        ApplySearch();
    }

    private async Task SyncSavedDrills()
    {
        // _simLibraries is empty when the initial load failed or nothing was loaded, and then
        // syncing would only produce rows that all fail to resolve.
        if (_simLibraries.Count == 0)
            return;

        try
        {
            IsSyncing = true;
            await _configSyncService.SyncAsync();
            // After the sync the database is read again, so configurations that exist only
            // remotely appear as rows.
            await LoadSavedDrills();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to sync saved drill configurations");
        }
        finally
        {
            IsSyncing = false;
        }
    }

    #endregion

    #region commands

    [RelayCommand]
    private void BuildCustomDrill()
    {
        NavigationRequestMessage.CustomDrillBuilder().Send();
    }

    [RelayCommand]
    private void GoBack()
    {
        Messenger?.Send(NavigationRequestMessage.DrillsLanding);
    }

    #endregion

    #region menu commands

    [RelayCommand]
    private void EditDrill(SavedDrillRowModel row)
    {
        if (row == null) return;
        NavigationRequestMessage.CustomDrillBuilder(row.Configuration).Send();
    }

    #endregion

    #region selection commands

    private void ApplySearch()
    {
        // The current VisibleDrills is passed in as the preexisting collection to compare against.
        // HasNoSearchMatches is raised afterwards because it depends on the new value.
        VisibleDrills = SavedDrills
            .WhereMatchesTextSplitFilter(SearchText, (row, term) => row.MatchesSearchTerm(term))
            .ToNewObservableCollectionIfChangedFromPreexisting(VisibleDrills);
        OnPropertyChanged(nameof(HasNoSearchMatches));
    }

    partial void OnSearchTextChanged(string value)
    {
        ApplySearch();
    }

    [RelayCommand]
    private void ToggleDrill(SavedDrillRowModel row)
    {
        if (row == null) return;
        // The count is recomputed from every row rather than adjusted by one, so it always matches
        // the actual IsSelected flags.
        row.IsSelected = !row.IsSelected;
        UpdateSelectedCount();
    }

    [RelayCommand]
    private void ClearSelection()
    {
        foreach (var row in SavedDrills)
        {
            row.IsSelected = false;
        }

        UpdateSelectedCount();
    }

    private void UpdateSelectedCount()
    {
        SelectedCount = SavedDrills.Count(row => row.IsSelected);
    }

    #endregion

    #region play commands

    [RelayCommand(CanExecute = nameof(CanPlaySelected))]
    private async Task PlaySelected()
    {
        // The order follows SavedDrills, so configs[0] is the newest selected drill, not the first
        // one the user clicked.
        var configs = SavedDrills
            .Where(row => row.IsSelected)
            .Select(row => row.Configuration)
            .ToList();

        // A single selection takes the normal play path, which also stores the drill as the last
        // one played. A rotation does not update that setting.
        if (configs.Count == 1)
        {
            await PlayConfiguration(configs[0]);
            return;
        }

        // Every configuration is attached before anything is reported or sent. One missing pack
        // aborts the whole rotation with no analytics and no navigation.
        foreach (var config in configs)
        {
            if (!TryAttachPokerSims(config))
            {
                await _interactionService.AlertAsync("Error", $"The pack for '{config.Name}' is no longer available", true);
                return;
            }
        }

        // Analytics fire once per distinct library. For example, three selected drills from two
        // libraries produce two reports.
        foreach (var library in configs.Select(config => config.SimLibrary).DistinctBy(library => library.Id))
        {
            _analyticsReporter.ReportCustomDrillLaunched(library);
        }

        NavigationRequestMessage.DrillTable(new DrillTableRouteState
        {
            Configuration = configs[0],
            RotationConfigurations = configs,
            DrillType = DrillType.Normal,
        }).Send();
    }

    private bool CanPlaySelected() => HasSelection;

    /// <summary>
    /// Only the first id in PokerSimIds is resolved, and PokerSims is replaced by a one-element
    /// list. The library is looked up again here, so a library that disappeared after loading makes
    /// the call return false.
    /// </summary>
    private bool TryAttachPokerSims(DrillConfiguration config)
    {
        var library = _simLibraries.FirstOrDefault(candidate => candidate.Id == config.SimLibraryId);
        var pokerSim = library?.PokerSims.FirstOrDefault(sim => sim.Id == config.PokerSimIds.FirstOrDefault());
        if (library == null || pokerSim == null)
            return false;

        config.SimLibrary = library;
        config.PokerSims = [pokerSim];
        return true;
    }

    #endregion

    #region row commands

    private async Task PlayConfiguration(DrillConfiguration config)
    {
        if (!TryAttachPokerSims(config))
        {
            await _interactionService.AlertAsync("Error", "This drill's pack is no longer available", true);
            return;
        }

        // The configuration is saved as the last one played before navigation, so the setting is
        // stored even if the table page later fails.
        UserConfig.Settings.Drills.LastDrillConfigurationPlayed = config;
        await UserConfig.SaveSettings();

        // Emitted after attach so the library reflects the attached poker sims.
        _analyticsReporter.ReportCustomDrillLaunched(config.SimLibrary);

        NavigationRequestMessage.DrillTable(new DrillTableRouteState
        {
            Configuration = config,
            DrillType = DrillType.Normal,
        }).Send();
    }

    [RelayCommand]
    private async Task DeleteDrill(SavedDrillRowModel row)
    {
        var config = row?.Configuration;
        if (config == null) return;

        // The prompt's result is compared with Accepted, so any other outcome, including
        // dismissing the prompt, cancels the deletion.
        var deleteChoice = new PromptChoice("Delete", null, "Cancel");
        var result = await _interactionService.PromptAsync(
            deleteChoice,
            title: "Delete",
            message: $"Custom drill '{config.Name}' will be permanently removed");
        // Any result other than Accepted leaves the drill untouched.
        if (result != PromptResult.Accepted) return;

        // The database delete happens before the row is removed, so a failed save leaves the row
        // on screen.
        using var db = await _dbContextFactory.CreateDbContextAsync();
        db.DrillConfigs.Remove(config);
        await db.SaveChangesAsync();

        // The removed row may have been selected, so the selection count and the filtered list are
        // both recomputed after the deletion.
        SavedDrills.Remove(row);
        OnPropertyChanged(nameof(HasSavedDrills));
        OnPropertyChanged(nameof(SavedDrillCount));
        UpdateSelectedCount();
        ApplySearch();

        // Only configurations that have a server id are deleted remotely. That call is not
        // awaited, so its outcome does not affect the local deletion already done.
        if (config.ServerConfigId is Guid id)
            _ = _configSyncService.DeleteConfigurationFromCloudAsync(id);
    }

    #endregion
}

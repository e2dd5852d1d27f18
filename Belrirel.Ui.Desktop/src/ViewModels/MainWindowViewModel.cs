/*
 * Coordinates the main window by switching the active child view model between library selection,
 * settings, local sims and train overview, tracking the highlighted navigation section in
 * ActiveSection, and deciding when the login overlay covers the window. Navigation comes from the
 * button commands or from MainViewRequest messages on the weak-reference messenger, and child
 * close requests return through ViewModel_RequestClose so the section can fall back to home.
 * Authentication changes arrive as UserAuthChangedMessage or through the login view model's
 * success event, and they only toggle ShowLoginOverlay.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using Belrirel.Enums;
using Belrirel.Ui.Desktop.Auth;
using Belrirel.Ui.Desktop.Messages;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Belrirel.Ui.Desktop.ViewModels;

[ObservableRecipient]
public partial class MainWindowViewModel : ConductorOneActive, IRecipient<MainViewRequest>, IRecipient<UserAuthChangedMessage>
{

    /// <summary>
    /// Computed once, on first read, from the SemanticVersion assembly metadata entry; the fixed
    /// fallback is returned when that entry is missing or empty.
    /// </summary>
    private static readonly Lazy<string> _versionNumber = new Lazy<string>(() =>
     {
         string val = Assembly.GetExecutingAssembly().GetCustomAttributes<AssemblyMetadataAttribute>()
                         .FirstOrDefault(a => a.Key == "SemanticVersion")?.Value;
         if (val != null && !string.IsNullOrEmpty(val))
         {
             return val;
         }

         // fallback - useful for debug/development
         return $"2.3.0-unspecified";
     });

    public static string VersionNumber => _versionNumber.Value;


    private readonly SettingsViewModel _settingsVm;
    private readonly LibrarySelectionViewModel _libSelectionVm;
    private readonly UserSessionManager _userSessionManager;

    [ObservableProperty]
    private ObservableCollection<string> _selectedHands = new();

    [ObservableProperty]
    private string _activeSection = "";

    [ObservableProperty]
    private bool _showLoginOverlay;

    public LoginViewModel LoginVm { get; }

    private TrainOverviewViewModel _trainOverviewVm;

    private bool _libraryClickedHooked;

    /// <summary>
    /// Resolves every dependency from the global service provider and opens the home section.
    /// HomeBtnClick is not awaited, so library data may still be loading when the constructor
    /// returns.
    /// </summary>
    public MainWindowViewModel()
    {
        _settingsVm = Ioc.Default.GetRequiredService<SettingsViewModel>();
        _libSelectionVm = Ioc.Default.GetRequiredService<LibrarySelectionViewModel>();
        _userSessionManager = Ioc.Default.GetRequiredService<UserSessionManager>();
        LoginVm = Ioc.Default.GetRequiredService<LoginViewModel>();
        LoginVm.LoginSucceeded += OnLoginSucceeded;

        WeakReferenceMessenger.Default.Register<MainViewRequest>(this);
        WeakReferenceMessenger.Default.Register<UserAuthChangedMessage>(this);

        HomeBtnClick();
    }

    /// <summary>
    /// This constructor does not open the home section, so no child is active until a command or
    /// message activates one.
    /// </summary>
    public MainWindowViewModel(
        SettingsViewModel settingsVm,
        LibrarySelectionViewModel libSelectionVm,
        UserSessionManager userSessionManager,
        LoginViewModel loginVm)
    {
        _settingsVm = settingsVm;
        _libSelectionVm = libSelectionVm;
        _userSessionManager = userSessionManager;
        LoginVm = loginVm;
        LoginVm.LoginSucceeded += OnLoginSucceeded;

        WeakReferenceMessenger.Default.Register<MainViewRequest>(this);
        WeakReferenceMessenger.Default.Register<UserAuthChangedMessage>(this);
    }

    public void CheckAuthState()
    {
        // The overlay stays hidden only when the user is logged in and also holds a valid
        // subscription.
        if (!_userSessionManager.IsLoggedIn || !_userSessionManager.HasValidSubscription())
            ShowLoginOverlay = true;
        else
            ShowLoginOverlay = false;
    }

    private void OnLoginSucceeded(object sender, EventArgs e)
    {
        ShowLoginOverlay = false;
    }

    [RelayCommand]
    public async Task HomeBtnClick()
    {
        await _libSelectionVm.LoadData();
        ActivateItem(_libSelectionVm);
        ActiveSection = "home";

        // The handler is attached only on the first call. Without this flag, each return to home
        // would add another subscription, and one click would open several overviews.
        if (_libraryClickedHooked)
            return;
        _libraryClickedHooked = true;

        _libSelectionVm.LibraryClicked += async (s, e) =>
        {
            // On each library click, any previous overview is closed and a fresh one is resolved.
            // The new overview becomes active only if Initialize reports success for the clicked
            // library.
            _trainOverviewVm?.Close();
            _trainOverviewVm = Ioc.Default.GetRequiredService<TrainOverviewViewModel>();
            if (await _trainOverviewVm.Initialize(e))
            {
                ActivateItem(_trainOverviewVm);
            }

        };
    }

    [RelayCommand]
    public void SettingsBtnClick()
    {
        ActiveSection = "settings";
        ActivateItem(_settingsVm);
    }

    [RelayCommand]
    public async Task LocalSimsBtnClick()
    {
        var vm = Ioc.Default.GetRequiredService<LocalSimsLibraryViewModel>();
        await vm.LoadLibraries();
        ActivateItem(vm);
        ActiveSection = "localsims";
    }

    [RelayCommand]
    public void GoToKnowledgeBase()
    {
        var psi = new ProcessStartInfo
        {
            FileName = "https://trainer-help.example/knowledge-base/",
            UseShellExecute = true
        };
        Process.Start(psi);
    }

    [RelayCommand]
    public void OpenFeedback()
    {
        var psi = new ProcessStartInfo
        {
            FileName = "https://trainer-help.example/knowledge-base/belrirel-feedback/",
            UseShellExecute = true
        };
        Process.Start(psi);
    }

    [RelayCommand]
    public void GoBack()
    {

        // Leaving settings resets the highlighted section to home before the most recently opened
        // item is closed.
        if (ActiveSection == "settings")
            ActiveSection = "home";

        CloseLast();
    }

    public void Receive(MainViewRequest message)
    {
        // Open and Close are checked independently. An Open request activates the supplied view
        // model and changes the section only when the message carries a section name.
        if (message.RequestType is ViewModelRequestType.Open)
        {
            ActivateItem(message.ViewModel);
            if (message.ActiveSection is not null)
                ActiveSection = message.ActiveSection;
        }
        if (message.RequestType is ViewModelRequestType.Close)
            message.ViewModel.Close();
    }
    public override void ViewModel_RequestClose(object sender, EventArgs e)
    {
        base.ViewModel_RequestClose(sender, e);
        // After the base conductor handles the close, the section returns to home only if the
        // closing view model owns the highlighted section. For example, settings closing while
        // local sims is highlighted leaves the section unchanged.
        if (sender is SettingsViewModel && ActiveSection.Equals("settings", StringComparison.OrdinalIgnoreCase))
            ActiveSection = "home";
        if (sender is LocalSimsLibraryViewModel && ActiveSection.Equals("localsims", StringComparison.OrdinalIgnoreCase))
            ActiveSection = "home";
    }

    public void Receive(UserAuthChangedMessage message)
    {
        // Sign-out always shows the overlay, sign-in re-runs the login and subscription check, and
        // any other auth state leaves the overlay as it is.
        if (message.State == Supabase.Gotrue.Constants.AuthState.SignedOut)
        {
            ShowLoginOverlay = true;
        }
        else if (message.State == Supabase.Gotrue.Constants.AuthState.SignedIn)
        {
            CheckAuthState();
        }
    }
}

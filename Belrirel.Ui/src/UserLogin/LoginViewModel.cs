/*
 * Runs the login page. It checks and submits the email-and-password form, and runs Google, Apple,
 * anonymous and developer sign-in. Each successful sign-in ends in HandleLoginResult, which
 * reports analytics, links a store purchase restored earlier, saves the email field and closes the
 * page with a true result. The IsSigningIn* and IsRestoring flags notify the relevant commands'
 * CanExecute when they change, so a running flow disables the buttons that would start a competing
 * one. A purchase must be restored before login for the link step to run. A developer section
 * switches the API environment and writes the previous base URI back if settings or auth setup
 * fail.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls.Dialogs;
using Belrirel.Results;
using Belrirel.Ui.Features.UserLogin.Models;
using Belrirel.Ui.Features.UserLogin.Services;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Analytics;
using Belrirel.Ui.Shared.AppStore;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.Features;
using Belrirel.Ui.Shared.Launcher;
using Belrirel.Ui.Shared.PlayStore;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Shared.UserConfiguration.Configs;
using Belrirel.Ui.Utilities;
using Avalonia.Media.Imaging;
using Belrirel.Ui.Utilities.UserSessions;
using Microsoft.Extensions.Logging;
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading;
using System.Threading.Tasks;

namespace Belrirel.Ui.Features.UserLogin;

[PageRoute("login", typeof(RouteState), typeof(LoginView))]
public partial class LoginViewModel : RequestViewModelBase<bool>
{
    /// <summary>
    /// Set to true only after a successful login in HandleLoginResult. ProduceResult hands it back
    /// as the page's request result, so a page closed any other way yields false.
    /// </summary>
    private bool _result;

    private readonly ILoginService _loginService;
    private readonly ILogger<LoginViewModel> _logger;
    private readonly IInteractionService _interactionService;
    private readonly ILauncherService _launcherService;
    private readonly IIosPaymentService? _iosPaymentService;
    /// <summary>
    /// Set only by the internal constructor. While it is null, RestoreAndroidPurchases returns at
    /// once and the link step skips the Android branch.
    /// </summary>
    private readonly IAndroidPaymentService? _androidPaymentService;
    private readonly UserSessionManager _userSessionManager;
    private readonly IAnalyticsReporter _analyticsReporter;
    private readonly ClientSettingsService _clientSettingsService;
    private readonly ImageLoader _imageLoader;
    /// <summary>
    /// One token source for the view model's lifetime, shared by image loading, store restore and
    /// link calls, and environment switching.
    /// </summary>
    private CancellationTokenSource _cts = new CancellationTokenSource();

    [ObservableProperty] private string _message = "";
    [ObservableProperty] private bool _isLoggedIn;

    [ObservableProperty, EmailAddress]
    private string _email = "";

    [ObservableProperty]
    private string _emailError = "";

    [ObservableProperty]
    private string _password = "";

    [ObservableProperty]
    private string _passwordError = "";

    /// <summary>
    /// Each sign-in flag re-queries the CanExecute of every sign-in command when it flips, so
    /// CanSignIn disables the others while one flow runs. IsSigningIn is re-raised as well.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsSigningIn))]
    [NotifyCanExecuteChangedFor(nameof(ShowSolvovanLoginFormCommand))]
    [NotifyCanExecuteChangedFor(nameof(SignInWithSolvovanCommand))]
    [NotifyCanExecuteChangedFor(nameof(SignInWithGoogleCommand))]
    [NotifyCanExecuteChangedFor(nameof(SignInWithAppleCommand))]
    [NotifyCanExecuteChangedFor(nameof(SignInAnonCommand))]
    private bool _isSigningInWithGoogle = false;
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsSigningIn))]
    [NotifyCanExecuteChangedFor(nameof(ShowSolvovanLoginFormCommand))]
    [NotifyCanExecuteChangedFor(nameof(SignInWithSolvovanCommand))]
    [NotifyCanExecuteChangedFor(nameof(SignInWithGoogleCommand))]
    [NotifyCanExecuteChangedFor(nameof(SignInWithAppleCommand))]
    [NotifyCanExecuteChangedFor(nameof(SignInAnonCommand))]
    private bool _isSigningInWithApple = false;
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsSigningIn))]
    [NotifyCanExecuteChangedFor(nameof(ShowSolvovanLoginFormCommand))]
    [NotifyCanExecuteChangedFor(nameof(SignInWithSolvovanCommand))]
    [NotifyCanExecuteChangedFor(nameof(SignInWithGoogleCommand))]
    [NotifyCanExecuteChangedFor(nameof(SignInWithAppleCommand))]
    [NotifyCanExecuteChangedFor(nameof(SignInAnonCommand))]
    private bool _isSigningInAnonymously = false;

    /// <summary>
    /// True while any of the three flagged flows is active. The email form and developer sign-in
    /// set no flag of their own.
    /// </summary>
    public bool IsSigningIn => IsSigningInWithGoogle || IsSigningInWithApple || IsSigningInAnonymously;

    [ObservableProperty] private string _solvovanMessage = "";
    [ObservableProperty] private bool _allowsAnonymous = false;
    [ObservableProperty] private string? _restoreStatusMessage;
    /// <summary>
    /// While a restore runs, this disables the restore commands and every sign-in command through
    /// CanSignIn and CanRestorePurchases.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(RestoreIosPurchasesCommand))]
    [NotifyCanExecuteChangedFor(nameof(RestoreAndroidPurchasesCommand))]
    [NotifyCanExecuteChangedFor(nameof(ShowSolvovanLoginFormCommand))]
    [NotifyCanExecuteChangedFor(nameof(SignInWithSolvovanCommand))]
    [NotifyCanExecuteChangedFor(nameof(SignInWithGoogleCommand))]
    [NotifyCanExecuteChangedFor(nameof(SignInWithAppleCommand))]
    [NotifyCanExecuteChangedFor(nameof(SignInAnonCommand))]
    private bool _isRestoring = false;
    /// <summary>
    /// Once true, it stays true for this view model. The restore commands and the form button are
    /// disabled, and HandleLoginResult tries to link the purchase after login.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ShowSolvovanLoginFormCommand))]
    [NotifyCanExecuteChangedFor(nameof(RestoreIosPurchasesCommand))]
    [NotifyCanExecuteChangedFor(nameof(RestoreAndroidPurchasesCommand))]
    private bool _wasPurchaseRestored = false;
    [ObservableProperty] private bool _showSolvovanLogin = false;
    [ObservableProperty] private string _reasonTitle;
    [ObservableProperty] private string _reasonPitch;
    [NotifyPropertyChangedFor(nameof(TestimonialAuthorInitials))]
    [ObservableProperty] private string _testimonialAuthor = "Morgan Hale";
    [ObservableProperty] private string _testimonialQuote = "\"Best poker training tool I've used in a decade. Belrirel shows you exactly where you bleed chips.\"";

    [ObservableProperty]
    private string _testimonialAuthorImageUrl = "https://images.example/testimonials/author-001.png";
    [ObservableProperty]
    private Bitmap? _testimonialAuthorImage;

    /// <summary>
    /// Recomputed whenever TestimonialAuthor changes, because that field notifies this property.
    /// </summary>
    public string TestimonialAuthorInitials => GetInitials(TestimonialAuthor);

    [NotifyPropertyChangedFor(nameof(RatingSummary))]
    [ObservableProperty] private double _rating = 4.8;
    /// <summary>
    /// With Rating at 4.8, the format "0.0" yields "4.8 / 5" followed by the fixed tagline.
    /// </summary>
    public string RatingSummary => $"{Rating:0.0} / 5  ·  trusted by Solvovan Poker pros";
    [NotifyPropertyChangedFor(nameof(PasswordChar))]
    [NotifyPropertyChangedFor(nameof(PasswordSvgPath))]
    [ObservableProperty] private bool _isShowingPassword = false;
    public string PasswordSvgPath => IsShowingPassword ? "/Assets/Icons/eye.svg" : "/Assets/Icons/eye-off.svg";
    /// <summary>
    /// An empty mask character shows the typed text. The bullet masks it.
    /// </summary>
    public string PasswordChar => IsShowingPassword ? "" : "•";

    [ObservableProperty] private bool _showDevLogin = GlobalValues.EnableDeveloperLogin;

    /// <summary>
    /// Changes raise OnSelectedApiEnvironmentChanged, which starts a switch unless
    /// _suppressApiEnvironmentChange is set.
    /// </summary>
    [NotifyPropertyChangedFor(nameof(IsProductionApiActive))]
    [NotifyPropertyChangedFor(nameof(ShowDevCredentials))]
    [ObservableProperty] private ApiEnvironment _selectedApiEnvironment = ApiEnvironment.Production;
    [ObservableProperty] private bool _isSwitchingApiEnvironment;
    /// <summary>
    /// Raised around programmatic assignments of SelectedApiEnvironment so that the change hook
    /// does not start another switch.
    /// </summary>
    private bool _suppressApiEnvironmentChange;

    public ApiEnvironment[] AvailableApiEnvironments { get; } = Enum.GetValues<ApiEnvironment>();

    [EmailAddress]
    [ObservableProperty] private string _devEmail = "";
    [ObservableProperty] private string _devEmailError = "";
    [ObservableProperty] private string _devPassword = "";
    [ObservableProperty] private string _devPasswordError = "";
    [ObservableProperty] private string _devStatusMessage = "";

    public LoginViewModel(ILoginService loginService, ILogger<LoginViewModel> logger, IInteractionService interactionService, ILauncherService launcherService, IFeatureService featureService, UserSessionManager userSessionManager, IAnalyticsReporter analyticsReporter, ClientSettingsService clientSettingsService, ImageLoader imageLoader)
    {
        _loginService = loginService;
        _logger = logger;
        _interactionService = interactionService;
        _launcherService = launcherService;
        _userSessionManager = userSessionManager;
        _analyticsReporter = analyticsReporter;
        _clientSettingsService = clientSettingsService;
        _imageLoader = imageLoader;
        // The initial value comes from saved settings. Suppressing the hook keeps the constructor
        // from starting a switch to the environment that is already active.
        _suppressApiEnvironmentChange = true;
        SelectedApiEnvironment = ResolveCurrentApiEnvironment();
        _suppressApiEnvironmentChange = false;
        // A null saved email becomes an empty field.
        Email = UserConfig.Settings.LastEmailUsedForLogin ?? "";
        // Not awaited, because constructors can't await. The method catches its own exceptions,
        // and the bitmap arrives later through property notification.
        LoadTestimonialImageAsync();
    }

    private async Task LoadTestimonialImageAsync()
    {
        // A blank URL skips loading, so TestimonialAuthorImage stays null.
        if (string.IsNullOrWhiteSpace(TestimonialAuthorImageUrl)) return;

        try
        {
            // Task.Run moves the load off the calling thread. The property is assigned after the
            // await resumes.
            TestimonialAuthorImage = await Task.Run(() => _imageLoader.LoadImage(TestimonialAuthorImageUrl, _cts.Token), _cts.Token);
        }
        catch (OperationCanceledException)
        {
            // ignore
        }
        catch (Exception ex)
        {
            // A failed image load is only logged at information level and does not surface to the
            // user.
            _logger.LogInformation(ex, "Failed to load testimonial author image {Url}", TestimonialAuthorImageUrl);
        }
    }

    public bool IsProductionApiActive => SelectedApiEnvironment == ApiEnvironment.Production;
    public bool ShowDevCredentials => ShowDevLogin && !IsProductionApiActive;

    /// <summary>
    /// Adds the Android payment service on top of the public constructor, which sets everything
    /// else.
    /// </summary>
    internal LoginViewModel(ILoginService loginService, ILogger<LoginViewModel> logger, IInteractionService interactionService, ILauncherService launcherService, IFeatureService featureService, UserSessionManager userSessionManager, IAnalyticsReporter analyticsReporter, ClientSettingsService clientSettingsService, ImageLoader imageLoader, IAndroidPaymentService androidPaymentService) : this(loginService, logger, interactionService, launcherService, featureService, userSessionManager, analyticsReporter, clientSettingsService, imageLoader)
    {
        _androidPaymentService = androidPaymentService;
    }

    private bool CanSignIn()
    {
        // Blocks sign-in while a flagged sign-in or a purchase restore is running.
        return !IsSigningIn && !IsRestoring;
    }

    private bool CanShowSolvovanLoginForm()
    {
        // Also hides the form entry once a purchase has been restored.
        return !IsSigningIn && !WasPurchaseRestored && !IsRestoring;
    }

    [RelayCommand(CanExecute = nameof(CanShowSolvovanLoginForm))]
    private void ShowSolvovanLoginForm()
    {
        ShowSolvovanLogin = true;
    }

    [RelayCommand]
    private void CancelSolvovanLogin()
    {
        ShowSolvovanLogin = false;
        // Closing the form clears every error and status message, so reopening it starts blank.
        EmailError = "";
        PasswordError = "";
        SolvovanMessage = "";
        Message = "";
    }

    [RelayCommand(CanExecute = nameof(CanSignIn))]
    private async Task SignInWithSolvovan()
    {
        // Short-circuit order: if the email fails, ValidatePassword is not called, and
        // PasswordError keeps whatever it held before.
        if (!ValidateEmail(Email) || !ValidatePassword(Password)) return;

        SolvovanMessage = "";

        var result = await _loginService.SignInWithSolvovanAsync(Email, Password);

        // On success, a fresh success result is passed so that the shared path runs with the
        // method tag "email".
        await result.Match(success: async () =>
        {
            await HandleLoginResult(Result<LoginError>.Success(), "email");
        }, failure: error =>
        {
            IsLoggedIn = false;

            // Any other error kind leaves SolvovanMessage empty, because it was cleared before the
            // request.
            if (error.Kind == LoginErrorKind.InvalidCredentials)
            {
                SolvovanMessage = "Invalid email or password. Please try again.";
            }
            else if (error.Kind == LoginErrorKind.ServerError)
            {
                // A message supplied by the server takes precedence over the generic text.
                SolvovanMessage = error.ServerDisplayMessage ?? "Login server error. Please try again later.";
            }
            else if (error.Kind == LoginErrorKind.NoSubscriptionThroughSolvovan)
            {
                SolvovanMessage = "You do not have an active Belrirel subscription through Solvovan. Please go back and sign in with a Google or Apple account.";
            }

            return Task.CompletedTask;
        });
    }

    /// <summary>
    /// One static instance serves every check, because the attribute keeps no per-call state.
    /// </summary>
    private static readonly EmailAddressAttribute _emailValidator = new();

    private bool ValidateEmail(string? email)
    {
        // Cleared first so that a passing value removes an earlier error.
        EmailError = "";

        if (string.IsNullOrWhiteSpace(email))
        {
            EmailError = "Email is required";
            return false;
        }

        // Runs only on non-blank input, so blank input always gets the "required" message.
        if (!_emailValidator.IsValid(email))
        {
            EmailError = "Please enter a valid email address.";
            return false;
        }

        return true;
    }

    private bool ValidatePassword(string? password)
    {
        PasswordError = "";

        if (string.IsNullOrWhiteSpace(password))
        {
            PasswordError = "Password is required";
            return false;
        }

        // Length counts UTF-16 chars: "12345" fails and "123456" passes. Whitespace-only input was
        // already rejected above.
        if (password.Length < 6)
        {
            PasswordError = "Password must be at least 6 characters";
            return false;
        }

        return true;
    }

    [RelayCommand]
    private async Task LaunchSolvovanLostPasswordLink()
    {
        Uri lostPasswordLink = new Uri("https://solvovanpoker.com/wp-login.php?action=lostpassword");
        // Opens the fixed lost-password page through the platform launcher.
        await _launcherService.LaunchUriAsync(lostPasswordLink);
    }

    private static string GetInitials(string? name)
    {
        if (string.IsNullOrWhiteSpace(name))
        {
            return "";
        }
        // Empty entries are dropped, so repeated spaces don't create parts. "ab  cd ef" gives
        // three parts and "AE" (first and last). A single part "ab" gives "A".
        var parts = name.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        return parts.Length switch
        {
            0 => "",
            1 => parts[0].Substring(0, 1).ToUpperInvariant(),
            _ => $"{parts[0][0]}{parts[^1][0]}".ToUpperInvariant()
        };
    }

    /// <summary>
    /// Non-null only while a Google sign-in is running, which lets CancelGoogleSignIn reach it.
    /// </summary>
    private CancellationTokenSource? _googleSignInCts;

    [RelayCommand(CanExecute = nameof(CanSignIn))]
    private async Task SignInWithGoogle()
    {
        IsSigningInWithGoogle = true;
        Message = "";

        _googleSignInCts = new CancellationTokenSource();
        try
        {
            // The service receives a 90-second limit together with the cancel token.
            var result = await _loginService.SignInWithGoogleAsync(TimeSpan.FromSeconds(90), _googleSignInCts.Token);
            // If cancellation was requested but the service still returned normally, the result is
            // dropped and no login is handled.
            if (!_googleSignInCts.Token.IsCancellationRequested)
            {
                await HandleLoginResult(result, "google");
            }
        }
        catch (OperationCanceledException)
        {
            // A cancelled sign-in ends quietly, with no error text.
            Message = "";
        }
        finally
        {
            IsSigningInWithGoogle = false;
            // Disposed and nulled in every path, so a later cancel request finds null and does
            // nothing.
            _googleSignInCts?.Dispose();
            _googleSignInCts = null;
        }
    }

    [RelayCommand]
    private void CancelGoogleSignIn()
    {
        // Does nothing if no Google sign-in is running.
        _googleSignInCts?.Cancel();
        Message = "";
    }

    private CancellationTokenSource? _appleSignInCts;

    [RelayCommand(CanExecute = nameof(CanSignIn))]
    private async Task SignInWithApple()
    {
        // Same flow as Google sign-in, with its own token source and flag.
        IsSigningInWithApple = true;
        Message = "";

        _appleSignInCts = new CancellationTokenSource();
        try
        {
            // The 90-second limit and cancel token follow the Google flow.
            var result = await _loginService.SignInWithAppleAsync(TimeSpan.FromSeconds(90), _appleSignInCts.Token);
            // A result that arrives after cancellation is ignored.
            if (!_appleSignInCts.Token.IsCancellationRequested)
            {
                await HandleLoginResult(result, "apple");
            }
        }
        catch (OperationCanceledException)
        {
            Message = "";
        }
        finally
        {
            IsSigningInWithApple = false;
            // Cleared in every path so that CancelAppleSignIn becomes a no-op.
            _appleSignInCts?.Dispose();
            _appleSignInCts = null;
        }
    }

    [RelayCommand]
    private void CancelAppleSignIn()
    {
        // Does nothing if no Apple sign-in is running.
        _appleSignInCts?.Cancel();
        Message = "";
    }

    [RelayCommand(CanExecute = nameof(CanSignIn))]
    private async Task SignInAnon()
    {
        IsSigningInAnonymously = true;

        // There is no cancel token or timeout here; the command waits for the service to finish.
        var result = await _loginService.SignInAnonymouslyAsync();
        await HandleLoginResult(result, "anonymous");

        // Cleared only after HandleLoginResult returns, which may already have closed the page.
        IsSigningInAnonymously = false;
    }

    /// <summary>
    /// The one handler for each sign-in outcome. Errors set the message and stop. Success reports
    /// analytics, links a restored purchase if there is one, saves the email field, sets the page
    /// result to true and closes the page.
    /// </summary>
    private async Task HandleLoginResult(Result<LoginError> result, string authMethod = "unknown")
    {
        if (result.IsError)
        {
            IsLoggedIn = false;
            // A sign-in the user cancelled shows no error. Every other error kind shows the same
            // generic text.
            Message = result.Error.Kind == LoginErrorKind.UserCancelled
                ? ""
                : "Could not log in. Please check login information and try again.";
            return;
        }

        IsLoggedIn = true;
        Message = "";
        _analyticsReporter.ReportLoginSuccess(authMethod);

        // Linking is tried only after a restore earlier on this page. A link failure only changes
        // the messages; the login still completes and the page closes.
        if (WasPurchaseRestored)
        {
            RestoreStatusMessage = "Linking subscription to account...";

            if (_iosPaymentService is not null)
            {
                // The outer await gets the link result. Match then returns a task that runs the
                // chosen branch, and that task is awaited too.
                await (await _iosPaymentService.LinkSubscription(_userSessionManager.Jwt, _cts.Token)).Match(
                    async () =>
                    {
                        // Refreshes the session token after the subscription is linked to the
                        // account.
                        await _userSessionManager.RefreshToken();
                        RestoreStatusMessage = "Subscription successfully linked!";
                    },
                    async error =>
                    {
                        var message = error.GetUserMessage();
                        RestoreStatusMessage = message;

                        // Errors that flag SettlesPurchase raise an informational alert. Other
                        // errors only show an inline message prefixed with the login success.
                        if (error.SettlesPurchase)
                        {
                            Message = message;
                            await _interactionService.AlertAsync(
                                "Subscription not linked", message, isError: false, default(RequestPriority));
                        }
                        else
                        {
                            Message = "Login successful but could not link subscription: " + message;
                        }
                    });
            }
            else if (_androidPaymentService is not null)
            {
                // Same pattern as iOS, run only when no iOS service is present.
                await (await _androidPaymentService.LinkSubscription(_userSessionManager.Jwt, _cts.Token)).Match(
                    async () =>
                    {
                        await _userSessionManager.RefreshToken();
                        RestoreStatusMessage = "Subscription successfully linked!";
                    },
                    async error =>
                    {
                        var message = error.GetUserMessage();
                        RestoreStatusMessage = message;

                        // Only a purchase owned by another account raises the alert. Every other
                        // kind just sets the message.
                        if (error.Kind is global::Belrirel.Ui.Shared.PlayStore.Errors.AndroidLinkSubscriptionErrorKind.OwnershipConflict)
                        {
                            Message = message;
                            await _interactionService.AlertAsync(
                                "Subscription not linked", message, isError: false, default(RequestPriority));
                        }
                        else
                        {
                            Message = "Login successful but could not link subscription: " + message;
                        }
                    });
            }
        }

        // Email holds the form field whatever method was used, so Google, Apple, anonymous and
        // developer logins save whatever the field contains.
        UserConfig.Settings.LastEmailUsedForLogin = Email;
        UserConfig.SaveSettings();

        // Must be set before TryClose, since closing produces the result through ProduceResult.
        _result = true;

        await TryClose();
    }

    private bool CanRestorePurchases()
    {
        // A restore may run only once per view model and never alongside another.
        return !IsRestoring && !WasPurchaseRestored;
    }

    [RelayCommand(CanExecute = nameof(CanRestorePurchases))]
    private async Task RestoreIosPurchases()
    {
        // Without an iOS payment service the command is a no-op and the flags stay unchanged.
        if (_iosPaymentService is null)
            return;

        IsRestoring = true;
        RestoreStatusMessage = "Restoring purchases...";

        (await _iosPaymentService.RestorePurchase(_cts.Token)).Match(
            validationResponse =>
            {
                // Only a valid validation enables linking. An invalid one with an expiration date
                // means it has lapsed; one without a date means nothing was found.
                if (validationResponse.IsValid)
                {
                    RestoreStatusMessage = "Purchase restored! Log in to link your account.";
                    WasPurchaseRestored = true;
                }
                else
                {
                    RestoreStatusMessage = validationResponse.ExpirationDate.HasValue
                        ? "Your subscription expired. Log in to continue."
                        : "No active purchases found to restore.";
                }
            },
            error =>
            {
                RestoreStatusMessage = error.GetUserMessage();
            });

        // Reset after Match's synchronous handlers run. Because this follows the awaited call, a
        // thrown error would leave the flag set.
        IsRestoring = false;
    }

    [RelayCommand(CanExecute = nameof(CanRestorePurchases))]
    private async Task RestoreAndroidPurchases()
    {
        // Without an Android payment service the command returns before changing any state.
        if (_androidPaymentService is null)
            return;

        IsRestoring = true;
        RestoreStatusMessage = "Restoring purchases...";

        (await _androidPaymentService.RestorePurchase(_cts.Token)).Match(
            validationResponse =>
            {
                if (validationResponse.IsValid)
                {
                    RestoreStatusMessage = "Purchase restored! Log in to link your account.";
                    WasPurchaseRestored = true;
                }
                else
                {
                    // Same outcome rules as iOS, read from ExpiresAt instead of ExpirationDate.
                    RestoreStatusMessage = validationResponse.ExpiresAt.HasValue
                        ? "Your subscription expired. Log in to continue."
                        : "No active purchases found to restore.";
                }
            },
            error =>
            {
                RestoreStatusMessage = error.GetUserMessage();
            });

        // Re-enables the sign-in and restore commands, unless WasPurchaseRestored now disables
        // restore.
        IsRestoring = false;
    }

    [RelayCommand]
    private void ToggleShowPassword()
    {
        IsShowingPassword = !IsShowingPassword;
    }

    private ApiEnvironment ResolveCurrentApiEnvironment()
    {
        // Without developer login the in-memory base URI is forced to production, but it is not
        // saved here. Any stored staging or local URI is overridden.
        if (!ShowDevLogin)
        {
            UserConfig.Settings.Server.BaseUri = ServerSettings.ProductionUri;
            return ApiEnvironment.Production;
        }

        var baseUri = UserConfig.Settings.Server.BaseUri;

        // Exact URI equality: a base URI that matches neither staging nor local maps to
        // Production.
        if (baseUri == ServerSettings.StagingUri)
        {
            return ApiEnvironment.Staging;
        }

        if (baseUri == ServerSettings.LocalUri)
        {
            return ApiEnvironment.Local;
        }

        return ApiEnvironment.Production;
    }

    private static Uri EndpointFor(ApiEnvironment environment)
    {
        // Production and any value not listed map to the production URI.
        return environment switch
        {
            ApiEnvironment.Staging => ServerSettings.StagingUri,
            ApiEnvironment.Local => ServerSettings.LocalUri,
            _ => ServerSettings.ProductionUri,
        };
    }

    /// <summary>
    /// Saves the new base URI, fetches client settings from it, then reinitializes auth with the
    /// returned Supabase URL and key. Either failure writes back the previous URI and selection.
    /// </summary>
    private async Task SwitchApiEnvironmentAsync(ApiEnvironment oldValue, ApiEnvironment newValue)
    {
        DevStatusMessage = "";

        var endpoint = EndpointFor(newValue);
        // Already on that endpoint, for example after a revert or a repeated selection: nothing to
        // do.
        if (endpoint == UserConfig.Settings.Server.BaseUri)
        {
            return;
        }

        var previousBaseUri = UserConfig.Settings.Server.BaseUri;

        IsSwitchingApiEnvironment = true;
        try
        {
            // Saved before the fetch, which is why each failure path must write the previous URI
            // back.
            UserConfig.Settings.Server.BaseUri = endpoint;
            await UserConfig.SaveSettings(_cts.Token);

            var settingsResult = await _clientSettingsService.FetchSettingsAsync(_cts.Token);
            if (settingsResult.IsError)
            {
                await RevertApiEnvironmentAsync(previousBaseUri, oldValue);
                DevStatusMessage = $"Could not reach the {newValue} API. Reverted to {oldValue}.";
                return;
            }

            var settings = settingsResult.Value;

            // A reachable API is not enough. The session must also reinitialize against the new
            // auth endpoint.
            var refreshResult = await _userSessionManager.SwitchSupabaseEnvironment(
                settings.SupabaseUrl,
                settings.SupabaseAnonKey,
                _cts.Token);

            if (refreshResult.IsError)
            {
                await RevertApiEnvironmentAsync(previousBaseUri, oldValue);
                DevStatusMessage = $"Reached the {newValue} API but failed to reinitialize auth. Reverted to {oldValue}.";
                return;
            }

            // The active settings are replaced only after both steps succeed.
            _clientSettingsService.Current = settings;
            DevStatusMessage = $"Now targeting {newValue} ({endpoint}).";
        }
        finally
        {
            // Cleared on every exit, including the early returns after a revert.
            IsSwitchingApiEnvironment = false;
        }
    }

    /// <summary>
    /// Restores both the saved URI and the visible selection.
    /// </summary>
    private async Task RevertApiEnvironmentAsync(Uri previousBaseUri, ApiEnvironment previousEnvironment)
    {
        UserConfig.Settings.Server.BaseUri = previousBaseUri;
        await UserConfig.SaveSettings(_cts.Token);

        // Suppressed so that resetting the selection does not start a switch back.
        _suppressApiEnvironmentChange = true;
        SelectedApiEnvironment = previousEnvironment;
        _suppressApiEnvironmentChange = false;
    }

    /// <summary>
    /// Raised by the toolkit after SelectedApiEnvironment changes, with the old and new values.
    /// </summary>
    partial void OnSelectedApiEnvironmentChanged(ApiEnvironment oldValue, ApiEnvironment newValue)
    {
        if (_suppressApiEnvironmentChange)
        {
            return;
        }

        try
        {
            // The hook is synchronous, so the switch is started and its task discarded.
            _ = SwitchApiEnvironmentAsync(oldValue, newValue);
        }
        catch (Exception ex)
        {
            DevStatusMessage = "Unexpected error switching environment: " + ex.Message;
        }
    }

    [RelayCommand(CanExecute = nameof(CanSignIn))]
    private async Task SignInWithDevCredentials()
    {
        DevStatusMessage = "";

        // Goes straight to the session manager and bypasses the login service.
        var result = await _userSessionManager.Login(DevEmail, DevPassword);

        if (result.IsError)
        {
            IsLoggedIn = false;
            // Any error shows the same credentials message in the developer section.
            DevStatusMessage = "Invalid email or password. Please try again.";
            return;
        }

        // A success joins the shared path with the method tag "dev", so analytics, purchase
        // linking and closing all apply.
        await HandleLoginResult(Result<LoginError>.Success(), authMethod: "dev");
    }

    public override bool ProduceResult()
    {
        // Read when the page closes. It is true only if HandleLoginResult reached success.
        return _result;
    }
}

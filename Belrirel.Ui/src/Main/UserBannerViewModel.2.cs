/*
 * Drives the user banner. Initialize reads the persisted authentication session to show a name and
 * avatar at once, then asks the tier service for fresh identity data in the background. Avatar
 * bitmaps come from a shared cache or are downloaded off the UI thread through an authenticated
 * HttpClient, and changes to bound properties are posted back to the UI dispatcher. Pro and Max
 * badges are computed from the tier service's current level and re-announced whenever the display
 * name changes. Each avatar URL change is pushed to an optional callback so another view can
 * mirror it.
 */
using System.Net.Http;
using Avalonia.Media.Imaging;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.Api.Contracts.Billing.Enums;
using Belrirel.Ui.Features.Settings;
using Belrirel.Ui.Infrastructure.Api;
using Belrirel.Ui.Infrastructure.Api.Validation;
using Belrirel.Ui.Infrastructure.Authentication;
using Belrirel.Ui.Infrastructure.OpenTelemetry;
using Belrirel.Ui.Presentation.Settings;
using Belrirel.Ui.Presentation.Ui;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.Main;

public sealed partial class UserBannerViewModel : ObservableObject, IDisposable
{
    private readonly HttpClient? _avatarHttpClient;
    private readonly IUserTierService? _userTierService;
    private readonly ILogger<UserBannerViewModel> _logger;
    private readonly Action? _onGoToSettings;
    private readonly Action<string?>? _onAvatarUrlAvailable;
    /// <summary>
    /// Last avatar URL reported; RefreshMeAsync compares against it, so an unchanged URL is neither
    /// reported again nor downloaded again.
    /// </summary>
    private string? _cachedAvatarUrl;

    /// <summary>
    /// Lightweight constructor with no tier service and no HTTP client: badges fall back to the
    /// Free level, the identity refresh returns at once, and an avatar shows only if it is already
    /// cached.
    /// </summary>
    public UserBannerViewModel(ILogger<UserBannerViewModel> logger, Action? onGoToSettings = null, Action<string?>? onAvatarUrlAvailable = null)
    {
        _logger = logger ?? BelrirelLogger.Create<UserBannerViewModel>();
        _onGoToSettings = onGoToSettings;
        _onAvatarUrlAvailable = onAvatarUrlAvailable;
    }

    public UserBannerViewModel(
        BelrirelApiClientFactory apiClientFactory,
        IUserTierService userTierService,
        ILogger<UserBannerViewModel> logger,
        Action? onGoToSettings = null,
        Action<string?>? onAvatarUrlAvailable = null)
    {
        _logger = logger ?? BelrirelLogger.Create<UserBannerViewModel>();
        _onGoToSettings = onGoToSettings;
        _onAvatarUrlAvailable = onAvatarUrlAvailable;
        _userTierService = userTierService;

        // The authenticated handler is outermost and passes requests to the resilience handler;
        // disposeHandler true means disposing the client in Dispose also releases this chain.
        var avatarHandler = new BelrirelAuthenticatedHttpMessageHandler(
            new NetworkResilienceHttpMessageHandler(
                httpRetryLogger: null,
                circuitBreakerLogger: null));
        _avatarHttpClient = new HttpClient(avatarHandler, disposeHandler: true);
    }

    [ObservableProperty]
    private Bitmap? _avatar;

    [ObservableProperty]
    private string _displayName = "Guest";

    /// <summary>
    /// Max also counts as Pro, so a Max user sees both badges; without a tier service the level
    /// defaults to Free and neither badge shows.
    /// </summary>
    public bool ShowProBadge => IsProTier(_userTierService?.CurrentTierLevel ?? UserTierLevel.Free);
    public bool ShowMaxBadge => _userTierService?.CurrentTierLevel == UserTierLevel.Max;

    public void Initialize()
    {
        // Stays null if reading the persisted session throws, which sends the banner down the
        // guest path below.
        AuthenticationSession? session = null;
        try
        {
            // A short-lived persisted manager is created only to read the stored session, and it
            // is disposed at the end of the try block.
            using var manager = AuthenticationSessionManager.CreatePersisted(
                BelrirelLogger.GetLoggerFactory().CreateLogger<AuthenticationSessionManager>(),
                DesktopAuthenticationStateStore.CreateDefault(
                    BelrirelLogger.GetLoggerFactory().CreateLogger<DesktopAuthenticationStateStore>()));

            session = manager.CurrentSession;
        }
        catch (Exception exception)
        {
            _logger.LogWarning(
                exception,
                "Failed to read persisted user banner session. FailureCategory={FailureCategory}.",
                BelrirelTelemetry.UnexpectedException);
        }

        // The guest path still notifies the callback with a null URL, so listeners clear any
        // avatar they were showing.
        if (session is null)
        {
            DisplayName = "Guest";
            _cachedAvatarUrl = null;
            NotifyAvatarAvailability();
            return;
        }

        DisplayName = ResolveDisplayName(session);
        _cachedAvatarUrl = ResolveAvatarUrl(session);
        NotifyAvatarAvailability();

        // The avatar load and the identity refresh both run unawaited; Initialize returns as soon
        // as the stored session values are applied.
        if (!string.IsNullOrEmpty(_cachedAvatarUrl))
        {
            _ = LoadAvatarAsync(_cachedAvatarUrl);
        }

        _ = RefreshMeAsync();
    }

    public void Dispose() => _avatarHttpClient?.Dispose();

    /// <summary>
    /// Callback failures are logged and swallowed, so a throwing listener cannot break Initialize
    /// or the refresh.
    /// </summary>
    private void NotifyAvatarAvailability()
    {
        try
        {
            _onAvatarUrlAvailable?.Invoke(_cachedAvatarUrl);
        }
        catch (Exception exception)
        {
            _logger.LogWarning(
                exception,
                "Failed to propagate the authenticated avatar url to the settings banner. FailureCategory={FailureCategory}.",
                BelrirelTelemetry.UnexpectedException);
        }
    }

    /// <summary>
    /// A display name change is what re-announces the tier badges; the badges have no change source
    /// of their own in this class.
    /// </summary>
    partial void OnDisplayNameChanged(string value) => RefreshTierBadges();

    [RelayCommand]
    private void GoToSettings() => _onGoToSettings?.Invoke();

    /// <summary>
    /// A cache hit skips the network entirely. A miss downloads the whole body into memory, decodes
    /// it, and stores the bitmap under its URL for later calls.
    /// </summary>
    private async Task LoadAvatarAsync(string url)
    {
        Bitmap? bitmap;
        if (MainShellUiState.AvatarImageCache.TryGet(url, out var cached))
        {
            bitmap = cached;
        }
        else
        {
            var client = _avatarHttpClient;
            if (client is null)
            {
                return;
            }

            // Download and decode run on a thread-pool task so the UI thread is not blocked;
            // exceptions here fault the discarded task.
            bitmap = await System.Threading.Tasks.Task.Run(async () =>
            {
                using var stream = await client.GetStreamAsync(url).ConfigureAwait(false);
                using var ms = new MemoryStream();
                await stream.CopyToAsync(ms).ConfigureAwait(false);
                // The rewind is required because CopyToAsync leaves the position at the end, and
                // Bitmap reads from the current position.
                ms.Position = 0;
                var result = new Bitmap(ms);
                MainShellUiState.AvatarImageCache.Add(url, result);
                return result;
            }).ConfigureAwait(false);
        }

        // Avatar is a bound property, so the assignment is posted to the UI thread whichever
        // thread resumed here.
        Avalonia.Threading.Dispatcher.UIThread.Post(() => Avatar = bitmap);
    }

    private async Task RefreshMeAsync()
    {
        if (_userTierService is null)
        {
            return;
        }

        try
        {
            // ConfigureAwait(false) lets the continuation run off the UI thread, which is why the
            // bound properties below are set through a dispatcher post.
            var me = await _userTierService.GetCurrentUserAsync().ConfigureAwait(false);

            if (me is not null)
            {
                Avalonia.Threading.Dispatcher.UIThread.Post(() =>
                {
                    // Falls back to the email when the server's display name is blank or
                    // whitespace.
                    DisplayName = !string.IsNullOrWhiteSpace(me.DisplayName) ? me.DisplayName! : me.Email;
                    OnPropertyChanged(nameof(ShowProBadge));
                    OnPropertyChanged(nameof(ShowMaxBadge));
                });

                // Only a non-empty URL that differs from the cached one triggers a new
                // notification and download; an empty or missing URL keeps the current avatar.
                if (me.AvatarUrl is { Length: > 0 } url && url != _cachedAvatarUrl)
                {
                    _cachedAvatarUrl = url;
                    NotifyAvatarAvailability();
                    _ = LoadAvatarAsync(url);
                }
            }
        }
        catch (Exception exception)
        {
            _logger.LogWarning(
                exception,
                "User banner identity refresh failed. FailureCategory={FailureCategory}.",
                BelrirelTelemetry.UnexpectedException);
        }
    }

    /// <summary>
    /// Order of preference: trimmed display name, then trimmed email, then the fixed text "Account"
    /// when both are blank.
    /// </summary>
    private static string ResolveDisplayName(AuthenticationSession session)
    {
        if (!string.IsNullOrWhiteSpace(session.UserProfile.DisplayName))
        {
            return session.UserProfile.DisplayName.Trim();
        }

        if (!string.IsNullOrWhiteSpace(session.UserProfile.Email))
        {
            return session.UserProfile.Email.Trim();
        }

        return "Account";
    }

    /// <summary>
    /// The profile URL wins; otherwise the session's Me payload is tried, and the result is null
    /// when both are absent.
    /// </summary>
    private static string? ResolveAvatarUrl(AuthenticationSession session)
    {
        if (!string.IsNullOrWhiteSpace(session.UserProfile.AvatarUrl))
        {
            return session.UserProfile.AvatarUrl;
        }

        return session.Me?.AvatarUrl;
    }

    private static bool IsProTier(UserTierLevel tier) =>
        tier is UserTierLevel.Pro or UserTierLevel.Max;

    private void RefreshTierBadges()
    {
        // Raises the badge notifications inline when already on the UI thread and posts them
        // otherwise, because bindings must be updated on that thread.
        if (Avalonia.Threading.Dispatcher.UIThread.CheckAccess())
        {
            OnPropertyChanged(nameof(ShowProBadge));
            OnPropertyChanged(nameof(ShowMaxBadge));
        }
        else
        {
            Avalonia.Threading.Dispatcher.UIThread.Post(() =>
            {
                OnPropertyChanged(nameof(ShowProBadge));
                OnPropertyChanged(nameof(ShowMaxBadge));
            });
        }
    }
}

/*
 * Backs the paywall setup step. OpenStripeCheckoutAsync checks the stored session, asks the API
 * for a checkout session and opens its redirect URL in the browser; it marks a pending checkout
 * authentication flow, which every failure path clears. HandleSuccessfulPurchaseAsync waits, asks
 * the server to synchronize the purchase, refreshes subscription access through the tier service,
 * stores it on the session, and records analytics before moving to the next step. The free tier
 * path simply moves on. Back navigation is blocked while the checkout shown is a gift purchase.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.Api.Contracts.Account.Models;
using Belrirel.Ui.Features.Account;
using Belrirel.Ui.Infrastructure.Api;
using Belrirel.Ui.Infrastructure.Api.Operations.Account;
using Belrirel.Ui.Infrastructure.Api.Operations.Onboarding.Services;
using Belrirel.Ui.Infrastructure.Authentication;
using Belrirel.Ui.Infrastructure.OpenTelemetry;
using Belrirel.Ui.Presentation.Ui;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.Paywall;

/// <summary>
/// Represents the paywall ViewModel.
/// </summary>
public sealed partial class PaywallViewModel : ObservableObject, ISetupStepViewModel
{
    // ==============================================================================
    // Dependencies
    // ==============================================================================

    /// <summary>
    /// Manages authentication state and session persistence.
    /// </summary>
    private readonly IAuthenticationSessionManager _authenticationSessionManager;

    /// <summary>
    /// Lets the paywall verify or finalize authentication after the browser purchase checkout completes.
    /// </summary>
    private readonly IDesktopAuthenticationCoordinator? _desktopAuthenticationCoordinator;

    /// <summary>
    /// Provides logging operations for paywall.
    /// </summary>
    private readonly ILogger<PaywallViewModel> _logger;

    /// <summary>
    /// Handles API requests for the paywall.
    /// </summary>
    private readonly IBelrirelApiClientFacade? _belrirelApiClientFacade;

    /// <summary>
    /// Clears cached operation responses tied to the session prerequisites item state.
    /// </summary>
    private readonly IOperationResponseCacheInvalidator? _operationResponseCacheInvalidator;

    /// <summary>
    /// Manages the user tier service.
    /// </summary>
    private readonly IUserTierService? _userTierService;

    /// <summary>
    /// Stores the go next step.
    /// </summary>
    private readonly Action _goNextStep;

    /// <summary>
    /// Stores the go back step.
    /// </summary>
    private readonly Action _goBackStep;

    /// <summary>
    /// Initializes a new instance of the <see cref="PaywallViewModel"/> class.
    /// </summary>
    private PaywallViewModel()
        : this(
            () => { },
            () => { },
            null,
            null,
            null,
            null,
            null,
            null
            )
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PaywallViewModel"/> class.
    /// </summary>
    public PaywallViewModel(
        Action goNextStep,
        Action goBackStep,
        IAuthenticationSessionManager? authenticationSessionManager,
        ILogger<PaywallViewModel>? logger,
        BelrirelApiClientFactory belrirelApiClient,
        IUserTierService userTierService,
        IOperationResponseCacheInvalidator? operationResponseCacheInvalidator = null,
        IDesktopAuthenticationCoordinator? desktopAuthenticationCoordinator = null
        )
    {
        _goNextStep = goNextStep;
        _goBackStep = goBackStep;
        // A null session manager or logger throws ArgumentNullException here; the API client and
        // tier service are stored even when null and are checked before use.
        _authenticationSessionManager = authenticationSessionManager ?? throw new ArgumentNullException(nameof(authenticationSessionManager));
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        _belrirelApiClientFacade = belrirelApiClient;
        _userTierService = userTierService;
        _operationResponseCacheInvalidator = operationResponseCacheInvalidator;
        _desktopAuthenticationCoordinator = desktopAuthenticationCoordinator;
    }

    public bool AllowsBackNavigation => !IsGiftRecipient;

    /// <summary>
    /// True when the checkout being displayed is a gift (One-Time) purchase. Back navigation is locked
    /// while it is set.
    /// </summary>
    [ObservableProperty]
    private bool _isGiftRecipient;

    // ==============================================================================
    // Paywall Properties
    // ==============================================================================

    /// <summary>
    /// Manages the is plan change session.
    /// </summary>
    [ObservableProperty]
    private bool _isPlanChangeSession;

    /// <summary>
    /// Manages the plan change information.
    /// </summary>
    [ObservableProperty]
    private string _planChangeInformation = "Changing plans now will update your billing. The new plan will take effect at the start of your next billing cycle.";

    // ==============================================================================
    // Paywall Methods
    // ==============================================================================

    /// <summary>
    /// Handles successful purchase and continues the onboarding flow.
    /// </summary>
    private async Task<bool> HandleSuccessfulPurchaseAsync(string sourcePlatform, bool navigateNext = true)
    {
        // Starts true and flips only when the tier refresh returns no access; that decides whether
        // the session is restored below.
        var userTierServiceSynced = true;

        try
        {
            var storedSession = _authenticationSessionManager.CurrentSession;

            // Without a session nothing is synchronized and false is returned, so the flow does
            // not advance.
            if (storedSession is null)
            {
                _logger.LogError(
                    "Unable to synchronize paywall purchase completion because no authentication session was available in memory or secure storage.");
                return false;
            }

            // Read up front only for the presence check below; neither value is sent directly.
            var accessToken = storedSession.AccessToken;
            var userId = storedSession.UserProfile.UserId;

            // Fixed five-second pause before the first server call.
            await Task.Delay(5000);

            if (_belrirelApiClientFacade is not null)
            {
                // Sync failures are logged at debug level and ignored; the local subscription
                // refresh below still runs.
                try
                {
                    await _belrirelApiClientFacade.SynchronizePurchaseCompletionAsync(new PurchaseCompletionRequest
                    {
                        SourcePlatform = sourcePlatform
                    });
                }
                catch (Exception exception)
                {
                    _logger.LogDebug(exception, "Non-fatal: purchase completion sync request failed; continuing with local subscription refresh.");
                }
            }
            else
            {
                _logger.LogWarning("Purchase completion synchronization was skipped because the Belrirel API client was not available.");
            }

            // The refresh runs only with a tier service and a non-blank access token and user id;
            // otherwise a warning is logged and the flow continues to analytics and navigation.
            if (_userTierService is not null &&
                !string.IsNullOrWhiteSpace(accessToken) &&
                !string.IsNullOrWhiteSpace(userId))
            {
                var subscriptionAccess = await _userTierService.RefreshSubscriptionAccessAsync();

                if (subscriptionAccess is null)
                {
                    _logger.LogWarning(
                        "Paywall purchase completion could not confirm desktop subscription access after checkout.");
                    userTierServiceSynced = false;
                }

                // Called even when the refresh returned null, so the session is updated with
                // whatever the refresh produced.
                await _authenticationSessionManager.UpdateSubscriptionContractAsync(subscriptionAccess, null);

                // Session restore is a fallback used only when the refresh could not confirm
                // access and a coordinator exists; its result is discarded.
                if (_desktopAuthenticationCoordinator is not null && !userTierServiceSynced)
                {
                    _ = await _desktopAuthenticationCoordinator.RestoreSessionAsync();
                }
            }
            else
            {
                _logger.LogWarning("Paywall tier synchronization was skipped because either IUserTierService or session values were unavailable.");
            }

            // Once the flow reaches this point, the event is recorded with result success,
            // whatever the outcome of the sync and refresh steps.
            Analytics.BelrirelAnalytics.TrackEvent(
                Analytics.BelrirelAnalyticsEventNames.AccountPurchaseCompleted,
                new Dictionary<string, object?>
                {
                    [Analytics.BelrirelAnalyticsAttributeNames.SourcePlatform] = sourcePlatform,
                    [Analytics.BelrirelAnalyticsAttributeNames.Result] = "success",
                    [Analytics.BelrirelAnalyticsAttributeNames.IsPlanChangeSession] = IsPlanChangeSession
                });
            
            // navigateNext false lets a caller finish the sync while staying on this step.
            if (navigateNext)
            {
                _goNextStep();
            }

            return true;
        }
        catch (Exception exception)
        {
            // Any exception, including one from the next-step callback, is logged and reported as
            // false.
            _logger.LogError(exception, "Unexpected error while synchronizing purchase completion.");
            return false;
        }
    }

    /// <summary>
    /// Handles free tier and continues the onboarding flow.
    /// </summary>
    private void HandleFreeTier()
    {
        _goNextStep();
    }

    /// <summary>
    /// Opens the stripe checkout link.
    /// </summary>
    /// <exception cref="InvalidOperationException">Thrown when the requested operation cannot be completed.</exception>
    private async Task<bool> OpenStripeCheckoutAsync(string tierPriceId)
    {
        // A missing API facade or tier service throws before any work starts, instead of returning
        // false.
        if (_belrirelApiClientFacade is null || _userTierService is null)
        {
            throw new InvalidOperationException("Stripe checkout dependencies are not configured.");
        }

        // Falls back to the persisted session when none is held in memory.
        var storedSession = _authenticationSessionManager.CurrentSession
            ?? await _authenticationSessionManager.RestorePersistedSessionAsync();

        if (storedSession is null)
        {
            _logger.LogError(
                "Cannot open Stripe checkout because no active authentication session was available.");
            return false;
        }

        var userId = storedSession.UserProfile.UserId;
        if (string.IsNullOrWhiteSpace(userId))
        {
            _logger.LogError("Cannot open Stripe checkout because the authenticated user is unavailable.");
            return false;
        }

        if (string.IsNullOrWhiteSpace(storedSession.AccessToken))
        {
            _logger.LogError(
                "Cannot open Stripe checkout because the authenticated access token is unavailable.");
            return false;
        }

        _logger.LogDebug("Creating Stripe checkout session for paywall tier purchase.");

        Analytics.BelrirelAnalytics.TrackEvent(
            Analytics.BelrirelAnalyticsEventNames.AccountCheckoutOpened,
            new Dictionary<string, object?>
            {
                [Analytics.BelrirelAnalyticsAttributeNames.SourcePlatform] = Analytics.BelrirelAnalyticsAttributeValues.SourcePlatformDesktop
            });

        // Set before the API call; every failure path below clears it again, while success leaves
        // it pending.
        _authenticationSessionManager.SetPendingAuthenticationFlow(AuthenticationFlow.Checkout);

        var payload = new BillingCheckoutSessionRequest
        {
            TierPriceId = tierPriceId,
            Mode = "desktop"
        };

        // The fifteen-second timeout applies only to the session creation call.
        var cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(15));

        try
        {
            var checkoutResponse = await _belrirelApiClientFacade.CreateBillingCheckoutSessionAsync(payload, cancellationTokenSource.Token);

            if (checkoutResponse is null || string.IsNullOrWhiteSpace(checkoutResponse.RedirectUrl))
            {
                _authenticationSessionManager.ClearPendingAuthenticationFlow();
                _logger.LogError("Stripe checkout session creation failed. Response was null or did not contain a redirect URL.");
                return false;
            }

            _logger.LogDebug("Opening Stripe checkout in browser using the API-provided redirect URL.");

            // The coordinator is told a browser flow has begun before launch; if the launch fails,
            // its state is reset for a new attempt.
            _desktopAuthenticationCoordinator?.BeginExternalBrowserFlow();

            // Both the redirect URL and the redirect URI from the response are passed to the
            // launcher.
            var openedBrowser = BelrirelExternalLaunch.OpenBrowserUrl(
                checkoutResponse.RedirectUrl,
                checkoutResponse.RedirectUri);

            if (!openedBrowser)
            {
                _authenticationSessionManager.ClearPendingAuthenticationFlow();
                _desktopAuthenticationCoordinator?.ResetStateForNewAttempt();
                _logger.LogError("Stripe checkout could not be opened in the browser.");
                return false;
            }

            // True only means the browser opened; the pending checkout flow stays set.
            return true;
        }
        catch (Exception exception)
        {
            _authenticationSessionManager.ClearPendingAuthenticationFlow();
            _logger.LogError(exception, "Stripe checkout creation failed.");
            return false;
        }
    }
}

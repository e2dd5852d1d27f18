using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.Api.Contracts.Account.Plans;
using Belrirel.Ui.Features.Shared.Messages;
using Belrirel.Ui.Shared.Paywall;
using Belrirel.Ui.Utilities.UserSessions;
using Supabase.Gotrue.Constants;

namespace Belrirel.Ui;

/// <summary>
/// Base class for all view models. Extends ObservableValidator for form validation support.
/// Provides common navigation and lifecycle properties shared across all views.
/// </summary>
public abstract partial class ViewModelBase : ObservableValidator
{
    /// <summary>
    /// Scoped messenger for page-level messages. GlobalMessenger carries app-wide ones such as auth
    /// changes.
    /// </summary>
    private IMessenger _messenger;
    private readonly UserSessionManager _userSessionManager;
    protected IMessenger Messenger
    {
        get => _messenger;
        // Swapping the messenger re-runs every registration against the new instance.
        set => ChangeScopedMessenger(value);
    }
    public IMessenger GlobalMessenger { get; } = WeakReferenceMessenger.Default;

    [ObservableProperty]
    private bool _isSubscribed;

    [ObservableProperty]
    private bool _isOrganizationMember;

    [ObservableProperty]
    private string _planKey = "free";

    [ObservableProperty]
    private bool _isLoading;

    public ViewModelBase()
    {
        // Runs the virtual RegisterMessages from the base constructor, so overrides execute before
        // the derived constructor body.
        ChangeScopedMessenger(WeakReferenceMessenger.Default);
        _userSessionManager = Ioc.Default.GetService<UserSessionManager>();
        // With no UserSessionManager registered, the entitlement fields keep their free-plan
        // defaults.
        if (_userSessionManager is not null)
        {
            UpdateEntitlement();
        }
    }

    /// <summary>
    /// Refreshes cached paywall entitlement from the current user session claims.
    /// </summary>
    protected void UpdateEntitlement()
    {
        if (_userSessionManager == null)
        {
            IsOrganizationMember = false;
            IsSubscribed = false;
            PlanKey = "free";
            return;
        }

        IsOrganizationMember = _userSessionManager.HasOrganizationMemberRole();
        var entitlement = _userSessionManager.GetEntitlement();
        PlanKey = entitlement.PlanKey;
        IsSubscribed = entitlement.GrantsAccess;
    }

    /// <summary>
    /// Evaluates the <see cref="CapabilityAccess"/> of a capability against the given plan catalog,
    /// resolving the plan locally from the cached plan key and subscription state.
    /// </summary>
    public CapabilityAccess GetCapabilityAccess(PlanCatalog catalog, string capability) =>
        PlanCatalogPolicy.AccessOf(
            catalog, PlanResolution.Resolve(PlanKey, IsSubscribed, catalog), capability);

    /// <summary>
    /// Hook for specific view models to react to login/logout.
    /// </summary>
    /// <param name="state"></param>
    protected virtual void OnAuthChanged(AuthState state)
    {
    }

    /// <summary>
    /// Navigates back to the previous page.
    /// </summary>
    [RelayCommand]
    protected virtual void Close()
    {
        var messenger = _messenger;
        if (messenger == null) return;
        messenger.Send(new ClosePageMessage());
    }

    private void ChangeScopedMessenger(IMessenger newMessenger)
    {
        // Setting the same messenger again is a no-op. Otherwise the global handler would be
        // registered a second time, which the messenger rejects.
        if (ReferenceEquals(_messenger, newMessenger)) return;
        _messenger?.UnregisterAll(this);
        // Needed even when the scoped messenger is the global one, so the auth handler below is
        // registered exactly once.
        GlobalMessenger.UnregisterAll(this);
        _messenger = newMessenger;
        GlobalMessenger.Register<UserAuthChangedMessage>(this, (r, m) =>
        {
            // Runs first so OnAuthChanged overrides already see the refreshed plan and
            // subscription.
            UpdateEntitlement();
            OnAuthChanged(m.State);
        });
        RegisterMessages();
    }

    protected virtual void RegisterMessages() { }
}

/*
 * Base for page view models run by a route navigator: it receives the navigator through
 * IRouteNavigatorAware, offers empty route lifecycle hooks for subclasses to override, decides by
 * tag which notifications it claims, and holds breadcrumb text that bound views observe.
 */
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Shared.Notifications;
using Belrirel.Api.Contracts.Notifications.Models;
using Belrirel.AvaloniaTheme;
using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.AvaloniaControls;

namespace Belrirel.Ui;

public abstract partial class PageViewModelBase
    : ViewModelBase, IRouteLifecycle, IBreadcrumbSource, INotificationRecipient, IRouteNavigatorAware
{
    /// <summary>
    /// Abstracted navigation service for manipulating routes and screens.
    /// </summary>
    protected IRouteNavigator? Navigator { get; private set; }

    /// <summary>
    /// Navigator stays null until routing code calls this explicit member through
    /// IRouteNavigatorAware, so subclasses must allow for null before that.
    /// </summary>
    void IRouteNavigatorAware.AttachNavigator(IRouteNavigator navigator) => Navigator = navigator;
    public virtual NotificationTag? ClaimTag => null;

    public virtual bool CanClaimUntaggedNotifications => false;

    /// <summary>
    /// A tagged notification gets None unless its tag equals ClaimTag, and an untagged one is
    /// claimed; with the default null ClaimTag, every tagged notification gets None.
    /// </summary>
    public virtual ToastClaim Claim(Notification notification) =>
        notification.Tag is { } tag && tag != ClaimTag ? ToastClaim.None : ToastClaim.Claim();

    /// <inheritdoc />
    public virtual void OnRouteCreated(CancellationToken token = default)
    {
    }

    /// <inheritdoc />
    public virtual ValueTask OnRouteDismissing(CancellationToken token = default) => ValueTask.CompletedTask;

    /// <inheritdoc />
    public virtual ValueTask OnRoutePresenting(bool isFirstPresent, CancellationToken token = default) => ValueTask.CompletedTask;

    /// <inheritdoc />
    public virtual ValueTask OnRouteDismissed() => ValueTask.CompletedTask;

    /// <inheritdoc />
    public virtual ValueTask OnRoutePresented(bool isFirstPresent) => ValueTask.CompletedTask;

    /// <inheritdoc />
    public virtual ValueTask OnRouteReleased() => ValueTask.CompletedTask;

    /// <summary>
    /// These fields back BreadcrumbLabel and BreadcrumbContext properties that raise change
    /// notifications, so bound breadcrumb views update when a page sets them.
    /// </summary>
    [ObservableProperty] private string? _breadcrumbLabel;
    [ObservableProperty] private string? _breadcrumbContext;
}

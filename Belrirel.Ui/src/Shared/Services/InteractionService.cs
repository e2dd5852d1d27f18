/*
 * Shows dialogs, pushes notifications and opens external windows, all starting from one local
 * presentation scope. AlertAsync and PromptAsync build a mediator and pass it to RequestAsync,
 * which shows it in the dialog layer of the scope's owner control and returns the mediator's
 * result once that finishes. PushNotification turns a target into a scope for the notification
 * router. ShowWindowFor and ShowRoutedWindowFor give each window a new presentation scope from the
 * local factory, run the optional configure callback, show the window, and then navigate to the
 * view as the root route where the window has a router.
 */
using System.ComponentModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Belrirel.Api.Contracts.Notifications.Models;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaControls.Dialogs;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Features.Routes;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Features.Drills;
using Belrirel.Ui.Features.Shared.Messages;
using Belrirel.Ui.Features.SimBrowser;
using Serilog;

namespace Belrirel.Ui.Features.Shared.Services;

/// <inheritdoc cref="IInteractionService"/>
public class InteractionService : IInteractionService
{
    /// <summary>
    /// Owner and PresentationFactory are read on each call rather than captured here, so the null
    /// checks below reflect their state at the time of the call.
    /// </summary>
    private readonly IPresentationScope _localPresentationScope;
    private readonly NotificationRouter _notificationRouter;

    /// <summary>
    /// Initializes a new instance of <see cref="InteractionService"/> with
    /// the specified local scope and notification router.
    /// </summary>
    /// <param name="localPresentationScope">The local presentation scope
    /// used for dialog requests and notifications.</param>
    /// <param name="notificationRouter">The router responsible for
    /// delivering notifications to their intended targets.</param>
    public InteractionService(
        IPresentationScope localPresentationScope,
        NotificationRouter notificationRouter)
    {
        _localPresentationScope = localPresentationScope;
        _notificationRouter = notificationRouter;
    }

    /// <inheritdoc/>
    public Task AlertAsync(
        string title,
        string message,
        bool isError = false,
        RequestPriority priority = RequestPriority.Normal)
    {
        // Priority is set through the initializer and travels with the mediator to the dialog
        // layer; the returned task completes when the dialog layer's ShowMediator does.
        AlertViewModel mediator = new(title, message, isError) { Priority = priority };
        return RequestAsync(mediator);
    }

    /// <inheritdoc/>
    public Task<PromptResult> PromptAsync(
        PromptChoice choices,
        string title,
        string? message = null,
        RequestPriority priority = RequestPriority.Normal)
    {
        // The prompt mediator carries the allowed choices; its RequestResult, read once the dialog
        // finishes, becomes the returned PromptResult.
        PromptViewModel mediator = new(choices, title, message) { Priority = priority };
        return RequestAsync(mediator);
    }

    /// <inheritdoc/>
    public Task<TResult> RequestAsync<TResult>(
        IRequestMediator<TResult> mediator,
        bool fill = false)
        => RequestAsync(
            mediator,
            fill ? DialogPlacements.Viewport : DialogPlacements.Popup);

    /// <inheritdoc/>
    public async Task<TResult> RequestAsync<TResult>(
        IRequestMediator<TResult> mediator,
        DialogPlacements placements)
    {
        // Without an owner control there is no dialog layer to look up, so the request fails
        // before anything is shown.
        if (_localPresentationScope.Owner == null)
        {
            throw new InvalidOperationException($"Request failed: Unable to locate the local presentation scope");
        }

        // Placement comes from the caller or from the bool overload, where fill true gives
        // Viewport and false gives Popup.
        await DialogHostLayer.GetDialogLayer(_localPresentationScope.Owner).ShowMediator(mediator, placements);

        // RequestResult is read only after ShowMediator completes, so it holds whatever the
        // mediator set while it was shown.
        return mediator.RequestResult;
    }

    /// <inheritdoc/>
    public TMediator CreateRequestMediator<TMediator>()
        where TMediator : class, IRequestMediator, INotifyPropertyChanged
    {
        if (_localPresentationScope.PresentationFactory == null)
        {
            throw new InvalidOperationException($"Request failed: Unable to locate the local presentation factory");
        }

        return _localPresentationScope.PresentationFactory.CreateViewModel<TMediator>();
    }

    /// <inheritdoc/>
    public bool PushNotification(
        Notification notification,
        NotificationTarget target = NotificationTarget.Local)
    {
        // An owner is required for every target, so Any and ActiveWindow also throw when the
        // local scope has none.
        if (_localPresentationScope.Owner == null)
        {
            throw new InvalidOperationException("Request failed: Unable to locate the local page scope");
        }

        // Any reaches the router as a null scope, and any unlisted target value falls back
        // to the local scope.
        IPresentationScope? broadcastScope = target switch
        {
            NotificationTarget.Local => _localPresentationScope,
            NotificationTarget.Any => null,
            NotificationTarget.ActiveWindow => _notificationRouter.FindActiveWindowOwner(),
            _ => _localPresentationScope,
        };

        return _notificationRouter.PushNotification(
            notification,
            broadcastScope,
            isLocal: true);
    }

    /// <inheritdoc/>
    public async Task<TViewModel> ShowWindowFor<TViewModel>(
        Func<TViewModel, Task>? configure = null)
        where TViewModel : class, INotifyPropertyChanged
    {
        IApplicationLifetime? appLifetime = Application.Current?.ApplicationLifetime;
        if (appLifetime is not null and not IClassicDesktopStyleApplicationLifetime)
        {
            throw new NotSupportedException("External windows can only be opened on desktop");
        }

        RouteContainer? router = null;
        Window window;
        TViewModel viewModel;
        Control view;

        // The comparison is on the exact type, so subclasses of these view models fall through to
        // the plain Window branch.
        if (typeof(TViewModel) == typeof(SimBrowserViewModel))
        {
            SimBrowserWindow simBrowserWindow;
            (simBrowserWindow, viewModel, view) =
                CreateBasicScopedWindow<TViewModel, SimBrowserWindow>();
            // The window gets the view model as DataContext; the view keeps the DataContext its
            // scope gave it.
            simBrowserWindow.DataContext = viewModel;

            // SimBrowser window has a router, so we can navigate to
            // the initial view using the router
            router = simBrowserWindow.Router;

            window = simBrowserWindow;
        }
        else if (typeof(TViewModel) == typeof(DrillTableViewModel))
        {
            DrillTableWindow drillTableWindow;
            (drillTableWindow, viewModel, view) =
                CreateBasicScopedWindow<TViewModel, DrillTableWindow>();
            drillTableWindow.DataContext = viewModel;

            // DrillTable window has a router, so we can navigate to
            // the initial view using the router
            router = drillTableWindow.Router;

            window = drillTableWindow;
        }
        else
        {
            (window, viewModel, view) =
                CreateBasicScopedWindow<TViewModel, Window>();
            window.DataContext = viewModel;
            // A plain window has no router, so the view becomes its content directly and no
            // navigation history is set up.
            window.Content = view;
        }

        if (router != null)
        {
            // The handler uses the service provider of the scope that CreateBasicScopedWindow
            // attached to this window, so routes resolve inside the new window's scope.
            router.RouteHandler = new BelrirelUriRouteHandler(
                PresentationScope.GetScope(window).ServiceProvider);
        }

        // Call configuration early to ensure everything within the view model is
        // configured
        if (configure != null)
        {
            await configure(viewModel);
        }

        // The window is shown only after configure completes; if configure throws, the exception
        // propagates and the window is never shown.
        window.Show();

        // Navigate to the initial view through the router so that Back/Forward
        // navigation works. To do this we need: ViewModel, View
        if (router != null)
        {
            // ReplaceRoot makes this view the root of the window's navigation history.
            NavigationResult result = await router
                .TryDirectNavigateTo(new DirectRouteModel(view, viewModel), NavigationPlacement.ReplaceRoot);

            Task? presentedTask = result.PresentedTask;

            if (presentedTask != null)
            {
                // Presentation is not awaited here, so the method returns without waiting for it;
                // a fault is only logged and never reaches the caller.
                _ = presentedTask.ContinueWith(
                    task => Log.Error(
                        task.Exception,
                        "Presenting {ViewModel} in its window failed",
                        typeof(TViewModel).Name),
                    TaskContinuationOptions.OnlyOnFaulted);
            }
        }

        // The message is sent for every window type, after Show and after navigation has been
        // started.
        ExternalWindowOpenedMessage openedMessage = new(window, viewModel, view);
        openedMessage.Send();

        return viewModel;
    }

    public async Task<TViewModel> ShowRoutedWindowFor<TViewModel>(
        Func<TViewModel, Task>? configure = null)
        where TViewModel : class, INotifyPropertyChanged
    {
        IApplicationLifetime? appLifetime = Application.Current?.ApplicationLifetime;
        // Unlike ShowWindowFor, a missing application or lifetime also throws here, because null
        // is not a desktop lifetime.
        if (appLifetime is not IClassicDesktopStyleApplicationLifetime)
        {
            throw new NotSupportedException("External windows can only be opened on desktop");
        }

        IPresentationScope scope = _localPresentationScope.PresentationFactory!
            .CreateNewPresentationScopeFor<TViewModel>();

        // The new scope's owner control is the view, and its DataContext is cast to TViewModel as
        // the view model.
        Control view = scope.Owner!;
        TViewModel viewModel = (TViewModel)view.DataContext!;

        RoutedWindow window = new RoutedWindow();
        window.Router.RouteHandler = new BelrirelUriRouteHandler(
            scope.ServiceProvider);

        // Once attached, PresentationScope.GetScope on this window returns the new scope, the same
        // lookup ShowWindowFor uses for its route handler.
        PresentationScope.SetScope(window, scope);

        // Call configuration early to ensure everything within the view model is
        // configured
        if (configure != null)
        {
            await configure(viewModel);
        }

        window.Show();

        DirectRouteModel route = new(view, viewModel);
        // Here navigation is awaited, and no ExternalWindowOpenedMessage is sent.
        await window.NavigateTo(route, NavigationPlacement.ReplaceRoot);

        return viewModel;
    }

    /// <summary>
    /// Shared by all three branches of ShowWindowFor. It builds a new scope from the local factory,
    /// takes the scope's Owner as the view and that view's DataContext as the view model, and
    /// creates a TWindow with the scope attached. Setting DataContext and content is left to the
    /// caller.
    /// </summary>
    private (TWindow window, TViewModel, Control view)
        CreateBasicScopedWindow<TViewModel, TWindow>()
        where TViewModel : class, INotifyPropertyChanged
        where TWindow : Window, new()
    {
        IPresentationScope scope = _localPresentationScope.PresentationFactory!
            .CreateNewPresentationScopeFor<TViewModel>();

        Control view = scope.Owner!;
        TViewModel viewModel = (TViewModel)view.DataContext!;

        // The new() constraint lets SimBrowserWindow, DrillTableWindow and a plain Window all be
        // created the same way.
        TWindow window = new TWindow();
        PresentationScope.SetScope(window, scope);

        return (window, viewModel, view);
    }
}

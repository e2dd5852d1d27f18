/*
 * Hosts a stack of routed pages in a templated Avalonia control: a separate root page plus a
 * history list, with a nullable index where null means the root is current. Each navigation first
 * sets IsNavigating and fades the whole control out with a composition opacity animation. It then
 * builds or reuses a RouteContext and awaits the dismissing and presenting hooks. Next it waits
 * for the fade-out, swaps the Previous, Current and Next view slots, and updates the inherited
 * CanGoBack and CanGoForward values. Finally it raises NavigationChanged, awaits the dismissed
 * hooks, fades back in and returns the presented hook's task. IsNavigating and IsTransitioning
 * make every public navigation method refuse to start while another is running. The methods share
 * _history, _currentIndex, _rootContext and _transitionFromDelay.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Rendering.Composition;
using Avalonia.Rendering.Composition.Animations;
using Avalonia.Threading;
using Belrirel.Ui.Shared.Routing;
using System.ComponentModel;
using System.Diagnostics;

namespace Belrirel.AvaloniaControls;

public class RouteContainer : TemplatedControl
{
    /// <summary>
    /// Pages pushed after the root, in navigation order, with the root itself excluded. Entries
    /// after _currentIndex are forward pages. ReleaseForwardRoutes removes them, and it only runs
    /// where the forward pages are no longer wanted.
    /// </summary>
    private readonly List<RouteContext> _history = [];
    /// <summary>
    /// Position of the current page in _history, or null when the root (or nothing) is current.
    /// With history [A, B] and index 1, B is current and A is previous. With index null, the root
    /// is current and A is the page ahead.
    /// </summary>
    private int? _currentIndex;
    /// <summary>
    /// Set only by ReplacePage navigation. It fills PreviousView when _currentIndex is 0 and is the
    /// target of going back from the first history page.
    /// </summary>
    private RouteContext _rootContext;
    /// <summary>
    /// Tracks whether the root is the current page. It feeds the CanGoBack calculation, where a
    /// non-root page with a root behind it can always go back.
    /// </summary>
    private bool _isRoot;
    /// <summary>
    /// Used for both the fade-out and the fade-in. A full animated navigation therefore waits at
    /// least two of these periods, 400 ms in total at the default.
    /// </summary>
    private TimeSpan _transitionDuration = TimeSpan.FromMilliseconds(200);
    /// <summary>
    /// Delay task started with the fade-out. Navigation awaits it before swapping view slots, so
    /// the swap happens once the fade-out delay has elapsed. EndTransitionAnimation awaits it and
    /// then clears it.
    /// </summary>
    private Task _transitionFromDelay;
    /// <summary>
    /// Restarted when TryNavigateTo begins and stopped when TryNavigateToCore finishes.
    /// </summary>
    private readonly Stopwatch _stopwatch = new Stopwatch();

    #region Events

    /// <summary>
    /// Tunnel plus bubble routing lets ancestors handle the change on the way down to this
    /// container, and again as it travels back up.
    /// </summary>
    public static readonly RoutedEvent<NavigationChangedEventArgs> NavigationChangedEvent =
        RoutedEvent.Register<RouteContainer, NavigationChangedEventArgs>(
            nameof(NavigationChanged),
            RoutingStrategies.Tunnel | RoutingStrategies.Bubble);

    public event EventHandler<NavigationChangedEventArgs> NavigationChanged
    {
        add    => AddHandler(NavigationChangedEvent, value);
        remove => RemoveHandler(NavigationChangedEvent, value);
    }

    #endregion

    #region Avalonia Properties

    /// <summary>
    /// Turns route strings into models and models into factories. When it is null, TryNavigateTo
    /// fails before changing any state. TryDirectNavigateTo does not read it.
    /// </summary>
    public static readonly DirectProperty<RouteContainer, IRouteHandler> RouteHandlerProperty =
        AvaloniaProperty.RegisterDirect<RouteContainer, IRouteHandler>(
            nameof(RouteHandler),
            o => o.RouteHandler,
            (o, v) => o.RouteHandler = v);

    private IRouteHandler _routeHandler;
    public IRouteHandler RouteHandler
    {
        get => _routeHandler;
        set => SetAndRaise(RouteHandlerProperty, ref _routeHandler, value);
    }

    /// <summary>
    /// True from the start of a navigation until its finally block. The setter is private, so only
    /// this class's methods change it.
    /// </summary>
    public static readonly DirectProperty<RouteContainer, bool> IsNavigatingProperty =
        AvaloniaProperty.RegisterDirect<RouteContainer, bool>(
            nameof(IsNavigating),
            o => o.IsNavigating,
            (o, v) => o.IsNavigating = v);

    private bool _isNavigating;
    public bool IsNavigating
    {
        get => _isNavigating;
        private set => SetAndRaise(IsNavigatingProperty, ref _isNavigating, value);
    }

    /// <summary>
    /// Its default binding mode is OneWayToSource, so a bound target receives this control's value
    /// rather than setting it.
    /// </summary>
    public static readonly DirectProperty<RouteContainer, bool> IsTransitioningProperty =
        AvaloniaProperty.RegisterDirect<RouteContainer, bool>(
            nameof(IsTransitioning),
            o => o.IsTransitioning,
            defaultBindingMode: BindingMode.OneWayToSource);

    private bool _isTransitioning;
    public bool IsTransitioning
    {
        get => _isTransitioning;
        private set => SetAndRaise(IsTransitioningProperty, ref _isTransitioning, value);
    }

    /// <summary>
    /// The three view slots are assigned only by the navigation methods. PreviousView holds the
    /// page behind the current one, or the root.
    /// </summary>
    public static readonly DirectProperty<RouteContainer, Control> PreviousViewProperty =
        AvaloniaProperty.RegisterDirect<RouteContainer, Control>(
            nameof(PreviousView),
            o => o.PreviousView);

    private Control _previousView;
    public Control PreviousView
    {
        get => _previousView;
        protected set => SetAndRaise(PreviousViewProperty, ref _previousView, value);
    }

    public static readonly DirectProperty<RouteContainer, Control> CurrentViewProperty =
        AvaloniaProperty.RegisterDirect<RouteContainer, Control>(
            nameof(CurrentView),
            o => o.CurrentView);

    private Control _currentView;
    public Control CurrentView
    {
        get => _currentView;
        protected set => SetAndRaise(CurrentViewProperty, ref _currentView, value);
    }

    /// <summary>
    /// Holds the page reachable by TryNavigateForward. It is set only when forward navigation is
    /// enabled or a history entry lies ahead.
    /// </summary>
    public static readonly DirectProperty<RouteContainer, Control> NextViewProperty =
        AvaloniaProperty.RegisterDirect<RouteContainer, Control>(
            nameof(NextView),
            o => o.NextView);

    private Control _nextView;
    public Control NextView
    {
        get => _nextView;
        protected set => SetAndRaise(NextViewProperty, ref _nextView, value);
    }

    /// <summary>
    /// When false, going back releases the pages left ahead and NextView stays empty after going
    /// back, so TryNavigateForward always fails.
    /// </summary>
    public static readonly StyledProperty<bool> EnableForwardNavigationProperty =
        AvaloniaProperty.Register<RouteContainer, bool>(nameof(EnableForwardNavigation));

    public bool EnableForwardNavigation
    {
        get => GetValue(EnableForwardNavigationProperty);
        set => SetValue(EnableForwardNavigationProperty, value);
    }

    /// <summary>
    /// The registration passes a false default, inheritance switched on and a OneWayToSource
    /// default binding mode. The navigation methods set the value on this container, and its
    /// descendants inherit it.
    /// </summary>
    public static readonly AttachedProperty<bool> CanGoBackProperty =
        AvaloniaProperty.RegisterAttached<RouteContainer, RouteContainer, bool>(
            "CanGoBack",
            false,
            true,
            BindingMode.OneWayToSource);

    public static void SetCanGoBack(Control obj, bool value)
    {
        obj.SetValue(CanGoBackProperty, value);
    }

    public static bool GetCanGoBack(Control obj)
    {
        return obj.GetValue(CanGoBackProperty);
    }

    /// <summary>
    /// Uses the same registration shape as CanGoBack. Its value is true only when a page lies ahead
    /// and, after going back, only when forward navigation is enabled.
    /// </summary>
    public static readonly AttachedProperty<bool> CanGoForwardProperty =
        AvaloniaProperty.RegisterAttached<RouteContainer, RouteContainer, bool>(
            "CanGoForward",
            false,
            true,
            BindingMode.OneWayToSource);

    public static void SetCanGoForward(Control obj, bool value)
    {
        obj.SetValue(CanGoForwardProperty, value);
    }

    public static bool GetCanGoForward(Control obj)
    {
        return obj.GetValue(CanGoForwardProperty);
    }

    #endregion

    #region Public Methods

    public bool EnableDebugLogging { get; set; }

    /// <summary>
    /// Its safe area is refreshed after the dismissing hooks and before the presenting hooks in
    /// every pushing navigation.
    /// </summary>
    public ScopedViewportContext ViewportContext { get; set; }

    /// <summary>
    /// Fails at once, with no state change, when there is no handler or the route string yields no
    /// model. Otherwise it forwards to the model overload with the same placement and token.
    /// </summary>
    public Task<NavigationResult> TryNavigateTo(string route, NavigationPlacement placement, CancellationToken token = default)
    {
        var routeModel = RouteHandler?.Deserialize(route, true);

        if (routeModel is null)
        {
            return Task.FromResult(NavigationResult.Failed);
        }

        return TryNavigateTo(routeModel, placement, token);
    }

    public async Task<NavigationResult> TryNavigateTo(RouteModel routeModel, NavigationPlacement placement, CancellationToken token = default)
    {
        // Any navigation already in progress makes this call fail immediately. The flags are not
        // touched, so the running navigation is not disturbed.
        if(RouteHandler is null || IsNavigating || IsTransitioning || token.IsCancellationRequested)
        {
            return NavigationResult.Failed;
        }

        RouteContext context = null;

        _stopwatch.Restart();

        try
        {
            SetCurrentValue(IsNavigatingProperty, true);

            // The fade-out starts before any page is built, so view and view-model creation
            // overlaps the animation.
            await StartTransitionAnimation();

            if (placement is NavigationPlacement.PushWithReuse)
            {
                // Reuse matches on Endpoint only, keeping the existing view, view-model and their
                // state. The entry is taken out of the history here and appended again at the end
                // by TryNavigateToCore.
                context = _history.FirstOrDefault(x => x.Model.Endpoint == routeModel.Endpoint);

                if (context != null)
                {
                    // With history [A, B, C], index 2 and reuse of A, A is removed at position 0
                    // and the index drops to 1, still pointing at C. TryNavigateToCore then yields
                    // [B, C, A] with index 2.
                    var removedIndex = _history.IndexOf(context);
                    _history.Remove(context);

                    // Empties any slot still holding the reused view. If the reused page was the
                    // current one, CurrentView becomes null, so TryNavigateToCore finds no
                    // dismissing context for it.
                    PreviousView = PreviousView != context.View ? PreviousView : null;
                    CurrentView = CurrentView != context.View ? CurrentView : null;
                    NextView = NextView != context.View ? NextView : null;

                    // When the removed entry sat at or before the current index, the index moves back
                    // one step; at index 0 it becomes null, meaning the root page is current.
                    if (_currentIndex is not null && removedIndex <= _currentIndex)
                    {
                        _currentIndex = _currentIndex > 0 ? _currentIndex - 1 : null;
                    }
                }
            }

            if(context is null)
            {
                // A missing factory returns Failed. The finally block still plays the fade-in and
                // clears both flags.
                if(!RouteHandler.TryGetFactory(routeModel, out var factory))
                {
                    return NavigationResult.Failed;
                }

                var routeState = routeModel.State;
                var view = (Control)factory.CreateView(routeState);
                var viewModel = factory.CreateViewModel(routeState);

                // The created hooks are invoked without being awaited, and they receive the same
                // token as the rest of the navigation.
                RaiseCreated(viewModel, view, token);

                // The view-model is rehydrated before the view, and each one only when it reports
                // that it can use this route state.
                if(viewModel is IRouteHydrator viewModelHydrator && viewModelHydrator.CanRehydrate(routeState))
                {
                    await viewModelHydrator.Rehydrate(routeState);
                }

                if(view is IRouteHydrator viewHydrator && viewHydrator.CanRehydrate(routeState))
                {
                    await viewHydrator.Rehydrate(routeState);
                }

                ((StyledElement)view).DataContext = viewModel;

                // The context carries the route's string form along with the model, view and
                // view-model, and it is what the history stores.
                context = new RouteContext(routeModel.ToString(), (RouteModel)routeModel, view, viewModel);
            }

            // TryNavigateToCore normally ends the animation and clears IsNavigating itself. The
            // finally below covers early returns and exceptions.
            return await TryNavigateToCore(context, placement, token);
        }
        finally
        {
            // When TryNavigateToCore has already faded in, IsTransitioning is false and this call
            // returns immediately.
            await EndTransitionAnimation();
            IsTransitioning = false;
            SetCurrentValue(IsNavigatingProperty, false);
        }
    }

    /// <summary>
    /// Same flow as TryNavigateTo, except the model supplies a ready-made view and view-model. No
    /// handler is needed, and no created or rehydrate hooks run.
    /// </summary>
    public async Task<NavigationResult> TryDirectNavigateTo(DirectRouteModel routeModel, NavigationPlacement placement, CancellationToken token = default)
    {
        if (IsNavigating || IsTransitioning || token.IsCancellationRequested)
        {
            return NavigationResult.Failed;
        }

        RouteContext context = null;

        try
        {
            SetCurrentValue(IsNavigatingProperty, true);

            await StartTransitionAnimation();

            // Reuse follows the same rules as the routed overload, including the index adjustment
            // when the removed entry sat at or before the current one.
            if (placement == NavigationPlacement.PushWithReuse)
            {
                context = _history.FirstOrDefault(x => x.Model.Endpoint == routeModel.Endpoint);

                if (context != null)
                {
                    var removedIndex = _history.IndexOf(context);
                    _history.Remove(context);

                    PreviousView = PreviousView != context.View ? PreviousView : null;
                    CurrentView = CurrentView != context.View ? CurrentView : null;
                    NextView = NextView != context.View ? NextView : null;

                    if (_currentIndex is not null && removedIndex <= _currentIndex)
                    {
                        _currentIndex = _currentIndex > 0 ? _currentIndex - 1 : null;
                    }
                }
            }

            if (context is null)
            {
                var viewModel = routeModel.ViewModel;
                var view = routeModel.View;

                ((StyledElement)view).DataContext = viewModel;

                context = new RouteContext(routeModel.ToString(), routeModel, view, viewModel);
            }

            return await TryNavigateToCore(context, placement, token);
        }
        finally
        {
            await EndTransitionAnimation();
            IsTransitioning = false;
            SetCurrentValue(IsNavigatingProperty, false);
        }
    }

    /// <summary>
    /// Shared tail of both push overloads. The caller has already set IsNavigating, started the
    /// fade-out and prepared the context.
    /// </summary>
    private async Task<NavigationResult> TryNavigateToCore(RouteContext presentingContext, NavigationPlacement placement, CancellationToken token = default)
    {
        if (token.IsCancellationRequested) { return NavigationResult.Failed; }

        // ReplacePage swaps the root and leaves the history untouched.
        if (placement is NavigationPlacement.ReplacePage)
        {
            return await TryNavigateRoot(presentingContext, token);
        }

        try
        {
            RouteContext dismissingContext = null;

            // Resetting the index makes the following release drop every history entry. The new
            // page then lands at index 0, with the root as its previous page.
            if (placement is NavigationPlacement.ReplaceHistory)
            {
                dismissingContext = _history.FirstOrDefault(x => x.View == CurrentView);
                _currentIndex = null;
            }
            else if (placement is NavigationPlacement.Push && _currentIndex is not null)
            {
                // When the root is current, the index is null and nothing is dismissed here, so
                // the root gets no dismissing or dismissed hooks.
                dismissingContext = _history[_currentIndex.Value];
            }
            else if (placement is NavigationPlacement.PushWithReuse)
            {
                dismissingContext = _history.FirstOrDefault(x => x.View == CurrentView);
            }

            await RaiseDismissing(dismissingContext, token);
            // Drops the pages ahead of the current one so the new page follows it directly. With
            // [A, B, C] and index 0, C and B are released and the new page D becomes index 1.
            await ReleaseForwardRoutes();

            // Appel après RaiseDismissing pour garder le même RtlAwareness pendant la durée de la transition
            ViewportContext?.UpdateSafeArea();

            await RaisePresenting(presentingContext, true, token);

            _history.Add(presentingContext);

            // Null becomes 0 and any other index moves up by one, always pointing at the entry
            // just appended.
            _currentIndex = _currentIndex is not null ? _currentIndex + 1 : 0;

            // Waits out the fade-out before the slots change.
            if (_transitionFromDelay != null)
            {
                await _transitionFromDelay; // Assure de la fin de la transition
            }

            NextView = null;
            CurrentView = _history.ElementAtOrDefault(_currentIndex.Value)?.View;
            // At index 0, ElementAtOrDefault(-1) yields null, so the root's view becomes the
            // previous page.
            PreviousView = (_history.ElementAtOrDefault(_currentIndex.Value - 1)?.View ?? _rootContext?.View);

            OnNavigationChanged(dismissingContext?.Model, presentingContext.Model);

            _isRoot = false;
            // _isRoot is false here, so the result is true whenever a root exists, even if
            // PreviousView is null.
            SetCanGoBack(this, PreviousView is not null || (!_isRoot && _rootContext is not null));
            SetCanGoForward(this, false);

            Dispatcher.UIThread.RunJobs(DispatcherPriority.Input); // Assure la mise à jour avant le animation End

            await RaiseDismissed(dismissingContext);
            await ReleaseForwardRoutes();

            // IsNavigating drops before the fade-in. Ending the transition here makes the caller's
            // later EndTransitionAnimation a no-op.
            SetCurrentValue(IsNavigatingProperty, false);

            await EndTransitionAnimation();

            // The presented hooks start but are not awaited. Their ValueTask travels inside the
            // result so the caller can await it.
            return NavigationResult.Success(RaisePresented(presentingContext, true));
        }
        catch (OperationCanceledException)
        {
        }
        finally
        {
            // Runs on success, cancellation and any other exception alike.
            _stopwatch.Stop();
        }

        // Reached only when a hook throws OperationCanceledException. Any history and slot changes
        // made before the throw remain.
        return NavigationResult.Failed;
    }

    /// <summary>
    /// Makes the context the new root and puts its view in whichever slot showed the old root. The
    /// old root is then dismissed and released.
    /// </summary>
    private async Task<NavigationResult> TryNavigateRoot(RouteContext context, CancellationToken token)
    {
        try
        {
            SetCurrentValue(IsNavigatingProperty, true);

            var oldRootContext = _rootContext;
            var dismissingContext = oldRootContext;

            _rootContext = context;

            var presentingContext = _rootContext;
            bool shouldRaisePresented = false;
            
            // A history page is current and the old root sits behind it. Only PreviousView
            // changes, and no NavigationChanged event is raised.
            if (dismissingContext != null && PreviousView == dismissingContext.View)
            {
                await RaiseDismissing(dismissingContext, token);

                PreviousView = presentingContext.View;

                // Appel après RaiseDismissing pour garder le même RtlAwareness pendant la durée de la transition
                ViewportContext?.UpdateSafeArea();

                await RaisePresenting(presentingContext, true, token);
                
                shouldRaisePresented = true;
            }
            else if ((dismissingContext != null && CurrentView == dismissingContext.View) || CurrentView == null)
            {
                await RaiseDismissing(dismissingContext, token);

                // Appel après RaiseDismissing pour garder le même RtlAwareness pendant la durée de la transition
                ViewportContext?.UpdateSafeArea();

                await RaisePresenting(presentingContext, true, token);

                if (_transitionFromDelay != null)
                {
                    await _transitionFromDelay;
                }

                CurrentView = presentingContext.View;

                OnNavigationChanged(dismissingContext?.Model, presentingContext.Model);
                shouldRaisePresented = true;
                _isRoot = true;
            }
            else if (dismissingContext != null && NextView == dismissingContext.View)
            {
                await RaiseDismissing(dismissingContext, token);

                NextView = presentingContext.View;

                // Appel après RaiseDismissing pour garder le même RtlAwareness pendant la durée de la transition
                ViewportContext?.UpdateSafeArea();
                await RaisePresenting(presentingContext, true, token);
                
                shouldRaisePresented = true;
            }

            // A history page is current and no branch ran, so the root is stored but shown in no
            // slot, and no presented hook is returned.
            SetCanGoBack(this, PreviousView is not null || (!_isRoot && _rootContext is not null));
            SetCanGoForward(this, false);

            Dispatcher.UIThread.RunJobs(DispatcherPriority.Input); // Assure la mise à jour avant le animation End

            await RaiseDismissed(dismissingContext);

            // Release hooks of the replaced root are called without being awaited, after its
            // dismissed hooks.
            if (oldRootContext is not null)
            {
                if (oldRootContext.ViewModel is IRouteLifecycle oldRootVmLifecycle)
                {
                    oldRootVmLifecycle.OnRouteReleased();
                }

                if (oldRootContext.View is IRouteLifecycle oldRootViewLifecycle)
                {
                    oldRootViewLifecycle.OnRouteReleased();
                }
            }

            SetCurrentValue(IsNavigatingProperty, false);

            await EndTransitionAnimation();

            ValueTask? presentedTask = null;
            if (shouldRaisePresented)
            {
                presentedTask = RaisePresented(presentingContext, true);
            }

            return NavigationResult.Success(presentedTask);
        }
        catch (OperationCanceledException)
        {
        }
        finally
        {
            // Root replacement starts no fade-out of its own. Here IsTransitioning is true only
            // when a push overload started it, and then this finishes the fade-in.
            await EndTransitionAnimation();
            IsTransitioning = false;
            SetCurrentValue(IsNavigatingProperty, false);
        }

        return NavigationResult.Failed;
    }

    public async Task<NavigationResult> TryNavigateForward(bool skipTransition = false, CancellationToken token = default)
    {
        // Fails when forward navigation is off, a navigation is running, CanGoForward is false, or
        // the current page is the last history entry.
        if (!GetCanGoForward(this) || !EnableForwardNavigation || IsNavigating || IsTransitioning || (_currentIndex is not null && _currentIndex + 1 >= _history.Count))
        {
            return NavigationResult.Failed;
        }

        try
        {
            SetCurrentValue(IsNavigatingProperty, true);

            RouteContext presentingContext;
            RouteContext dismissingContext;

            // From the root, the first history entry is presented and the root is dismissed.
            if (_currentIndex is null)
            {
                presentingContext = _history[0];
                dismissingContext = _rootContext;
            }
            else
            {
                presentingContext = _history[_currentIndex.Value + 1];
                dismissingContext = _history[_currentIndex.Value];
            }

            // With skipTransition set, no fade plays and the slot swap does not wait for any
            // delay.
            if (!skipTransition)
            {
                await StartTransitionAnimation();
            }

            await RaiseDismissing(dismissingContext, token);
            // Pages revisited by forward or back navigation receive false for isFirstPresent.
            await RaisePresenting(presentingContext, false, token);

            if (_transitionFromDelay != null && !skipTransition)
            {
                await _transitionFromDelay;
            }

            // Null becomes 0 and 1 becomes 2, matching the presented entry.
            _currentIndex = _currentIndex is null ? 0 : _currentIndex + 1;

            // The slots are rebuilt around the new index. NextView is the following entry, or null
            // at the end, and CanGoForward follows it.
            NextView = _history.ElementAtOrDefault(_currentIndex.Value + 1)?.View;
            CurrentView = _history.ElementAtOrDefault(_currentIndex.Value)?.View;
            PreviousView = (_history.ElementAtOrDefault(_currentIndex.Value - 1)?.View ?? _rootContext?.View);
            
            OnNavigationChanged(dismissingContext?.Model, presentingContext.Model);

            _isRoot = false;
            SetCanGoBack(this, true);
            SetCanGoForward(this, NextView != null);

            Dispatcher.UIThread.RunJobs(DispatcherPriority.Input); // Assure la mise à jour avant le animation End

            await RaiseDismissed(dismissingContext);

            SetCurrentValue(IsNavigatingProperty, false);

            if (!skipTransition)
            {
                await EndTransitionAnimation();
            }

            var presentedTask = RaisePresented(presentingContext, false);
            return NavigationResult.Success(presentedTask);
        }
        catch (OperationCanceledException)
        {
        }
        finally
        {
            if (!skipTransition)
            {
                await EndTransitionAnimation();
            }
            IsTransitioning = false;
            SetCurrentValue(IsNavigatingProperty, false);
        }

        return NavigationResult.Failed;
    }

    public async Task<NavigationResult> TryNavigateBack(bool skipTransition = false, CancellationToken token = default)
    {
        // Going back needs a history page as current. When the root is current, the index is null
        // and the call fails.
        if (!GetCanGoBack(this) || IsNavigating || IsTransitioning || _currentIndex is null) { return NavigationResult.Failed; }

        // From index 0 the target is the root. If there is no root, the call fails before any flag
        // or animation changes.
        var presentingContext = (_currentIndex.Value - 1 >= 0 ? _history[_currentIndex.Value - 1] : _rootContext);

        if(presentingContext is null)
        {
            return NavigationResult.Failed;
        }

        try
        {
            SetCurrentValue(IsNavigatingProperty, true);

            var dismissingContext = _history[_currentIndex.Value];

            if (!skipTransition)
            {
                await StartTransitionAnimation();
            }

            await RaiseDismissing(dismissingContext, token);

            // A cancellation here throws before the index or the slots change, so the page stays
            // current even though its dismissing hooks ran.
            token.ThrowIfCancellationRequested();

            await RaisePresenting(presentingContext, false, token);

            token.ThrowIfCancellationRequested();

            if (_transitionFromDelay != null && !skipTransition)
            {
                await _transitionFromDelay;
            }

            // Index 2 becomes 1, and index 0 becomes null, meaning the root is now current.
            _currentIndex = _currentIndex > 0 ? _currentIndex - 1 : null;

            // Index 1 shows history[0] behind, index 0 shows the root behind, and null (root
            // current) leaves nothing behind.
            PreviousView = _currentIndex switch
            {
                > 0 => _history[_currentIndex.Value - 1].View,
                0 => _rootContext?.View,
                _ => null,
            };
            CurrentView = presentingContext.View;
            // The dismissed page stays in history ahead of the index. With forward navigation on,
            // it also becomes the forward page.
            NextView = EnableForwardNavigation ? dismissingContext.View : null;

            OnNavigationChanged(dismissingContext?.Model, presentingContext.Model);

            _isRoot = _rootContext is not null && CurrentView == _rootContext?.View;
            // Index 0 with a root gives true, because the root is still behind. Returning to the
            // root gives false.
            SetCanGoBack(this, _currentIndex > 0 || (_rootContext is not null && CurrentView != _rootContext.View));
            SetCanGoForward(this, EnableForwardNavigation);

            Dispatcher.UIThread.RunJobs(DispatcherPriority.Input); // Assure la mise à jour avant le animation End

            await RaiseDismissed(dismissingContext);

            SetCurrentValue(IsNavigatingProperty, false);

            if (!skipTransition)
            {
                await EndTransitionAnimation();
            }

            var presentedTask = RaisePresented(presentingContext, false);

            // With forward navigation off, the page just left and everything after it are
            // released. When the index is null, the whole history goes.
            if (!EnableForwardNavigation)
            {
                await ReleaseForwardRoutes();
            }

            return NavigationResult.Success(presentedTask);
        }
        catch (OperationCanceledException)
        {
        }
        finally
        {
            if (!skipTransition)
            {
                await EndTransitionAnimation();
            }
            IsTransitioning = false;
            SetCurrentValue(IsNavigatingProperty, false);
        }

        return NavigationResult.Failed;
    }

    /// <summary>
    /// Fails unless a history page is current, a root exists, and that root is not already the
    /// current view.
    /// </summary>
    public async Task<NavigationResult> TryNavigateBackToRoot(CancellationToken token = default)
    {
        if (!GetCanGoBack(this) || IsNavigating || IsTransitioning || _currentIndex is null || _rootContext is null || CurrentView == _rootContext.View) { return NavigationResult.Failed; }

        var dismissingContext = _history[_currentIndex.Value];
        var presentingContext = _rootContext;

        try
        {
            SetCurrentValue(IsNavigatingProperty, true);
            // Cleared before any hook runs. ReleaseForwardRoutes, and slot rebuilding elsewhere,
            // then see the root as current.
            _currentIndex = null;
            await StartTransitionAnimation();

            await RaiseDismissing(dismissingContext, token);
            await RaisePresenting(presentingContext, false, token);

            if (_transitionFromDelay != null)
            {
                await _transitionFromDelay;
            }

            PreviousView = null;
            CurrentView = presentingContext.View;
            // The first history entry becomes the forward page only when forward navigation is
            // enabled.
            NextView = EnableForwardNavigation && _history.Count > 0 ? _history[0].View : null;

            _isRoot = true;
            OnNavigationChanged(dismissingContext?.Model, presentingContext.Model);

            // CurrentView is the root's view at this point, so the recomputed value is true.
            _isRoot = _rootContext is not null && CurrentView == _rootContext?.View;
            SetCanGoBack(this, false);
            SetCanGoForward(this, EnableForwardNavigation && _history.Count > 0);

            Dispatcher.UIThread.RunJobs(DispatcherPriority.Input); // Assure la mise à jour avant le animation End

            await RaiseDismissed(dismissingContext);

            SetCurrentValue(IsNavigatingProperty, false);

            await EndTransitionAnimation();

            var presentedTask = RaisePresented(presentingContext, false);
            // The index is null here, so every history entry is released.
            if (!EnableForwardNavigation)
            {
                await ReleaseForwardRoutes();
            }

            return NavigationResult.Success(presentedTask);
        }
        catch (OperationCanceledException)
        {
        }
        finally
        {
            await EndTransitionAnimation();
            IsTransitioning = false;
            SetCurrentValue(IsNavigatingProperty, false);
        }

        return NavigationResult.Failed;
    }

    #endregion Public Methods

    /// <summary>
    /// Walks backwards from the last entry to the one after the current index, awaiting the
    /// view-model's then the view's release hook before removing each entry. With four entries and
    /// index 1, entries 3 and 2 go. With index null, null + 1 stays null and every entry goes.
    /// Working from the end keeps the pending positions valid after each removal.
    /// </summary>
    private async ValueTask ReleaseForwardRoutes()
    {
        if (_history.Count == 0)
        {
            return;
        }

        var lastItemIndex = _history.Count - 1;
        var firstItemIndex = _currentIndex + 1 ?? 0;

        for(int i = lastItemIndex; i >= firstItemIndex; i--)
        {
            var releasingForwardContext = _history[i];

            if (releasingForwardContext.ViewModel is IRouteLifecycle viewModelLifecycle)
            {
                await viewModelLifecycle.OnRouteReleased();
            }

            if (releasingForwardContext.View is IRouteLifecycle viewLifecycle)
            {
                await viewLifecycle.OnRouteReleased();
            }

            _history.RemoveAt(i);
        }
    }

    /// <summary>
    /// Both created hooks are invoked but not awaited. The view-model's hook runs before the
    /// view's.
    /// </summary>
    private void RaiseCreated(INotifyPropertyChanged viewModel, Control view, CancellationToken token)
    {
        if (viewModel is IRouteLifecycle viewModelLifecycle)
        {
            viewModelLifecycle.OnRouteCreated(token);
        }

        if (view is IRouteLifecycle viewLifecycle)
        {
            viewLifecycle.OnRouteCreated(token);
        }
    }

    /// <summary>
    /// Accepts a null context and then does nothing. The view-model is always notified before the
    /// view.
    /// </summary>
    private async ValueTask RaiseDismissing(RouteContext dismissingContext, CancellationToken token)
    {
        if (dismissingContext?.ViewModel is IRouteLifecycle viewModelLifecycle)
        {
            await viewModelLifecycle.OnRouteDismissing(token);
        }

        if (dismissingContext?.View is IRouteLifecycle viewLifecycle)
        {
            await viewLifecycle.OnRouteDismissing(token);
        }
    }

    /// <summary>
    /// Unlike the dismissing and dismissed helpers, this one dereferences the context directly, so
    /// callers must pass a non-null page.
    /// </summary>
    private async ValueTask RaisePresenting(RouteContext presentingContext, bool isFirstPresent, CancellationToken token)
    {
        if (presentingContext.ViewModel is IRouteLifecycle viewModelLifecycle)
        {
            await viewModelLifecycle.OnRoutePresenting(isFirstPresent, token);
        }

        if (presentingContext.View is IRouteLifecycle viewLifecycle)
        {
            await viewLifecycle.OnRoutePresenting(isFirstPresent, token);
        }
    }

    /// <summary>
    /// Takes no token. A null context, such as a push from the root, is skipped.
    /// </summary>
    private async ValueTask RaiseDismissed(RouteContext dismissedContext)
    {
        if (dismissedContext?.ViewModel is IRouteLifecycle viewModelLifecycle)
        {
            await viewModelLifecycle.OnRouteDismissed();
        }

        if (dismissedContext?.View is IRouteLifecycle viewLifecycle)
        {
            await viewLifecycle.OnRouteDismissed();
        }
    }

    /// <summary>
    /// Runs the view-model's hook and then the view's. Callers start it last and return its
    /// ValueTask instead of awaiting it.
    /// </summary>
    private async ValueTask RaisePresented(RouteContext presentedContext, bool isFirstPresent)
    {
        if (presentedContext.ViewModel is IRouteLifecycle viewModelLifecycle)
        {
            await viewModelLifecycle.OnRoutePresented(isFirstPresent);
        }

        if (presentedContext.View is IRouteLifecycle viewLifecycle)
        {
            await viewLifecycle.OnRoutePresented(isFirstPresent);
        }
    }

    /// <summary>
    /// The source is set to this container before the event is raised with the routing strategies
    /// it was registered with.
    /// </summary>
    protected void OnNavigationChanged(RouteModel oldRouteModel, RouteModel newRouteModel)
    {
        var eventArgs = new NavigationChangedEventArgs()
        {
            OldRouteModel = oldRouteModel,
            NewRouteModel = newRouteModel,
            Source = this
        };

        RaiseEvent(eventArgs);
    }

    /// <summary>
    /// Sets the flag first, so every navigation method rejects new calls during the fade. It keeps
    /// the fade-out delay for the slot swap to await, then yields for at least a millisecond.
    /// </summary>
    protected async Task StartTransitionAnimation()
    {
        IsTransitioning = true;
        _transitionFromDelay = CreateAnimateTransitionFromPage(this);
        await Task.Delay(1);
    }

    /// <summary>
    /// Returns at once when no transition is active. The body and the finally can therefore both
    /// call it, and the fade-in still runs only once.
    /// </summary>
    protected async Task EndTransitionAnimation()
    {
        if (!IsTransitioning)
        {
            return;
        }

        if (_transitionFromDelay != null)
        {
            await _transitionFromDelay;
            _transitionFromDelay = null;
        }

        await CreateAnimateTransitionToPage(this);
        IsTransitioning = false;
    }

    /// <summary>
    /// A single key frame at progress 1.0 with value 0 animates opacity from its current value down
    /// to 0. The returned delay is timed from the duration, not from the animation itself. Without
    /// a composition visual, it returns a completed task and no fade happens.
    /// </summary>
    protected Task CreateAnimateTransitionFromPage(Control from)
    {
        if (from is null 
            || ElementComposition.GetElementVisual(from) is not CompositionVisual fromVisual)
        {
            return Task.CompletedTask;
        }

        var transition = fromVisual.Compositor.CreateScalarKeyFrameAnimation();
        transition.InsertKeyFrame(1.0f, 0);
        transition.Duration = _transitionDuration;
        fromVisual.StartAnimation("Opacity", transition);

        return Task.Delay(_transitionDuration);
    }

    /// <summary>
    /// This mirrors the fade-out, animating opacity to 1 over the same duration. Without a visual
    /// there is no fade and no wait.
    /// </summary>
    protected Task CreateAnimateTransitionToPage(Control to)
    {
        if (to is null
            || ElementComposition.GetElementVisual(to) is not CompositionVisual toVisual)
        {
            return Task.CompletedTask;
        }

        var transition = toVisual.Compositor.CreateScalarKeyFrameAnimation();
        transition.InsertKeyFrame(1.0f, 1f);
        transition.Duration = _transitionDuration;
        toVisual.StartAnimation("Opacity", transition);

        return Task.Delay(_transitionDuration);
    }

    /// <summary>
    /// The Conditional attribute removes calls to this method from builds without the DEBUG symbol,
    /// and DebuggerStepThrough makes the debugger step over it.
    /// </summary>
    [Conditional("DEBUG")]
    [DebuggerStepThrough]
    private void DebugLog(string entry)
    {
        if(!EnableDebugLogging) { return; }
    }
}

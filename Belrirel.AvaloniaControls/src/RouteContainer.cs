/*
 * Hosts routed pages as a templated Avalonia control: one root context plus a history list with a
 * nullable current index, where null means the root (or nothing) is showing. Navigation calls
 * build or reuse a RouteContext, then run lifecycle hooks on the view model and the view, mostly
 * in the order dismissing, presenting, view swap, NavigationChanged, dismissed, presented. They
 * then refresh PreviousView, CurrentView and NextView and the CanGoBack/CanGoForward flags.
 * IsNavigating and IsTransitioning turn away calls that arrive while a navigation is running. Two
 * template presenters carry an opacity fade, and the incoming view can be parked on the hidden one
 * while the fade-out runs. A breadcrumb trail is rebuilt from the root and the history up to the
 * current entry whenever NavigationChanged is raised.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Avalonia.VisualTree;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaTheme;
using Belrirel.Ui.Shared.Routing;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Belrirel.AvaloniaControls
{
    public class RouteContainer : TemplatedControl, IRouteNavigator
    {
        // ── Breadcrumbs ──────────────────────────────────────────────────────
        // A read-only navigation trail derived from the static IBreadcrumbSource
        // contract — no host delegates. Rebuilt on the root view model (when it
        // opts in) plus every history endpoint up to the current one.

        private readonly ObservableCollection<IBreadcrumbSource> _breadcrumbs = new();
        /// <summary>
        /// Sources currently subscribed to for PropertyChanged, in trail order: root first, then
        /// history entries. Entries with an empty label stay here even though they are hidden from
        /// Breadcrumbs, so a later label change can make them appear.
        /// </summary>
        private readonly List<IBreadcrumbSource> _observedSources = new();
        /// <summary>
        /// Created lazily on the first read of BreadcrumbNavigateCommand and reused afterwards.
        /// </summary>
        private RelayCommand<IBreadcrumbSource>? _breadcrumbNavigateCommand;
        /// <summary>
        /// Re-entrancy flag: a breadcrumb click that arrives while an earlier traversal is still
        /// awaited is dropped rather than queued.
        /// </summary>
        private bool _isBreadcrumbNavigating;
        // Suppresses per-view rebuilds while a multi-step back navigation runs;
        // the trail is rebuilt once the destination is the current view.
        private bool _suppressBreadcrumbRebuild;

        /// <summary>
        /// The same collection instance is kept for the control's lifetime and is refilled in
        /// place, so bindings never need to re-read the property.
        /// </summary>
        public ObservableCollection<IBreadcrumbSource> Breadcrumbs => _breadcrumbs;

        /// <summary>
        /// Registered with a getter only, so the property is read-only from XAML and bindings.
        /// </summary>
        public static readonly DirectProperty<RouteContainer, ObservableCollection<IBreadcrumbSource>> BreadcrumbsProperty =
             AvaloniaProperty.RegisterDirect<RouteContainer, ObservableCollection<IBreadcrumbSource>>(
            nameof(Breadcrumbs),
            o => o.Breadcrumbs);

        /// <summary>Command that traverses back to the breadcrumb entry it is given.</summary>
        public System.Windows.Input.ICommand BreadcrumbNavigateCommand =>
            _breadcrumbNavigateCommand ??= new RelayCommand<IBreadcrumbSource>(NavigateToBreadcrumb);

        /// <summary>
        /// async void because it is the command's execute handler. Exceptions are caught and
        /// written to debug output so they are not rethrown on the dispatcher.
        /// </summary>
        private async void NavigateToBreadcrumb(IBreadcrumbSource? target)
        {
            // Null parameters and clicks made during a running traversal are ignored.
            if (target is null || _isBreadcrumbNavigating)
                return;

            _isBreadcrumbNavigating = true;
            try
            {
                // The NavigationResult is discarded; a failed traversal simply leaves the current
                // view in place.
                await TryNavigateBackTo(target);
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine($"Error occurred while handling navigation: '{e}'");
            }
            finally
            {
                _isBreadcrumbNavigating = false;
            }
        }

        /// <summary>Navigates the back flow to the history entry tagged with the given breadcrumb source.</summary>
        public async Task<NavigationResult> TryNavigateBackTo(IBreadcrumbSource target, CancellationToken token = default)
        {
            // A null target cannot match any entry.
            if (target is null)
                return NavigationResult.Failed;

            // Already there — nothing to traverse.
            if (_currentIndex is { } current && _history[current].ViewModel == target)
                return NavigationResult.Failed;

            // A back target at the root view model is the root back path.
            if (_rootContext is not null && _rootContext.ViewModel == target)
                return await TryNavigateBackToRoot(token);

            // With the root showing, no history entry lies behind the current view, so nothing
            // else can be reached by going back.
            if (_currentIndex is null)
                return NavigationResult.Failed;

            // A target elsewhere in the history is reached by stepping back;
            // entries at or after the current one cannot be targeted.
            var targetIndex = _history.FindIndex(c => c.ViewModel == target);
            // Not found, the current entry itself, or a forward entry: all of these fail, because
            // only entries behind the current one are reachable by stepping back.
            if (targetIndex < 0 || targetIndex >= _currentIndex.Value)
                return NavigationResult.Failed;

            // Example: current index 4 and target index 1 give 3 steps. The first two steps skip
            // the transition and only the last one fades.
            var steps = _currentIndex.Value - targetIndex;
            var result = NavigationResult.Failed;
            // Each TryNavigateBack raises NavigationChanged, which would rebuild the trail after
            // every intermediate step. This flag turns those rebuilds into no-ops.
            _suppressBreadcrumbRebuild = true;
            try
            {
                for (var i = 0; i < steps; i++)
                {
                    // The result of the last attempted step is returned. Each step runs the full
                    // lifecycle hooks for the entry it leaves and the entry it reaches.
                    result = await TryNavigateBack(skipTransition: i < steps - 1, token);

                    // Stops at the first step that did not navigate, leaving the container on an
                    // intermediate entry; the returned result is that failed step's result.
                    if (!result.HasNavigated)
                        break;
                }
            }
            finally
            {
                // Reset in finally so a step that throws cannot leave breadcrumb rebuilding
                // switched off.
                _suppressBreadcrumbRebuild = false;
            }

            RebuildBreadcrumbs(); // one rebuild for the final destination view
            return result;
        }

        protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
        {
            // Unsubscribing here means view models no longer hold a handler pointing at this
            // control once it leaves the visual tree.
            base.OnDetachedFromVisualTree(e);

            foreach (var source in _observedSources)
                source.PropertyChanged -= OnBreadcrumbSourcePropertyChanged;

            _observedSources.Clear();
            _breadcrumbs.Clear();
        }

        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnAttachedToVisualTree(e);
            // Restores the subscriptions and the trail that were cleared on detach.
            RebuildBreadcrumbs();
        }

        /// <summary>
        /// Resubscribes from scratch each time: it drops all old handlers, collects the root (if it
        /// is a breadcrumb source) and history entries 0 through the current index, subscribes to
        /// them, then refreshes the visible list. Forward entries are never included.
        /// </summary>
        private void RebuildBreadcrumbs()
        {
            if (_suppressBreadcrumbRebuild)
                return;

            // Handlers are removed before the list is cleared, so no source keeps a stale
            // subscription.
            foreach (var observed in _observedSources)
                observed.PropertyChanged -= OnBreadcrumbSourcePropertyChanged;

            _observedSources.Clear();

            if (_rootContext?.ViewModel is IBreadcrumbSource root)
                _observedSources.Add(root);

            if (_currentIndex is { } currentIndex)
            {
                // The Count bound protects the loop if the index ever points past the end of the
                // list.
                for (var i = 0; i <= currentIndex && i < _history.Count; i++)
                {
                    if (_history[i].ViewModel is IBreadcrumbSource source)
                        _observedSources.Add(source);
                }
            }

            // Subscribing only after the list is complete keeps the handler set and
            // _observedSources the same.
            foreach (var source in _observedSources)
                source.PropertyChanged += OnBreadcrumbSourcePropertyChanged;

            RefreshBreadcrumbItems();
        }

        private void OnBreadcrumbSourcePropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Only a null property name (the INotifyPropertyChanged convention for "all properties
            // changed") or a BreadcrumbLabel change can alter which entries are visible.
            if (e.PropertyName is not (null or nameof(IBreadcrumbSource.BreadcrumbLabel)))
                return;

            // PropertyChanged may be raised on any thread, but the refresh mutates a collection
            // bound to the UI, so calls from other threads are posted to the UI thread.
            if (Dispatcher.UIThread.CheckAccess())
                RefreshBreadcrumbItems();
            else
                Dispatcher.UIThread.Post(RefreshBreadcrumbItems);
        }

        // Rebuilding only when the visible sequence actually changed avoids
        // tearing down the breadcrumb items bound to this collection.
        private void RefreshBreadcrumbItems()
        {
            // Sources with a null or empty label are hidden from the trail but stay observed.
            var visible = _observedSources.Where(s => !string.IsNullOrEmpty(s.BreadcrumbLabel)).ToList();

            // Compares source references in order. A visible label changing from "A" to "B" keeps
            // the same sequence and returns here, so only an entry appearing or disappearing
            // causes a rebuild.
            if (_breadcrumbs.SequenceEqual(visible))
                return;

            // Clear followed by one Add per item raises a reset and then individual add
            // notifications.
            _breadcrumbs.Clear();

            foreach (var item in visible)
                _breadcrumbs.Add(item);
        }

        /// <summary>
        /// Read only by DebugLog.
        /// </summary>
        public bool EnableDebugLogging { get; set; }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);

            // The new CurrentView is moved into the presenters before logical-child bookkeeping
            // runs, so a view that was staged is promoted rather than re-parented.
            if (change.Property == CurrentViewProperty)
                PresentCurrentView();

            if (change.Property == PreviousViewProperty ||
                change.Property == CurrentViewProperty ||
                change.Property == NextViewProperty)
            {
                // The same handling applies to all three view slots. SwapLogicalChild compares the
                // values and not the slot, because a control often moves from one slot to another.
                SwapLogicalChild(change.GetOldValue<Control?>(), change.GetNewValue<Control?>());
            }
        }

        /// <summary>
        /// A view can sit in several slots over a navigation (for example, NextView becomes
        /// CurrentView). The old child is therefore removed from LogicalChildren only when no slot
        /// and no staged back-presenter content still refers to it.
        /// </summary>
        private void SwapLogicalChild(Control? oldChild, Control? newChild)
        {
            if (ReferenceEquals(oldChild, newChild))
                return;

            if (oldChild is not null && !ReferenceEquals(oldChild, PreviousView) &&
                !ReferenceEquals(oldChild, CurrentView) && !ReferenceEquals(oldChild, NextView) &&
                !ReferenceEquals(oldChild, _backPresenter?.Content))
            {
                LogicalChildren.Remove(oldChild);
            }

            // The Contains check avoids adding a control twice when it enters through a second
            // slot.
            if (newChild is not null && !LogicalChildren.Contains(newChild))
                LogicalChildren.Add(newChild);
        }



        /// <summary>
        /// String entry point. A UriRouteHandler may consume the route as an action and return
        /// success with an already completed task, leaving the navigation state untouched.
        /// Otherwise the route is deserialized, and a null model fails.
        /// </summary>
        public Task<NavigationResult> TryNavigateTo(
            string? route,
            NavigationPlacement placement,
            CancellationToken token = default)
        {
            if ((RouteHandler as UriRouteHandler)?.TryHandleAction(route!) == true)
                return Task.FromResult(NavigationResult.Success(Task.CompletedTask));

            var routeModel = RouteHandler?.Deserialize(route, true);

            if (routeModel is null)
                return Task.FromResult(NavigationResult.Failed);

            return TryNavigateTo(routeModel, placement, token);
        }

        /// <summary>
        /// Fails immediately without a RouteHandler, while another navigation or transition is
        /// running, or when the token is already cancelled.
        /// </summary>
        public async Task<NavigationResult> TryNavigateTo(RouteModel routeModel, NavigationPlacement placement, CancellationToken token = default)
        {
            if (RouteHandler is null || IsNavigating || IsTransitioning || token.IsCancellationRequested)
                return NavigationResult.Failed;

            // BackOrReplaceHistory becomes a plain back navigation when the entry just behind the
            // current one (the root when the index is 0) has the same endpoint. Otherwise it is
            // treated as ReplaceHistory. GetPreviousContext is null when the root is showing.
            if (placement == NavigationPlacement.BackOrReplaceHistory)
            {
                if (this.GetPreviousContext()?.Model.Endpoint == routeModel.Endpoint)
                {
                    return await TryNavigateBack(skipTransition: false, token);
                }

                placement = NavigationPlacement.ReplaceHistory;
            }

            RouteContext? context = null;

            _stopwatch.Restart();
            try
            {
                // Setting IsNavigating first makes any concurrent navigation call fail at its
                // guard.
                SetCurrentValue(IsNavigatingProperty, true);
                // Starts the fade-out before the view is created, so factory and hydration work
                // overlaps the animation.
                await StartTransitionAnimation();

                if (placement == NavigationPlacement.PushWithReuse)
                {
                    // PushWithReuse takes the first history entry with the same endpoint. That
                    // entry keeps its existing view and view model (no creation or rehydration)
                    // and is appended again at the end by TryNavigateToCore.
                    context = _history.FirstOrDefault(x => x.Model.Endpoint == routeModel.Endpoint);
                    if (context is not null)
                    {
                        var reusedIndex = _history.IndexOf(context);
                        _history.Remove(context);

                        // Any slot showing the reused view is cleared, which also drops it from
                        // LogicalChildren through SwapLogicalChild.
                        PreviousView = !ReferenceEquals(PreviousView, context.View) ? PreviousView : null;
                        CurrentView = !ReferenceEquals(CurrentView, context.View) ? CurrentView : null;
                        NextView = !ReferenceEquals(NextView, context.View) ? NextView : null;


                        // When the removed entry lay at or before the current one, the index is
                        // shifted down one. Index 0 becomes null, which marks the root as current.
                        if (reusedIndex <= _currentIndex)
                            _currentIndex = _currentIndex is > 0 ? _currentIndex - 1 : null;
                    }
                }

                if (context is null)
                {
                    // Fails when no factory matches; the finally block still ends the transition.
                    if (!RouteHandler.TryGetFactory(routeModel, out var factory))
                        return NavigationResult.Failed;

                    var state = routeModel.State;

                    // The factory's view must be a Control or this cast throws.
                    var view = (Control)factory.CreateView(state);
                    var viewModel = factory.CreateViewModel(state);

                    // The navigator is attached and OnRouteCreated runs before hydration, so both
                    // see the freshly created pair.
                    RaiseCreated(viewModel, view, token);

                    // Letting the view model and the view hydrate after creation
                    if (viewModel is IRouteHydrator hydratingViewModel && hydratingViewModel.CanRehydrate(state))
                    {
                        await hydratingViewModel.Rehydrate(state);
                    }

                    if (view is IRouteHydrator hydratedView && hydratedView.CanRehydrate(state))
                    {
                        await hydratedView.Rehydrate(state);
                    }

                    // DataContext is assigned only after both hydration steps have finished.
                    view.DataContext = viewModel;
                    context = new RouteContext(routeModel.ToString()!, routeModel, view, viewModel);
                }

                // The finally block below also runs on these success paths. Because
                // TryNavigateToCore already ended the transition, the second
                // EndTransitionAnimation only clears the staged presenter.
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
        /// Same flow as TryNavigateTo, but the view and view model come ready-made from the
        /// DirectRouteModel. No RouteHandler is needed, and there is no factory, OnRouteCreated or
        /// rehydration, only navigator attachment.
        /// </summary>
        public async Task<NavigationResult> TryDirectNavigateTo(DirectRouteModel routeModel, NavigationPlacement placement, CancellationToken token = default)
        {
            if (IsNavigating || IsTransitioning || token.IsCancellationRequested)
                return NavigationResult.Failed;

            // Only UnwindOrReplaceHistory is mapped here; BackOrReplaceHistory passes through and
            // is treated like ReplaceHistory by TryNavigateToCore.
            if (placement == NavigationPlacement.UnwindOrReplaceHistory)
                placement = NavigationPlacement.ReplaceHistory;

            RouteContext? context = null;

            try
            {
                SetCurrentValue(IsNavigatingProperty, true);
                await StartTransitionAnimation();

                if (placement == NavigationPlacement.PushWithReuse)
                {
                    context = _history.FirstOrDefault(x => x.Model.Endpoint == routeModel.Endpoint);
                    if (context is not null)
                    {
                        var reusedIndex = _history.IndexOf(context);
                        _history.Remove(context);

                        PreviousView = !ReferenceEquals(PreviousView, context.View) ? PreviousView : null;
                        CurrentView = !ReferenceEquals(CurrentView, context.View) ? CurrentView : null;
                        NextView = !ReferenceEquals(NextView, context.View) ? NextView : null;

                        // Same index shift as in TryNavigateTo: removing an entry at or before the
                        // current one moves the index down, and 0 becomes null (root).
                        if (reusedIndex <= _currentIndex)
                            _currentIndex = _currentIndex is > 0 ? _currentIndex - 1 : null;
                    }
                }

                if (context is null)
                {
                    var viewModel = routeModel.ViewModel;
                    var view = routeModel.View;

                    view.DataContext = viewModel;
                    (viewModel as IRouteNavigatorAware)?.AttachNavigator(this);

                    context = new RouteContext(routeModel.ToString()!, routeModel, view, viewModel);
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
        /// Handles every placement except ReplaceRoot by appending presentingContext after the
        /// current entry, once all forward entries have been released.
        /// </summary>
        private async Task<NavigationResult> TryNavigateToCore(RouteContext presentingContext, NavigationPlacement placement, CancellationToken token = default)
        {
            if (token.IsCancellationRequested)
            {
                return NavigationResult.Failed;
            }

            // ReplaceRoot swaps the root context and leaves the history untouched.
            if (placement == NavigationPlacement.ReplaceRoot)
            {
                return await TryNavigateRoot(presentingContext, token);
            }

            try
            {
                RouteContext? dismissingContext = null;

                // Replace resets the index to null, so the ReleaseForwardRoutes below releases the
                // whole history. Example: [A,B,C] at index 2, replaced by X, dismisses C, releases
                // C, B and A, and ends as [X] at index 0 with the root behind it.
                if (placement == NavigationPlacement.ReplaceHistory ||
                    placement == NavigationPlacement.BackOrReplaceHistory)
                {
                    if (_currentIndex is not null)
                        dismissingContext = _history[_currentIndex.Value];
                    _currentIndex = null;
                }
                else if (placement == NavigationPlacement.UnwindOrReplaceHistory)
                {
                    // Unwind cuts the history back to just before the last entry with the same
                    // endpoint. Example: [A,B,C,D] with B matching gives index 0, so B, C and D
                    // are released and the new entry lands at 1. A missing match, or a match at
                    // index 0, releases everything.
                    var lastIndex =
                        _history.FindLastIndex(x => x.Model.Endpoint == presentingContext.Model.Endpoint) is
                            var foundIndex and >= 0
                            ? foundIndex
                            : 0;

                    _currentIndex = lastIndex > 0 ? lastIndex - 1 : null;
                }
                else if ((placement == NavigationPlacement.Push || placement == NavigationPlacement.PushWithReuse) && _currentIndex is not null)
                {
                    dismissingContext = _history[_currentIndex.Value];
                }


                // _isRoot is true while the root view is current, so it becomes the page being
                // dismissed.
                if (dismissingContext is null && _isRoot)
                {
                    dismissingContext = _rootContext;
                }

                // Order matters: the outgoing page is told first, forward entries are released so
                // the new entry is appended right after the current one, and then the incoming
                // page is prepared.
                await RaiseDismissing(dismissingContext, token);

                await ReleaseForwardRoutes();

                await RaisePresenting(presentingContext, isFirstPresent: true, token);

                _history.Add(presentingContext);
                // A null index plus one stays null and falls back to 0; otherwise, for example,
                // index 2 becomes 3.
                _currentIndex = _currentIndex + 1 ?? 0;

                var correspondingIndex = _currentIndex.Value;

                // Waits for the fade-out, meanwhile parking the new view on the back presenter
                // when possible.
                await AwaitTransitionFrom(presentingContext.View);

                NextView = null;
                CurrentView = _history.ElementAtOrDefault(correspondingIndex)?.View;
                // At index 0 the previous slot falls back to the root view, if there is one.
                PreviousView = _history.ElementAtOrDefault(correspondingIndex - 1)?.View ?? _rootContext?.View;

                OnNavigationChanged(dismissingContext?.Model, presentingContext.Model);

                // Cleared after NavigationChanged, so the CanGoBack test below sees _isRoot false
                // and is true whenever a previous view or a root exists.
                _isRoot = false;

                SetCanGoBack(this, PreviousView is not null || (!_isRoot && _rootContext is not null));
                SetCanGoForward(this, false);

                // Runs queued dispatcher jobs of Input priority and above synchronously, so work
                // queued by the view swap is processed before the dismissed hooks run.
                Dispatcher.UIThread.RunJobs(DispatcherPriority.Input);

                await RaiseDismissed(dismissingContext);
                await ReleaseForwardRoutes();

                // IsNavigating is cleared and the fade-in finishes before OnRoutePresented starts.
                // The presented ValueTask is handed back unawaited inside the result.
                SetCurrentValue(IsNavigatingProperty, false);

                await EndTransitionAnimation();
                return NavigationResult.Success(RaisePresented(presentingContext, isFirstPresent: true));
            }
            catch (OperationCanceledException)
            {
                // ignore
            }
            finally
            {
                _stopwatch.Stop();
            }

            return NavigationResult.Failed;
        }

        /// <summary>
        /// Swaps the root context. The new root's view takes whichever slot held the old root's
        /// view: previous, current (also used when nothing is showing yet) or next. Hooks and
        /// NavigationChanged run only for the path taken, and the history is not touched.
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

                var shouldRaisePresented = false;

                // The root is behind the current entry: only the hidden previous slot changes,
                // with no fade wait and no NavigationChanged.
                if (dismissingContext != null && ReferenceEquals(PreviousView, dismissingContext.View))
                {
                    await RaiseDismissing(dismissingContext, token);

                    PreviousView = presentingContext.View;

                    await RaisePresenting(presentingContext, isFirstPresent: true, token);
                    shouldRaisePresented = true;
                }
                else if ((dismissingContext != null && ReferenceEquals(CurrentView, dismissingContext.View)) || CurrentView == null)
                {
                    await RaiseDismissing(dismissingContext, token);
                    await RaisePresenting(presentingContext, isFirstPresent: true, token);

                    await AwaitTransitionFrom(presentingContext.View);

                    CurrentView = presentingContext.View;
                    OnNavigationChanged(dismissingContext?.Model, presentingContext.Model);
                    shouldRaisePresented = true;

                    // _isRoot becomes true only here, where the new root is actually on screen.
                    _isRoot = true;
                }
                else if (dismissingContext != null && ReferenceEquals(NextView, dismissingContext.View))
                {
                    await RaiseDismissing(dismissingContext, token);

                    NextView = presentingContext.View;

                    await RaisePresenting(presentingContext, isFirstPresent: true, token);
                    shouldRaisePresented = true;
                }

                SetCanGoBack(this, PreviousView is not null || (!_isRoot && _rootContext is not null));
                SetCanGoForward(this, false);

                Dispatcher.UIThread.RunJobs(DispatcherPriority.Input);
                await RaiseDismissed(dismissingContext);

                // The old root receives its release hooks after its dismissed hooks, whichever
                // branch ran.
                if (oldRootContext is not null)
                {
                    (oldRootContext.ViewModel as IRouteLifecycle)?.OnRouteReleased();
                    (oldRootContext.View as IRouteLifecycle)?.OnRouteReleased();
                }

                SetCurrentValue(IsNavigatingProperty, false);

                await EndTransitionAnimation();
                // If the old root's view was in no slot, the new root is never presented and the
                // result carries no presented task.
                return NavigationResult.Success(
                    shouldRaisePresented ? RaisePresented(presentingContext, isFirstPresent: true) : null);
            }
            catch (OperationCanceledException) { }
            finally
            {
                // TryNavigateRoot does not start a transition itself; this finishes one the
                // calling TryNavigateTo or TryDirectNavigateTo started.
                await EndTransitionAnimation();
                IsTransitioning = false;
                SetCurrentValue(IsNavigatingProperty, false);
            }

            return NavigationResult.Failed;
        }

        /// <summary>
        /// Requires the inherited CanGoForward flag, EnableForwardNavigation, no running
        /// navigation, and an entry after the current one. A null index means the root is showing
        /// and history[0] is next.
        /// </summary>
        public async Task<NavigationResult> TryNavigateForward(bool skipTransition = false, CancellationToken token = default)
        {
            if (!GetCanGoForward(this) ||
                !EnableForwardNavigation ||
                IsNavigating ||
                IsTransitioning ||
                _currentIndex + 1 >= _history.Count)
            {
                return NavigationResult.Failed;
            }

            try
            {
                SetCurrentValue(IsNavigatingProperty, true);
                RouteContext presentingContext, dismissingContext;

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

                if (!skipTransition)
                {
                    await StartTransitionAnimation();
                }

                await RaiseDismissing(dismissingContext, token);
                await RaisePresenting(presentingContext, isFirstPresent: false, token);

                if (!skipTransition)
                {
                    await AwaitTransitionFrom(presentingContext.View);
                }

                // Example: index 1 becomes 2; the slots are then rebuilt around 2, with the root
                // view used as previous when the index is 0.
                _currentIndex = _currentIndex is null ? 0 : _currentIndex + 1;
                NextView = _history.ElementAtOrDefault(_currentIndex.Value + 1)?.View;
                CurrentView = _history.ElementAtOrDefault(_currentIndex.Value)?.View;
                PreviousView = _history.ElementAtOrDefault(_currentIndex.Value - 1)?.View ?? _rootContext?.View;

                OnNavigationChanged(dismissingContext?.Model, presentingContext.Model);

                _isRoot = false;

                // After moving forward there is always the root or an earlier entry behind.
                SetCanGoBack(this, true);
                SetCanGoForward(this, NextView is not null);
                Dispatcher.UIThread.RunJobs(DispatcherPriority.Input);

                await RaiseDismissed(dismissingContext);
                SetCurrentValue(IsNavigatingProperty, false);

                if (!skipTransition)
                {
                    await EndTransitionAnimation();
                }
                var presentedTask = RaisePresented(presentingContext, isFirstPresent: false);
                return NavigationResult.Success(presentedTask);
            }
            catch (OperationCanceledException) { }
            finally
            {
                // Only a navigation that started a transition finishes one here.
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
        /// Requires CanGoBack, no running navigation and a non-null index; with the root showing
        /// there is nothing behind. The entry presented is the previous history entry, or the root
        /// at index 0.
        /// </summary>
        public async Task<NavigationResult> TryNavigateBack(bool skipTransition = false, CancellationToken token = default)
        {
            if (!GetCanGoBack(this) ||
                IsNavigating ||
                IsTransitioning ||
                _currentIndex is null)
            {
                return NavigationResult.Failed;
            }

            // At index 0 the root is presented; without a root the call fails before any state
            // changes.
            var presentingContext = (_currentIndex.Value - 1) >= 0 ? _history[_currentIndex.Value - 1] : _rootContext;

            if (presentingContext is null)
                return NavigationResult.Failed;

            try
            {
                SetCurrentValue(IsNavigatingProperty, true);
                var dismissingContext = _history[_currentIndex.Value];

                if (!skipTransition)
                {
                    await StartTransitionAnimation();
                }

                await RaiseDismissing(dismissingContext, token);
                // Explicit checks between hooks abort before any slot changes. The catch below
                // turns that into Failed, although the dismissing hooks have already run.
                token.ThrowIfCancellationRequested();
                await RaisePresenting(presentingContext, isFirstPresent: false, token);
                token.ThrowIfCancellationRequested();

                if (!skipTransition)
                {
                    await AwaitTransitionFrom(presentingContext.View);
                }

                // Example: index 3 goes to 2 with previous history[1]; index 1 goes to 0 with
                // previous the root view; index 0 goes to null (root showing) with no previous
                // view.
                _currentIndex = _currentIndex is > 0 ? _currentIndex - 1 : null;
                PreviousView = _currentIndex switch
                {
                    > 0 => _history[_currentIndex.Value - 1].View,
                    0 => _rootContext?.View,
                    _ => null,
                };

                CurrentView = presentingContext.View;
                // The dismissed view stays reachable as NextView only when forward navigation is
                // on; its history entry is kept in either case until ReleaseForwardRoutes runs.
                NextView = EnableForwardNavigation ? dismissingContext.View : null;

                OnNavigationChanged(dismissingContext?.Model, presentingContext.Model);

                // Derived from the view actually shown, so landing on history[0] leaves _isRoot
                // false.
                _isRoot = _rootContext is not null && CurrentView == _rootContext?.View;

                // At index 0 with a root that is not showing, going back is still possible,
                // because the root lies behind.
                SetCanGoBack(this, _currentIndex is > 0 || (_rootContext is not null && CurrentView != _rootContext?.View));
                SetCanGoForward(this, EnableForwardNavigation);

                Dispatcher.UIThread.RunJobs(DispatcherPriority.Input);

                await RaiseDismissed(dismissingContext);
                SetCurrentValue(IsNavigatingProperty, false);

                if (!skipTransition)
                {
                    await EndTransitionAnimation();
                }
                var presentedTask = RaisePresented(presentingContext, isFirstPresent: false);
                // Without forward navigation, every entry after the new current one, including the
                // page just left, is released after its presented hooks have started.
                if (!EnableForwardNavigation)
                {
                    await ReleaseForwardRoutes();
                }
                return NavigationResult.Success(presentedTask);
            }
            catch (OperationCanceledException) { }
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
        /// Jumps straight to the root from any depth with a single transition. Only the current
        /// entry gets dismissing and dismissed hooks, and the history is kept so forward navigation
        /// can return to history[0].
        /// </summary>
        public async Task<NavigationResult> TryNavigateBackToRoot(CancellationToken token = default)
        {
            if (!GetCanGoBack(this) || IsNavigating || IsTransitioning || _currentIndex is null || _rootContext is null || CurrentView == _rootContext.View)
            {
                return NavigationResult.Failed;
            }

            var dismissingContext = _history[_currentIndex.Value];
            var presentingContext = _rootContext;

            try
            {
                SetCurrentValue(IsNavigatingProperty, true);

                await StartTransitionAnimation();
                await RaiseDismissing(dismissingContext, token);
                await RaisePresenting(presentingContext, isFirstPresent: false, token);
                await AwaitTransitionFrom(presentingContext.View);

                // A null index marks the root as current, and nothing lies behind it.
                _currentIndex = null;
                PreviousView = null;

                CurrentView = presentingContext.View;
                // The first history entry becomes the forward target only when forward navigation
                // is on and entries exist.
                NextView = EnableForwardNavigation && _history.Count > 0 ? _history[0].View : null;
                _isRoot = true;

                OnNavigationChanged(dismissingContext?.Model, presentingContext.Model);
                _isRoot = _rootContext is not null && CurrentView == _rootContext?.View;

                SetCanGoBack(this, false);
                SetCanGoForward(this, EnableForwardNavigation && _history.Count > 0);

                Dispatcher.UIThread.RunJobs(DispatcherPriority.Input);

                await RaiseDismissed(dismissingContext);
                SetCurrentValue(IsNavigatingProperty, false);

                await EndTransitionAnimation();
                var presentedTask = RaisePresented(presentingContext, isFirstPresent: false);
                // With the index null, this releases the entire history.
                if (!EnableForwardNavigation)
                {
                    await ReleaseForwardRoutes();
                }
                return NavigationResult.Success(presentedTask);
            }
            catch (OperationCanceledException) { }
            finally
            {
                await EndTransitionAnimation();
                IsTransitioning = false;
                SetCurrentValue(IsNavigatingProperty, false);
            }

            return NavigationResult.Failed;
        }

        /// <summary>
        /// Sets the index to null so ReleaseForwardRoutes releases every history entry, then
        /// releases the root and clears _rootContext. The view slots and navigation flags are not
        /// changed here.
        /// </summary>
        public async ValueTask ReleaseAllRoutes()
        {
            _currentIndex = null;

            await ReleaseForwardRoutes();

            if (_rootContext is { } rootContext)
            {
                _rootContext = null;

                if (rootContext.ViewModel is IRouteLifecycle lifecycleViewModel)
                    await lifecycleViewModel.OnRouteReleased();

                if (rootContext.View is IRouteLifecycle lifecycleView)
                    await lifecycleView.OnRouteReleased();
            }
        }

        /// <summary>
        /// Releases entries from the end down to the one after the current index. Each gets view
        /// model release, the inactive page flag and view release before it is removed. Walking
        /// backwards keeps the remaining indices valid; for example, count 5 and current 1 release
        /// 4, 3, then 2.
        /// </summary>
        private async ValueTask ReleaseForwardRoutes()
        {
            if (_history.Count == 0)
            {
                return;
            }
            var i = _history.Count - 1;
            // A null index yields 0, so all entries are released.
            var firstItemIndex = _currentIndex + 1 ?? 0;

            while (i >= firstItemIndex)
            {
                var releasingForwardContext = _history[i];

                if (releasingForwardContext.ViewModel is IRouteLifecycle releasingForwardViewModelLifecycle)
                    await releasingForwardViewModelLifecycle.OnRouteReleased();

                SetIsPageActive(releasingForwardContext.View, false);

                if (releasingForwardContext.View is IRouteLifecycle releasingForwardViewLifecycle)
                    await releasingForwardViewLifecycle.OnRouteReleased();


                _history.RemoveAt(i);
                i--;
            }
        }

        /// <summary>
        /// The entry one step behind the current view: a history entry, the root when the index is
        /// 0, or null when the root is showing.
        /// </summary>
        private RouteContext? GetPreviousContext() =>
            _currentIndex switch
            {
                > 0 => _history[_currentIndex.Value - 1],
                0 => _rootContext,
                _ => null,
            };

        /// <summary>
        /// Runs once, only for contexts built by a factory, and before hydration.
        /// </summary>
        private void RaiseCreated(INotifyPropertyChanged viewModel, Control view, CancellationToken token)
        {
            (viewModel as IRouteNavigatorAware)?.AttachNavigator(this);

            if (viewModel is IRouteLifecycle lifecycleViewModel)
                lifecycleViewModel.OnRouteCreated(token);

            if (view is IRouteLifecycle lifecycleView)
                lifecycleView.OnRouteCreated(token);
        }

        /// <summary>
        /// A null context is allowed and does nothing. The view model is notified first, then the
        /// view is marked inactive, then the view is notified.
        /// </summary>
        private async ValueTask RaiseDismissing(RouteContext? dismissingContext, CancellationToken token)
        {
            if (dismissingContext?.ViewModel is IRouteLifecycle dismissingViewModelLifecycle)
                await dismissingViewModelLifecycle.OnRouteDismissing(token);

            if (dismissingContext?.View is { } view)
                SetIsPageActive(view, false);

            if (dismissingContext?.View is IRouteLifecycle dismissingViewLifecycle)
                await dismissingViewLifecycle.OnRouteDismissing(token);
        }

        /// <summary>
        /// IsPageActive is set only after both presenting hooks have completed.
        /// </summary>
        private async ValueTask RaisePresenting(RouteContext presentingContext, bool isFirstPresent, CancellationToken token)
        {
            if (presentingContext.ViewModel is IRouteLifecycle presentingViewModelLifecycle)
                await presentingViewModelLifecycle.OnRoutePresenting(isFirstPresent, token);

            if (presentingContext.View is IRouteLifecycle presentingViewLifecycle)
                await presentingViewLifecycle.OnRoutePresenting(isFirstPresent, token);

            SetIsPageActive(presentingContext.View, true);
        }

        /// <summary>
        /// Takes no token, so the dismissed hooks run even after the caller's token has been
        /// cancelled.
        /// </summary>
        private async ValueTask RaiseDismissed(RouteContext? dismissedContext)
        {
            if (dismissedContext?.ViewModel is IRouteLifecycle dismissedViewModelLifecycle)
                await dismissedViewModelLifecycle.OnRouteDismissed();

            if (dismissedContext?.View is IRouteLifecycle dismissedViewLifecycle)
                await dismissedViewLifecycle.OnRouteDismissed();
        }

        /// <summary>
        /// Returned to callers as the task wrapped in NavigationResult.Success rather than awaited
        /// by the navigation itself.
        /// </summary>
        private async ValueTask RaisePresented(RouteContext presentedContext, bool isFirstPresent)
        {
            if (presentedContext.ViewModel is IRouteLifecycle presentedViewModelLifecycle)
                await presentedViewModelLifecycle.OnRoutePresented(isFirstPresent);

            if (presentedContext.View is IRouteLifecycle presentedViewLifecycle)
                await presentedViewLifecycle.OnRoutePresented(isFirstPresent);
        }

        /// <summary>
        /// Registered for both tunnel and bubble routing, so ancestors can observe navigation on
        /// either pass.
        /// </summary>
        public static readonly RoutedEvent<NavigationChangedEventArgs> NavigationChangedEvent =
            RoutedEvent.Register<RouteContainer, NavigationChangedEventArgs>(nameof(NavigationChanged), RoutingStrategies.Bubble | RoutingStrategies.Tunnel);

        public event EventHandler<NavigationChangedEventArgs> NavigationChanged
        {
            add => AddHandler(NavigationChangedEvent, value);
            remove => RemoveHandler(NavigationChangedEvent, value);
        }

        protected void OnNavigationChanged(RouteModel? oldRouteModel, RouteModel newRouteModel)
        {
            // The trail is rebuilt before the event is raised, so handlers already see the updated
            // breadcrumbs.
            RebuildBreadcrumbs();

            var navigationChangedArgs = new NavigationChangedEventArgs
            {
                OldRouteModel = oldRouteModel,
                NewRouteModel = newRouteModel,
                Source = this
            };
            RaiseEvent(navigationChangedArgs);
        }

        /// <summary>
        /// Needed by TryNavigateTo for factories and route deserialization; TryDirectNavigateTo
        /// works without it.
        /// </summary>
        public static readonly DirectProperty<RouteContainer, IRouteHandler?> RouteHandlerProperty =
            AvaloniaProperty.RegisterDirect<RouteContainer, IRouteHandler?>(
                nameof(RouteHandler),
                o => o.RouteHandler,
                (o, v) => o.RouteHandler = v);

        private IRouteHandler? _routeHandler;
        public IRouteHandler? RouteHandler
        {
            get => _routeHandler;
            set => SetAndRaise(RouteHandlerProperty, ref _routeHandler, value);
        }

        /// <summary>
        /// The public setter lambda goes through the private setter; navigation code changes the
        /// value through SetCurrentValue.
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
        /// Defaults to OneWayToSource, so a binding pushes this control's transition state out to
        /// its source.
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
        /// Fades the whole container out, not one page. The fade-out delay task is stored for
        /// AwaitTransitionFrom and EndTransitionAnimation.
        /// </summary>
        protected async Task StartTransitionAnimation()
        {
            IsTransitioning = true;
            _transitionFromDelay = CreateAnimateTransitionFromPage(this);
            // Yield once so the fade-out can start before the navigation continues.
            await Task.Delay(1);
        }

        /// <summary>
        /// Always clears any staged view. Only when a transition is active does it wait for the
        /// rest of the fade-out, run the fade-in and clear IsTransitioning, so repeated calls in
        /// one navigation are harmless.
        /// </summary>
        protected async Task EndTransitionAnimation()
        {
            ClearStaged();

            if (!IsTransitioning)
                return;

            if (_transitionFromDelay is { } delay)
            {
                await delay;
                _transitionFromDelay = null;
            }

            await CreateAnimateTransitionToPage(this);
            IsTransitioning = false;
        }

        /// <summary>
        /// Animates opacity from its current value to 0 over TransitionDuration, and returns a
        /// delay of the same length as its completion. A zero or negative duration, or a control
        /// without a composition visual, gives no animation and a completed task.
        /// </summary>
        protected Task CreateAnimateTransitionFromPage(Control? from)
        {
            if (TransitionDuration <= TimeSpan.Zero
                || from is not { } visual
                || Avalonia.Rendering.Composition.ElementComposition.GetElementVisual(visual) is not { } visualElement)
            {
                return Task.CompletedTask;
            }

            var animation = visualElement.Compositor.CreateScalarKeyFrameAnimation();
            animation.InsertKeyFrame(1.0f, 0f);
            animation.Duration = TransitionDuration;
            visualElement.StartAnimation("Opacity", animation);
            return Task.Delay(TransitionDuration);
        }

        protected Task CreateAnimateTransitionToPage(Control? to)
        {
            if (TransitionDuration <= TimeSpan.Zero
                || to is not { } visual
                || Avalonia.Rendering.Composition.ElementComposition.GetElementVisual(visual) is not { } visualElement)
            {
                return Task.CompletedTask;
            }

            var animation = visualElement.Compositor.CreateScalarKeyFrameAnimation();
            // The fade-in target is full opacity, undoing the fade-out.
            animation.InsertKeyFrame(1.0f, 1f);
            animation.Duration = TransitionDuration;
            visualElement.StartAnimation("Opacity", animation);
            return Task.Delay(TransitionDuration);
        }

        /// <summary>
        /// A plain CLR property, so it cannot be styled or bound. Zero or negative values switch
        /// off the fades and the staging of views.
        /// </summary>
        public TimeSpan TransitionDuration { get; set; } = TimeSpan.FromMilliseconds(200);

        /// <summary>
        /// Read-only direct property; subclasses set it through the protected setter, which raises
        /// OnPropertyChanged and updates logical children.
        /// </summary>
        public static readonly DirectProperty<RouteContainer, Control?> PreviousViewProperty =
            AvaloniaProperty.RegisterDirect<RouteContainer, Control?>(
                nameof(PreviousView),
                o => o.PreviousView);

        public static readonly DirectProperty<RouteContainer, Control?> CurrentViewProperty =
           AvaloniaProperty.RegisterDirect<RouteContainer, Control?>(
               nameof(CurrentView),
               o => o.CurrentView);

        public static readonly DirectProperty<RouteContainer, Control?> NextViewProperty =
            AvaloniaProperty.RegisterDirect<RouteContainer, Control?>(
                nameof(NextView),
                o => o.NextView);

        private Control? _previousView;
        public Control? PreviousView
        {
            get => _previousView;
            protected set => SetAndRaise(PreviousViewProperty, ref _previousView, value);
        }

        private Control? _currentView;
        public Control? CurrentView
        {
            get => _currentView;
            protected set => SetAndRaise(CurrentViewProperty, ref _currentView, value);
        }

        private Control? _nextView;
        public Control? NextView
        {
            get => _nextView;
            protected set => SetAndRaise(NextViewProperty, ref _nextView, value);
        }

        /// <summary>
        /// Decides whether back navigation keeps the pages it leaves as forward targets or releases
        /// them.
        /// </summary>
        public static readonly StyledProperty<bool> EnableForwardNavigationProperty =
            AvaloniaProperty.Register<RouteContainer, bool>(nameof(EnableForwardNavigation));

        public bool EnableForwardNavigation
        {
            get => GetValue(EnableForwardNavigationProperty);
            set => SetValue(EnableForwardNavigationProperty, value);
        }

        /// <summary>
        /// Attached with inheritance and OneWayToSource. The container sets it on itself, so pages
        /// inside read the inherited value, and the navigation guards read it back from the
        /// container.
        /// </summary>
        public static readonly AttachedProperty<bool> CanGoBackProperty =
            AvaloniaProperty.RegisterAttached<RouteContainer, RouteContainer, bool>("CanGoBack", false, true, BindingMode.OneWayToSource);

        public static readonly AttachedProperty<bool> CanGoForwardProperty =
            AvaloniaProperty.RegisterAttached<RouteContainer, RouteContainer, bool>("CanGoForward", false, true, BindingMode.OneWayToSource);

        /// <summary>
        /// Set per page view; as an inherited property, controls inside a page see that page's
        /// active state.
        /// </summary>
        public static readonly AttachedProperty<bool> IsPageActiveProperty =
            AvaloniaProperty.RegisterAttached<RouteContainer, Control, bool>("IsPageActive", false, true, BindingMode.OneWayToSource);

        /// <summary>
        /// Defaults to true; nothing in this control reads it.
        /// </summary>
        public static readonly AttachedProperty<bool> ShowsNavBarProperty =
            AvaloniaProperty.RegisterAttached<RouteContainer, Control, bool>("ShowsNavBar", true);
        public static void SetCanGoBack(Control page, bool value) => page.SetValue(CanGoBackProperty, value);
        public static bool GetCanGoBack(Control page) => page.GetValue(CanGoBackProperty);

        public static void SetCanGoForward(Control page, bool value) => page.SetValue(CanGoForwardProperty, value);
        public static bool GetCanGoForward(Control page) => page.GetValue(CanGoForwardProperty);

        public static void SetIsPageActive(Control page, bool value) => page.SetValue(IsPageActiveProperty, value);
        public static bool GetIsPageActive(Control page) => page.GetValue(IsPageActiveProperty);

        public static void SetShowsNavBar(Control page, bool value) => page.SetValue(ShowsNavBarProperty, value);
        public static bool GetShowsNavBar(Control page) => page.GetValue(ShowsNavBarProperty);


        /// <summary>
        /// Entries in navigation order; entries after _currentIndex are forward targets.
        /// </summary>
        private readonly List<RouteContext> _history = new();
        private readonly Stopwatch _stopwatch = new();
        /// <summary>
        /// Null while the root is showing or before any history navigation; otherwise a valid index
        /// into _history.
        /// </summary>
        private int? _currentIndex;
        private RouteContext? _rootContext;
        /// <summary>
        /// True while the root view is current, so a following push dismisses the root.
        /// </summary>
        private bool _isRoot;

        // Transition presenters: two presenters hold the outgoing and incoming
        // views so each page visual lives in exactly one tree. The incoming view
        // may be parked on the back presenter while the fade-out runs and is
        // then promoted by swapping the presenters.
        private ContentPresenter? _frontPresenter;
        private ContentPresenter? _backPresenter;
        /// <summary>
        /// The pending fade-out delay. It is awaited by AwaitTransitionFrom and again, then
        /// cleared, by EndTransitionAnimation.
        /// </summary>
        private Task? _transitionFromDelay;

        /// <summary>
        /// Waits for the pending fade-out, if any. A view pre-staged via
        /// <see cref="TryStage"/> gets one extra dispatcher pass at Loaded
        /// priority afterwards.
        /// </summary>
        private async Task AwaitTransitionFrom(Control? incoming)
        {
            // Without a pending fade-out (for example skipTransition) nothing is staged, and the
            // view goes straight to the front presenter.
            if (_transitionFromDelay is null)
                return;

            // Staging happens before the wait, so the incoming view is already in the tree while
            // the fade-out runs.
            var staged = incoming is not null && TryStage(incoming);
            await _transitionFromDelay;

            if (staged)
            {
                await Dispatcher.UIThread.InvokeAsync(
                    static () => { }, DispatcherPriority.Loaded);
            }
        }

        /// <summary>
        /// Parks the incoming view on the hidden back presenter. Returns whether
        /// the view was parked.
        /// </summary>
        private bool TryStage(Control view)
        {
            // Staging is skipped without a back presenter, without an animation, for the view
            // already shown, or for a view that already has a visual parent, since a visual can
            // have only one parent.
            if (_backPresenter is null || TransitionDuration <= TimeSpan.Zero
                || ReferenceEquals(view, CurrentView) || view.GetVisualParent() is not null)
            {
                return false;
            }

            // Making the staged view a logical child keeps it in this control's logical tree while
            // it sits in the presenter.
            if (!LogicalChildren.Contains(view))
            {
                LogicalChildren.Add(view);
            }

            _backPresenter.Content = view;

            return true;
        }

        private void PresentCurrentView()
        {

            // Nothing can be shown until both template parts exist; OnApplyTemplate calls this
            // again once they do.
            if (_frontPresenter is null || _backPresenter is null)
                return;

            var view = CurrentView;

            if (view is not null && ReferenceEquals(_backPresenter.Content, view))
            {
                // The incoming view arrived pre-staged on the back presenter;
                // promote it by swapping the presenters.
                (_frontPresenter, _backPresenter) = (_backPresenter, _frontPresenter);
            }
            else if (!ReferenceEquals(_frontPresenter.Content, view))
            {
                // A view that was not staged is placed directly on the front presenter.
                _frontPresenter.Content = view;
            }

            ClearStaged();
            // The front presenter is shown and the back one hidden after every call, whichever
            // case ran.
            SetShown(_frontPresenter, true);
            SetShown(_backPresenter, false);
        }

        /// <summary>
        /// Empties the back presenter and drops its content from LogicalChildren unless a view slot
        /// still holds it. Returns whether anything was there.
        /// </summary>
        private bool ClearStaged()
        {
            if (_backPresenter?.Content is not Control staged)
                return false;

            _backPresenter.Content = null;

            if (!ReferenceEquals(staged, PreviousView)
                && !ReferenceEquals(staged, CurrentView)
                && !ReferenceEquals(staged, NextView))
            {
                LogicalChildren.Remove(staged);
            }

            return true;
        }

        private static void SetShown(ContentPresenter presenter, bool shown)
        {
            // A hidden presenter is transparent, ignores pointer input and sits below the shown
            // one.
            presenter.Opacity = shown ? 1 : 0;
            presenter.IsHitTestVisible = shown;
            presenter.ZIndex = shown ? 1 : 0;
        }

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            base.OnApplyTemplate(e);

            // If either named part is missing from the template, presenting is disabled.
            _frontPresenter = e.NameScope.Find<ContentPresenter>("PART_PagePresenterA");
            _backPresenter = e.NameScope.Find<ContentPresenter>("PART_PagePresenterB");
            // Shows any CurrentView that was set before the template was applied.
            PresentCurrentView();
        }

        /// <summary>
        /// Conditional on DEBUG, so calls to this method are removed from builds without that
        /// symbol.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        [System.Diagnostics.DebuggerStepThrough]
        private void DebugLog(string entry)
        {
            if (!EnableDebugLogging)
            {
                return;
            }
        }
    }
}

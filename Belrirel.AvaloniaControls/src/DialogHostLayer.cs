/*
 * Hosts dialogs as stacked DialogHost children of this panel. ShowMediator and ShowPicker each
 * wrap their content in a new host, add it to Children, wire its close signals, raise
 * DialogOpened, start opening, and return a task that completes once the host has closed and been
 * removed. DialogClosed is raised after that. While attached, the layer copies the top level's
 * safe-area insets into the inherited SafeArea property and turns Escape on the top level into a
 * dismissal of the topmost open host.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Platform;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.VisualTree;

using Belrirel.Ui.Shared.Dialogs;

namespace Belrirel.AvaloniaControls
{
    public class DialogHostLayer : Panel
    {
        public static readonly DirectProperty<DialogHostLayer, string> IdentifierProperty =
            AvaloniaProperty.RegisterDirect<DialogHostLayer, string>(nameof(Identifier), o => o.Identifier, (o, v) => o.Identifier = v);

        /// <summary>
        /// Inherited, so content inside the hosts can read the layer's safe-area padding, which the
        /// layer sets on itself from the insets manager.
        /// </summary>
        public static readonly AttachedProperty<Thickness> SafeAreaProperty =
            AvaloniaProperty.RegisterAttached<DialogHostLayer, Control, Thickness>("SafeArea", inherits: true);

        public static readonly RoutedEvent<DialogEventArgs> DialogOpenedEvent =
            RoutedEvent.Register<DialogHostLayer, DialogEventArgs>(nameof(DialogOpened), RoutingStrategies.Bubble);

        public static readonly RoutedEvent<DialogEventArgs> DialogClosedEvent =
            RoutedEvent.Register<DialogHostLayer, DialogEventArgs>(nameof(DialogClosed), RoutingStrategies.Bubble);

        /// <summary>
        /// Inherited layer reference read by HasDialogInFrontOf; a control with no value here
        /// counts as uncovered.
        /// </summary>
        public static readonly AttachedProperty<DialogHostLayer?> DialogLayerProperty =
            AvaloniaProperty.RegisterAttached<DialogHostLayer, Control, DialogHostLayer?>("DialogLayer", inherits: true);

        private string _identifier = "DefaultLayer";

        public string Identifier
        {
            get => _identifier;
            set => SetAndRaise(IdentifierProperty, ref _identifier, value);
        }

        public static void SetSafeArea(Control obj, Thickness value) => obj.SetValue(SafeAreaProperty, value);

        public static Thickness GetSafeArea(Control obj) => obj.GetValue(SafeAreaProperty);

        public event EventHandler<DialogEventArgs> DialogOpened
        {
            add => AddHandler(DialogOpenedEvent, value);
            remove => RemoveHandler(DialogOpenedEvent, value);
        }

        public event EventHandler<DialogEventArgs> DialogClosed
        {
            add => AddHandler(DialogClosedEvent, value);
            remove => RemoveHandler(DialogClosedEvent, value);
        }

        public static void SetDialogLayer(Control obj, DialogHostLayer value) => obj.SetValue(DialogLayerProperty, value);

        public static DialogHostLayer? GetDialogLayer(Control obj) => obj.GetValue(DialogLayerProperty);

        private IInsetsManager? _insetsManager;
        private TopLevel? _topLevel;

        /// <summary>
        /// The current safe area is read right away as well as subscribed to, so the value is
        /// correct before the first change arrives.
        /// </summary>
        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnAttachedToVisualTree(e);

            _topLevel = TopLevel.GetTopLevel(this);
            _insetsManager = _topLevel?.InsetsManager;

            if (_insetsManager != null)
            {
                _insetsManager.SafeAreaChanged += InsetsManagerOnSafeAreaChanged;
                SetSafeArea(this, _insetsManager.SafeAreaPadding);
            }

            // Registered on the top level rather than on the layer, so Escape is seen wherever
            // focus sits; key presses already marked handled do not reach it.
            _topLevel?.AddHandler(InputElement.KeyDownEvent, TopLevelKeyDown, RoutingStrategies.Bubble);
        }

        /// <summary>
        /// Undoing both subscriptions stops a detached layer from answering Escape and keeps a
        /// later reattach from adding them twice.
        /// </summary>
        protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
        {
            if (_insetsManager != null)
            {
                _insetsManager.SafeAreaChanged -= InsetsManagerOnSafeAreaChanged;

                _insetsManager = null;
            }

            _topLevel?.RemoveHandler(InputElement.KeyDownEvent, TopLevelKeyDown);

            _topLevel = null;

            base.OnDetachedFromVisualTree(e);
        }

        private void TopLevelKeyDown(object? sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Escape is marked handled only when a dialog was open.
                e.Handled = DismissTopmost();
            }
        }

        /// <summary>
        /// Closing hosts are ignored, so a dialog stops counting as open as soon as it is closing.
        /// </summary>
        public bool HasOpenDialog => Children
            .OfType<DialogHost>()
            .Any(host => !host.IsClosing);

        public static bool HasDialogInFrontOf(Control view)
        {
            if (GetDialogLayer(view) is not { } layer)
            {
                return false;
            }

            return layer.HasOpenDialog;
        }

        /// <summary>
        ///     Whether <paramref name="control"/> is not the topmost open dialog - either because it sits behind a
        ///     dialog within its own layer, or because the layer it belongs to holds an open dialog.
        /// </summary>
        public static bool IsCoveredByDialog(Control control)
        {
            // A control inside one of this layer's hosts is covered unless that host is the
            // topmost; a control in a closing host is therefore always covered, because Topmost
            // skips closing hosts.
            if (control.FindAncestorOfType<DialogHost>() is { } host
                && host.Parent is DialogHostLayer layer)
            {
                return !ReferenceEquals(layer.Topmost, host);
            }

            // Outside any layer-owned host, the control is covered whenever its inherited layer
            // has an open dialog.
            return HasDialogInFrontOf(control);
        }

        private DialogHost? Topmost
        {
            // The highest ZIndex wins, and ties go to the host later in Children: for open hosts A
            // (ZIndex 1), B (2) and C (2) added in that order, C is topmost. The result is null
            // when there are no hosts or all of them are closing.
            get => Children
                .OfType<DialogHost>()
                .Where(dialogHost => !dialogHost.IsClosing)
                .Select((dialogHost, index) => (dialogHost, index))
                .OrderByDescending(x => x.dialogHost.ZIndex)
                .ThenByDescending(x => x.index)
                .Select(x => x.dialogHost)
                .FirstOrDefault();
        }

        private void InsetsManagerOnSafeAreaChanged(object? sender, SafeAreaChangedArgs e)
            => SetSafeArea(this, e.SafeAreaPadding);

        public bool DismissTopmost()
        {
            // Returns true whenever a dialog is open, even a None one. Escape is then
            // consumed without closing anything.
            if (Topmost is not { } host)
            {
                return false;
            }

            if (host.SkrimAction != SkrimAction.None)
            {
                // The routed CloseRequested reaches the handler wired in ShowMediator or
                // ShowPicker, which decides how the dialog closes.
                host.RaiseEvent(new RoutedEventArgs(DialogHost.CloseRequestedEvent, host));
            }

            return true;
        }

        public Task ShowMediator(IRequestMediator mediator, DialogPlacements? placements = null)
        {
            TaskCompletionSource tcs = new();

            // The mediator's priority becomes the ZIndex, so higher priorities stack above lower
            // ones whatever the opening order. Placements fall back to Popup.
            DialogHost host = new DialogHost
            {
                Content = mediator,
                ZIndex = (int)mediator.Priority,
                Placements = placements ?? DialogPlacements.Popup,
                SkrimAction = mediator.SkrimAction
            };

            Children.Add(host);

            host.CloseRequested += HostOnCloseRequested;

            mediator.Closed += MediatorOnClosed;

            var openedEventArgs = new DialogEventArgs(DialogOpenedEvent, host, mediator);

            RaiseEvent(openedEventArgs);

            // OpenAsync is not awaited; the returned task tracks closing, not opening.
            host.OpenAsync();

            return tcs.Task;

            async Task CloseOnUiThread()
            {
                // Unsubscribing first means later Closed or CloseRequested signals for this dialog
                // no longer start another close.
                host.CloseRequested -= HostOnCloseRequested;

                mediator.Closed -= MediatorOnClosed;

                await host.CloseAsync();

                Children.Remove(host);

                // The task completes before DialogClosed is raised, so awaiting callers may
                // resume, possibly inline, before DialogClosed handlers run.
                tcs.SetResult();

                var closedEventArgs = new DialogEventArgs(DialogClosedEvent, host, mediator);

                RaiseEvent(closedEventArgs);
            }

            // The mediator may report closing from any thread, so the close runs directly when
            // already on the UI thread and is posted to it otherwise.
            void MediatorOnClosed(object? sender, EventArgs e)
            {
                if (Avalonia.Threading.Dispatcher.UIThread.CheckAccess())
                {
                    _ = CloseOnUiThread();
                }
                else
                {
                    Avalonia.Threading.Dispatcher.UIThread.Post(() => _ = CloseOnUiThread());
                }
            }

            // A close request never closes the host directly. It only asks the mediator, and the
            // host closes once the mediator raises Closed.
            void HostOnCloseRequested(object? sender, RoutedEventArgs e)
            {
                // A Close skrim confirms the mediator; any other action cancels it.
                if (host.SkrimAction == SkrimAction.Close)
                {
                    mediator.TryClose();
                }
                else
                {
                    mediator.TryCancel();
                }
            }
        }

        /// <summary>
        /// Unlike ShowMediator, a close request here closes the host directly, and the event args
        /// carry no mediator.
        /// </summary>
        public Task ShowPicker(ItemPicker picker)
        {
            TaskCompletionSource tcs = new();

            // The picker is framed to a width between 200 and 320. Its ZIndex is the child count
            // before it is added, so with two hosts already present it gets ZIndex 2.
            DialogHost host = new DialogHost
            {
                Content = new DialogFrame { Content = picker, MinWidth = 200.0, MaxWidth = 320.0 },
                ZIndex = Children.Count,
                Placements = DialogPlacements.Popup
            };

            Children.Add(host);

            host.CloseRequested += HostOnCloseRequested;

            var openedEventArgs = new DialogEventArgs(DialogOpenedEvent, host, null);

            RaiseEvent(openedEventArgs);

            host.OpenAsync();

            return tcs.Task;

            async Task CloseOnUiThread()
            {
                host.CloseRequested -= HostOnCloseRequested;

                await host.CloseAsync();

                Children.Remove(host);

                tcs.SetResult();

                var closedEventArgs = new DialogEventArgs(DialogClosedEvent, host, null);

                RaiseEvent(closedEventArgs);
            }

            void HostOnCloseRequested(object? sender, RoutedEventArgs e)
            {
                if (Avalonia.Threading.Dispatcher.UIThread.CheckAccess())
                {
                    _ = CloseOnUiThread();
                }
                else
                {
                    Avalonia.Threading.Dispatcher.UIThread.Post(() => _ = CloseOnUiThread());
                }
            }
        }
    }
}

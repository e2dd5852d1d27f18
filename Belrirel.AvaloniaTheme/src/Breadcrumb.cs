/*
 * Shows a path of items as breadcrumbs and turns clicks on any crumb button, or on a back button,
 * into executions of one shared Command. Every container preparation and every ItemCount change
 * runs UpdatePositions, which updates the ":can-go-back" pseudo-class and the back target at once.
 * It then posts one deferred pass that tags the first and last realized containers with position
 * classes. A pending flag shared between those calls makes sure bursts of changes queue only one
 * such pass at a time.
 */
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using Avalonia.Threading;

namespace Belrirel.AvaloniaTheme
{
    [TemplatePart("PART_BackButton", typeof(Control))]
    [TemplatePart("PART_ItemsPresenter", typeof(Control))]
    [PseudoClasses(":can-go-back")]
    public class Breadcrumb : ItemsControl
    {
        private const string PartBackButton = "PART_BackButton";
        private const string PartItemsPresenter = "PART_ItemsPresenter";
        private const string pcCanGoBack = ":can-go-back";
        private const string ClassFirst = "bc-first";
        private const string ClassLast = "bc-last";

        /// <summary>
        /// Set from the template; null if the template has no PART_BackButton, in which case every
        /// click is treated as a crumb click.
        /// </summary>
        private Control? _backButton;
        /// <summary>
        /// The item before the last one, refreshed by UpdatePositions; it is the argument passed to
        /// Command when the back button is clicked.
        /// </summary>
        private object? _backTarget;
        /// <summary>
        /// True while a position pass is queued on the dispatcher, so repeated calls within one
        /// layout pass do not queue more.
        /// </summary>
        private bool _positionsUpdatePending;

        public static readonly StyledProperty<ICommand?> CommandProperty =
            AvaloniaProperty.Register<Breadcrumb, ICommand?>(nameof(Command));

        public ICommand? Command
        {
            get => GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public Breadcrumb()
        {
            // Listening for bubbling Click events on the control itself catches clicks from the
            // back button and from buttons inside every item container with one handler, with no
            // per-container subscription.
            AddHandler(Button.ClickEvent, OnCrumbClick, RoutingStrategies.Direct | RoutingStrategies.Bubble);
        }

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            base.OnApplyTemplate(e);
            _backButton = e.NameScope.Find<Control>(PartBackButton);
        }

        private void OnCrumbClick(object? sender, RoutedEventArgs e)
        {
            if (Command is null) return;

            // A crumb click uses the DataContext of the clicked element, which is the item it
            // displays; if that item is not an IBreadcrumbSource the target becomes null and the
            // click is ignored.
            object? target = e.Source == _backButton
                ? _backTarget
                : (e.Source as Control)?.DataContext as IBreadcrumbSource;

            // Command receives the item itself, and CanExecute is checked first, so a command can
            // refuse particular crumbs.
            if (target is not null && Command.CanExecute(target))
                Command.Execute(target);
        }

        protected override void PrepareContainerForItemOverride(Control container, object? item, int index)
        {
            base.PrepareContainerForItemOverride(container, item, index);
            // Runs once per prepared container, so several items added at once call
            // UpdatePositions several times; the pending flag merges them into one deferred pass.
            UpdatePositions();
        }

        // ItemsSource replacement doesn't reliably recycle containers, so the
        // first/last position classes also need to refresh when ItemCount
        // changes — otherwise the old [First] clone stays routed as "first"
        // next to the trailing separator.
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);
            if (change.Property == ItemCountProperty)
                UpdatePositions();
        }

        private void UpdatePositions()
        {
            var view = ItemsView;
            int count = view.Count;

            // Example: with items [A, B, C], count is 3, so the pseudo-class is set and the back
            // target becomes B at index 1; with one item or none the class is cleared and the
            // target is null.
            PseudoClasses.Set(pcCanGoBack, count > 1);
            _backTarget = count >= 2 ? view[count - 2] : null;

            // Container-change notifications arrive before the panel has
            // reconciled (removals not yet applied) — positions read now
            // would be one item ahead of reality. Settle at Loaded priority.
            if (_positionsUpdatePending) return;
            _positionsUpdatePending = true;
            Dispatcher.UIThread.Post(() =>
            {
                // The flag is cleared before the loop so that any change arriving after this pass
                // starts queues a fresh pass.
                _positionsUpdatePending = false;
                // Reads ItemCount when the pass runs rather than the count captured earlier, so it
                // reflects removals applied in the meantime.
                int n = ItemCount;
                for (int i = 0; i < n; i++)
                {
                    // Containers that are not realized return null and are skipped, so only
                    // materialized crumbs get position classes.
                    if (ContainerFromIndex(i) is { } c)
                    {
                        // Example: with n = 3, index 0 gets bc-first, index 2 gets bc-last and
                        // index 1 has both removed; with n = 1 the single container gets both.
                        c.Classes.Set(ClassFirst, i == 0);
                        c.Classes.Set(ClassLast, i == n - 1);
                    }
                }
            }, DispatcherPriority.Loaded);
        }
    }
}

/*
 * Lifecycle of the poker table control: sample or empty table data in the constructor, orientation
 * switching on resize, a serial animation queue, and property-change handlers for players and
 * board cards. The constructor takes the portrait and landscape dictionaries out of the control's
 * resources. On each resize, ApplyOrientation merges back only the one that fits the current
 * aspect ratio and repositions seats, the dealer button, board cards and action buttons from it.
 * Animations are queued as task factories and played one after another, either as they are
 * enqueued once the animator is connected or when the control is attached to the visual tree.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Threading;

using CommunityToolkit.Mvvm.DependencyInjection;

using Belrirel.AvaloniaControls.SoundPlayer;

using Poker;
using Poker.Enums;

namespace Belrirel.AvaloniaControls {
    public partial class PokerTable : UserControl, IPokerTableAnimator {
        /// <summary>
        /// Board card controls, aligned by index to _cardHolders in ApplyOrientation, so this list
        /// must not hold more cards than there are holders (five).
        /// </summary>
        private AvaloniaList<PokerCard> _boardPokerCards = new AvaloniaList<PokerCard>();
        /// <summary>
        /// Replaced in the constructor by the five named board card holders once
        /// InitializeComponent has created them.
        /// </summary>
        private AvaloniaList<Control>   _cardHolders     = new AvaloniaList<Control>();

        /// <summary>
        /// Holds factories rather than running tasks, so an animation does not start until
        /// ProcessAnimationQueueAsync dequeues and invokes it.
        /// </summary>
        private readonly ConcurrentQueue<Func<Task>> _animationQueue = new ConcurrentQueue<Func<Task>>();
        /// <summary>
        /// Non-null only while a drain loop is running; it serves as the busy flag and as the task
        /// other callers await.
        /// </summary>
        private TaskCompletionSource? _animationQueueDrained;

        /// <summary>
        /// Resource key pairs (left, top) for the dealer button spot of each of the ten seats;
        /// index 0 belongs to Player1.
        /// </summary>
        private static readonly (string xKey, string yKey)[] DealerButtonCoordinateResourceKeys = new (string, string)[] {
                                                 ("Player1ButtonLeft", "Player1ButtonTop"),
                                                 ("Player2ButtonLeft", "Player2ButtonTop"),
                                                 ("Player3ButtonLeft", "Player3ButtonTop"),
                                                 ("Player4ButtonLeft", "Player4ButtonTop"),
                                                 ("Player5ButtonLeft", "Player5ButtonTop"),
                                                 ("Player6ButtonLeft", "Player6ButtonTop"),
                                                 ("Player7ButtonLeft", "Player7ButtonTop"),
                                                 ("Player8ButtonLeft", "Player8ButtonTop"),
                                                 ("Player9ButtonLeft", "Player9ButtonTop"),
                                                 ("Player10ButtonLeft", "Player10ButtonTop")
                                             };

        /// <summary>
        /// Everything that reads named controls or XAML resources must come after
        /// InitializeComponent, which creates both.
        /// </summary>
        public PokerTable() {
            // Fails loudly when a key resolves to null, and removes the entry so the dictionary
            // can be merged back later under Resources.MergedDictionaries only when its
            // orientation is active.
            object GetAndRemove(string key) {
                var value = Resources[key]
                         ?? throw new KeyNotFoundException($"Key {key} was not found in the resources");
                Resources.Remove(key);
                return value;
            }

            // Designer preview: ten seats from PokerHelper.GetAbsolutePositions(10), each showing
            // two cards, with only the first seat acting and holding the dealer button.
            if (Design.IsDesignMode) {
                var players = new List<PokerTablePlayer>();
                var absolutePositions = PokerHelper.GetAbsolutePositions(10);
                for (var i = 0; i < 10; i++) {
                    players.Add(new PokerTablePlayer() {
                                                           Username = absolutePositions[i].ToString(),
                                                           AbsolutePosition = absolutePositions[i],
                                                           CurrentStack = 100.99f,
                                                           ChipsOut = 20,
                                                           LastAction = "",
                                                           Cards = new ObservableCollection<string> { "As", "3h" },
                                                           WasDealtIn = true,
                                                           HasFolded = false,
                                                           IsShowingCards = true,
                                                           IsActing = i == 0,
                                                           IsDealer = i == 0,
                                                           Avatar = null
                                                       });
                }

                Players = players;
                DealerButtonSeatPosition = 0;
                BoardCards = new ObservableCollection<string>(new[] { "As", "3h", "4s", "5c", "6d" });
                TotalPot = 100;
                MainPot = 100;

                ShouldAnimate = false;
                ShouldPlaySound = false;
                Cts = new CancellationTokenSource();
                // GetRequiredService throws if no ISoundPlayer is registered in the default Ioc
                // container.
                TableModel = new PokerTableModel(false, false, Ioc.Default.GetRequiredService<ISoundPlayer>());
            } else {
                // At runtime the collections start empty and are filled by whoever binds the
                // properties.
                ActionOptions = [];
                BoardCards = [];
                Players = [];
            }

            InitializeComponent();

            // CARDS
            _cardHolders = new AvaloniaList<Control> {
                                                         BoardCardHolder1,
                                                         BoardCardHolder2,
                                                         BoardCardHolder3,
                                                         BoardCardHolder4,
                                                         BoardCardHolder5
                                                     };

            // TABLE MODEL
            Cts = new CancellationTokenSource();

            // The casts throw if either resource is missing or is not a ResourceDictionary, so the
            // XAML must define both keys.
            _portraitResources = (ResourceDictionary)GetAndRemove("portraitTableResources");
            _landscapeResources = (ResourceDictionary)GetAndRemove("landscapeTableResources");
        }

        /// <summary>
        /// Adds nothing beyond the base behaviour.
        /// </summary>
        protected override async void OnLoaded(RoutedEventArgs e) {
            base.OnLoaded(e);
        }

        /// <summary>
        /// In the designer the sound player comes from the default Ioc container and may be null;
        /// otherwise it must be found through PresentationScope for this control.
        /// </summary>
        protected override async void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
            base.OnAttachedToVisualTree(e);

            _soundPlayer = Design.IsDesignMode
                               ? Ioc.Default.GetService<ISoundPlayer>() 
                               : PresentationScope.FindRequiredService<ISoundPlayer>(this);

            // Plays animations that were enqueued before the control was attached.
            if (!_animationQueue.IsEmpty) {
                await ProcessAnimationQueueAsync();
            }
        }

        protected override void OnSizeChanged(SizeChangedEventArgs e) {
            base.OnSizeChanged(e);
            ApplyAspectRatioStrategy();
            // Marks the event handled after the orientation has been applied.
            e.Handled = true;
        }

        /// <summary>
        /// Only the AspectRatio strategy switches automatically. For example, 400x800 gives 0.5 and
        /// picks Portrait, while 800x800 gives 1 and picks Landscape. A zero height yields infinity
        /// or NaN, and both compare false against 1, so the result is Landscape.
        /// </summary>
        private void ApplyAspectRatioStrategy() {
            if (this.OrientationStrategy != OrientationStrategy.AspectRatio) {
                return;
            }

            if ((Bounds.Width / Bounds.Height) < 1) {
                ApplyOrientation(TableOrientation.Portrait);
            } else {
                ApplyOrientation(TableOrientation.Landscape);
            }
        }

        private void ApplyOrientation(TableOrientation orientation) {
            // Skips all re-layout work when the orientation is unchanged, so repeated resizes
            // within one orientation cost nothing here.
            if (_activeOrientation == orientation) {
                return;
            }

            // Clearing first ensures that only one orientation's dictionary is ever merged, so
            // keys that exist in both cannot shadow each other.
            Resources.MergedDictionaries.Clear();
            var resources = orientation == TableOrientation.Portrait
                                ? _portraitResources
                                : _landscapeResources;
            Resources.MergedDictionaries.Add(resources);

            // The active orientation's seat profile places the pods, chip stacks and the dealer
            // button's spot for each seat (index 0 is Player1); the key must exist.
            _seatGeometry = new TableSeatGeometry((TableSeatProfile)resources["SeatProfile"]!);
            ApplySeatGeometry();
            // The first application places the button at the orientation's origin point. Later
            // switches move it to the stored coordinate of the current dealer seat, taken from
            // _dealerButtonCoordinates.
            if (!_hasInitializedDealerButton) {
                DealerButtonCanvasCoordinate = new Point(
                    (double)resources["DealerButtonOriginLeft"]!,
                    (double)resources["DealerButtonOriginTop"]!
                );
                _hasInitializedDealerButton = true;
            } else {
                DealerButtonCanvasCoordinate = _dealerButtonCoordinates[DealerButtonSeatPosition];
            }

            // Holders move with the new layout, so each board card is realigned to the holder with
            // the same index.
            for (var i = 0; i < _boardPokerCards.Count; i++) {
                AlignBoardPokerCardToHolder(_boardPokerCards[i], _cardHolders[i]);
            }

            TransportActionButtons(orientation);

            // Recorded last, so if any step above throws, the old orientation stays recorded and
            // the next resize retries the switch.
            _activeResources = resources;
            _activeOrientation = orientation;
        }

        private void TransportActionButtons(TableOrientation orientation) {
            // The lookup also searches the merged orientation dictionary. If nothing is found, the
            // chosen host's content is set to null.
            var buttons = Resources["pokerButtons"] as PokerActionButtons;

            // A control can have only one visual parent, so the buttons are detached from their
            // current host before being placed in the other.
            if (buttons?.Parent is ContentControl parent) {
                parent.Content = null;
            }

            if (orientation == TableOrientation.Landscape) {
                this.FullButtonsHost.Content = buttons;
            } else if (orientation == TableOrientation.Portrait) {
                this.SmallButtonsHost.Content = buttons;
            }
        }

        /// <summary>
        /// When the animator is not connected, the item waits in the queue until attachment to the
        /// visual tree or a later enqueue drains it.
        /// </summary>
        private async Task EnqueueAnimation(Func<Task> animationFunc) {
            _animationQueue.Enqueue(animationFunc);

            if (!_isAnimatorConnected) {
                return;
            }

            await ProcessAnimationQueueAsync();
        }

        private async Task ProcessAnimationQueueAsync() {
            // Each animation is awaited before the next is dequeued, so they play strictly in
            // enqueue order. Items added while one is running are picked up by the same loop.
            // A call made while the queue is being drained waits for that drain, which also
            // plays what this call queued.
            if (_animationQueueDrained is not null) {
                await _animationQueueDrained.Task;
                return;
            }

            // The local copy lets the finally block complete this drain's source even after the
            // field has been cleared.
            var drained = _animationQueueDrained = new TaskCompletionSource();
            try {
                while (_animationQueue.TryDequeue(out var animation)) {
                    // If an animation throws, the finally block still releases waiters, the
                    // exception reaches this caller, and the remaining items stay queued for the
                    // next drain.
                    await animation();
                }
            } finally {
                // Cleared before completion, so a waiter resuming synchronously can start a fresh
                // drain.
                _animationQueueDrained = null;
                drained.TrySetResult();
            }
        }

        private static void OnPlayersChanged(PokerTable pokerTable, AvaloniaPropertyChangedEventArgs e) {
            // Null or non-player values are ignored and leave the seat properties unchanged.
            if (e.NewValue is not IEnumerable<PokerTablePlayer> players) {
                return;
            }

            var playersArray = players.ToArray();
            // Only a full ten-seat list is applied; any other count leaves Player1 to Player10 as
            // they were.
            if (playersArray.Length != 10) {
                return;
            }

            pokerTable.Player1  = playersArray[0];
            pokerTable.Player2  = playersArray[1];
            pokerTable.Player3  = playersArray[2];
            pokerTable.Player4  = playersArray[3];
            pokerTable.Player5  = playersArray[4];
            pokerTable.Player6  = playersArray[5];
            pokerTable.Player7  = playersArray[6];
            pokerTable.Player8  = playersArray[7];
            pokerTable.Player9  = playersArray[8];
            pokerTable.Player10 = playersArray[9];
        }

        private void OnBoardCardsChanged(AvaloniaPropertyChangedEventArgs e) {
            // Unhooks the replaced collection so its later edits no longer affect this table.
            if (e.OldValue is ObservableCollection<string> oldCol) {
                oldCol.CollectionChanged -= BoardCards_CollectionChanged;
            }

            // Any other new value, including null, keeps the existing board card controls.
            if (e.NewValue is ObservableCollection<string> newCol) {
                newCol.CollectionChanged += BoardCards_CollectionChanged;

                _boardPokerCards = new AvaloniaList<PokerCard>(newCol.Select(CreateBoardCard));
            }
        }
    }
}

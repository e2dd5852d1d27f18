/*
 * Keeps the PokerTable control in step with a bound PokerTableModel and keeps on-canvas board
 * cards matched to a string collection. Assigning TableModel detaches the previous model, then
 * takes the new model's player and board collections and subscribes to its PropertyChanged. Each
 * notification copies the model's pot, dealer, size, animation, sound, straddle and cancellation
 * state into the control's own properties. The model is then connected as the animator owner, and
 * any queued animations run. The collection-change handler turns each BoardCards edit into the
 * same edit on a PokerCard list and on TableCanvas children.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Poker;
using Poker.Enums;
using System.Threading;
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Belrirel.AvaloniaControls;

public partial class PokerTable : UserControl, IPokerTableAnimator
{
    /// <summary>
    /// The handler keeps _boardPokerCards index-aligned with BoardCards, so entry i is the control
    /// for card string i. The Remove, Replace and Move branches find controls by the event's
    /// indices and depend on that alignment.
    /// </summary>
    private void BoardCards_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        switch (e.Action)
        {
            case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                if (e.NewItems != null)
                {
                    // New controls go in at consecutive positions starting at NewStartingIndex, so
                    // two cards added at index 3 land at 3 and 4.
                    var insertIndex = e.NewStartingIndex;
                    foreach (string card in e.NewItems.OfType<string>())
                    {
                        var pokerCard = CreateBoardCard(card);
                        _boardPokerCards.Insert(insertIndex, pokerCard);
                        // The control is appended to the end of the canvas children, so its
                        // drawing order follows insertion and not board position.
                        TableCanvas.Children.Add(pokerCard);
                        insertIndex++;
                    }
                }
                break;
            case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                if (e.OldItems != null)
                {
                    // Removal runs from the last old item back to the first so that each RemoveAt
                    // leaves the indices still to be removed unshifted. For example, two items
                    // starting at 1 are removed at index 2, then at index 1.
                    for (int i = e.OldItems.Count - 1; i >= 0; i--)
                    {
                        var boardCard = _boardPokerCards[e.OldStartingIndex + i];
                        _boardPokerCards.RemoveAt(e.OldStartingIndex + i);
                        TableCanvas.Children.Remove(boardCard);
                    }
                }
                break;
            case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                if (e.NewItems != null && e.OldItems != null)
                {
                    var currentIndex = e.OldStartingIndex;
                    for (int i = 0; i < e.NewItems.Count; i++)
                    {
                        // Non-string items are skipped, and the previous control stays in that
                        // slot.
                        if (e.NewItems[i] is string card)
                        {
                            var oldCard = _boardPokerCards[currentIndex + i];
                            var newCard = CreateBoardCard(card);
                            _boardPokerCards[currentIndex + i] = newCard;
                    
                            TableCanvas.Children.Remove(oldCard);
                            // The replacement is appended to the canvas children instead of taking
                            // the old control's place in them.
                            TableCanvas.Children.Add(newCard);
                        }
                    }
                }
                break;
            case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                if (e.OldItems != null)
                {
                    var cardsToMove = new List<PokerCard>();
                    // Controls are taken out from the back and each is inserted at the front of
                    // cardsToMove, so the list keeps their original order. Taking them out first
                    // matches ObservableCollection's Move, whose new index counts positions after
                    // the removal.
                    for (int i = e.OldItems.Count - 1; i >= 0; i--)
                    {
                        var cardToMove = _boardPokerCards[e.OldStartingIndex + i];
                        cardsToMove.Insert(0, cardToMove);
                        _boardPokerCards.RemoveAt(e.OldStartingIndex + i);
                        TableCanvas.Children.Remove(cardToMove);
                    }

                    // For example, moving the card at 0 to 2 on a five-card board removes it,
                    // leaving four, then inserts it at 2. The moved controls are re-added at the
                    // end of the canvas children.
                    var insertIndex = e.NewStartingIndex;
                    foreach (var card in cardsToMove)
                    {
                        _boardPokerCards.Insert(insertIndex, card);
                        TableCanvas.Children.Add(card);
                        insertIndex++;
                    }
                }
                break;
            // A Reset event carries no item lists, so the control list is rebuilt from the current
            // BoardCards. The new list instance replaces the old one, whose controls are first
            // taken off the canvas.
            case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                foreach (var card in _boardPokerCards)
                {
                    TableCanvas.Children.Remove(card);
                }
                _boardPokerCards = new AvaloniaList<PokerCard>(BoardCards.Select(CreateBoardCard));
                foreach (PokerCard card in _boardPokerCards) TableCanvas.Children.Add(card);
                break;
        }
    }

    private PokerCard CreateBoardCard(string card)
    {
        // The indexer with ! binds the card's size to the PokerCardSize dynamic resource, so a
        // later change to that resource resizes every board card.
        return new PokerCard { Card = card, [!PokerCard.PokerCardSizeProperty] = new DynamicResourceExtension("PokerCardSize") };
    }

    /// <summary>
    /// The old model is detached first, so it no longer feeds the control. _subscribedModel is set
    /// before the direct call to OnSubscribedModelChanged because that method returns early when
    /// the field is null. The call with null arguments copies the new model's current state before
    /// the animator is connected. Animations queued before the connection are then run.
    /// </summary>
    private async void OnTableModelPropertyChanged(AvaloniaPropertyChangedEventArgs e)
    {
        if (e.OldValue is PokerTableModel oldModel)
        {
            oldModel.DisconnectAnimator();
            _isAnimatorConnected = false;
            oldModel.PropertyChanged -= OnSubscribedModelChanged;
            _subscribedModel = null;
        }

        if (e.NewValue is PokerTableModel newModel)
        {
            // The table shows the model's seats and board and follows its state.
            _subscribedModel = newModel;
            Players = newModel.Players;
            BoardCards = newModel.Board;
            newModel.PropertyChanged += OnSubscribedModelChanged;
            OnSubscribedModelChanged(newModel, null);
            newModel.ConnectAnimator(this);
            _isAnimatorConnected = true;

            if (!_animationQueue.IsEmpty)
            {
                await ProcessAnimationQueueAsync();
            }
        }
    }

    private void OnSubscribedModelChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs? e)
    {
        // The sender and event arguments are ignored. Every call copies all values from
        // _subscribedModel, whichever property changed, which is why a null argument works for the
        // initial sync.
        if (_subscribedModel is not { } model)
        {
            return;
        }

        TotalPot = model.TotalPot;
        MainPot = model.MainPot;
        DealerButtonSeatPosition = model.DealerButtonSeatPosition;
        SeatCount = model.TableSize;
        ShouldAnimate = model.AnimationsEnabled;
        ShouldPlaySound = model.SoundsEnabled;
        IsNewBoard = model.IsNewHand;
        StraddleState = model.StraddleState;
        // AnimatePotChips reads its cancellation token from this value, so cancelling the model's
        // source also cancels pot-chip animations.
        Cts = model.Cts;
    }

    /// <summary>
    /// Values other than AspectRatio, Landscape and Portrait leave the current orientation unchanged.
    /// </summary>
    private void OnOrientationStrategyChanged(AvaloniaPropertyChangedEventArgs args)
    {
        // AspectRatio picks the orientation from the aspect ratio instead of a fixed layout.
        if (args.NewValue is OrientationStrategy.AspectRatio)
        {
            ApplyAspectRatioStrategy();
        }
        else if (args.NewValue is OrientationStrategy.Landscape)
        {
            ApplyOrientation(TableOrientation.Landscape);
        }
        else if (args.NewValue is OrientationStrategy.Portrait)
        {
            ApplyOrientation(TableOrientation.Portrait);
        }
    }

    /// <summary>
    /// Only the holder's Canvas.Left and Canvas.Top are copied, so the card's top-left corner meets
    /// the holder's. Its size is not changed.
    /// </summary>
    private void AlignBoardPokerCardToHolder(PokerCard card, Control holder)
    {
        var left = Canvas.GetLeft(holder);
        var top = Canvas.GetTop(holder);

        Canvas.SetLeft(card, left);
        Canvas.SetTop(card, top);
    }

    #region Pot Chips Animation

    /// <summary>
    /// The current ShouldAnimate and ShouldPlaySound values and Cts's token are passed as they are.
    /// Cts must be set, which happens when a model is synced.
    /// </summary>
    public Task AnimatePotChips()
    {
        return UpdatePotChips(ShouldAnimate, ShouldPlaySound, Cts.Token);
    }

    #endregion

     #region DependencyProperties/Properties/Variables

        /// <summary>
        /// This is a direct property backed by _tableModel. SetAndRaise raises a change only when
        /// the new value differs, so assigning the same model does not re-run attachment.
        /// </summary>
        public PokerTableModel TableModel
        {
            get
            {
                return _tableModel;
            }
            set
            {
                SetAndRaise(TableModelProperty, ref _tableModel, value);
            }
        }

        /// <summary>
        /// OnSubscribedModelChanged overwrites this on every model notification, so a value set by
        /// hand lasts only until the model next changes.
        /// </summary>
        public CancellationTokenSource Cts
        {
            get { return _cts; }
            set{ SetAndRaise(CtsProperty, ref _cts, value); }
        }

        /// <summary>
        /// IsNewBoard, ShouldAnimate and ShouldPlaySound are copied from the model's IsNewHand,
        /// AnimationsEnabled and SoundsEnabled on each model notification.
        /// </summary>
        public bool IsNewBoard
        {
            get { return _isNewBoard; }
            set { SetAndRaise(IsNewBoardProperty, ref _isNewBoard, value); }
        }

        public bool ShouldAnimate
        {
            get { return _shouldAnimate; }
            set { SetAndRaise(ShouldAnimateProperty, ref _shouldAnimate, value); }
        }

        public bool ShouldPlaySound
        {
            get { return _shouldPlaySound; }
            set { SetAndRaise(ShouldPlaySoundProperty, ref _shouldPlaySound, value); }
        }

        /// <summary>
        /// From here, properties using GetValue and SetValue are styled properties. The ones using
        /// SetAndRaise store their value in a backing field.
        /// </summary>
        public PlayerStrategyOption SelectedBetOption
        {
            get { return GetValue(SelectedBetOptionProperty); }
            set { SetValue(SelectedBetOptionProperty, value); }
        }

        public ICommand UpdateSelectedBetOptionCommand
        {
            get { return GetValue(UpdateSelectedBetOptionCommandProperty); }
            set { SetValue(UpdateSelectedBetOptionCommandProperty, value); }
        }

        #region Players (Inner)

            /// <summary>
            /// Ten fixed seat properties, Player1 to Player10, are private, so only this class and
            /// its markup can reach them.
            /// </summary>
            private PokerTablePlayer Player1
            {
                get { return GetValue(Player1Property); }
                set { SetValue(Player1Property, value); }
            }
            private PokerTablePlayer Player2
            {
                get { return GetValue(Player2Property); }
                set { SetValue(Player2Property, value); }
            }
            private PokerTablePlayer Player3
            {
                get { return GetValue(Player3Property); }
                set { SetValue(Player3Property, value); }
            }
            private PokerTablePlayer Player4
            {
                get { return GetValue(Player4Property); }
                set { SetValue(Player4Property, value); }
            }
            private PokerTablePlayer Player5
            {
                get { return GetValue(Player5Property); }
                set { SetValue(Player5Property, value); }
            }
            private PokerTablePlayer Player6
            {
                get { return GetValue(Player6Property); }
                set { SetValue(Player6Property, value); }
            }
            private PokerTablePlayer Player7
            {
                get { return GetValue(Player7Property); }
                set { SetValue(Player7Property, value); }
            }
            private PokerTablePlayer Player8
            {
                get { return GetValue(Player8Property); }
                set { SetValue(Player8Property, value); }
            }
            private PokerTablePlayer Player9
            {
                get { return GetValue(Player9Property); }
                set { SetValue(Player9Property, value); }
            }
            private PokerTablePlayer Player10
            {
                get { return GetValue(Player10Property); }
                set { SetValue(Player10Property, value); }
            }

        #endregion

        #region Board Cards (Inner)

            /// <summary>
            /// This is replaced by the model's Board collection when a model is assigned. Its edits
            /// drive the board-card controls through the collection-change handler.
            /// </summary>
            public ObservableCollection<string> BoardCards
            {
                get { return GetValue(BoardCardsProperty); }
                set { SetValue(BoardCardsProperty, value); }
            }

            /// <summary>
            /// TotalPot and MainPot are overwritten from the model's values on each model
            /// notification.
            /// </summary>
            public float TotalPot
            {
                get { return GetValue(TotalPotProperty); }
                set { SetValue(TotalPotProperty, value); }
            }

            public float MainPot
            {
                get { return GetValue(MainPotProperty); }
                set { SetValue(MainPotProperty, value); }
            }

            public bool IsDealingBoardCards
            {
                get { return GetValue(IsDealingBoardCardsProperty); }
                set { SetValue(IsDealingBoardCardsProperty, value); }
            }

        #endregion

        #region Action Buttons (Inner)

        public IEnumerable<PlayerStrategyOption> ActionOptions
        {
            get { return GetValue(ActionOptionsProperty); }
            set { SetValue(ActionOptionsProperty, value); }
        }

        public int RandomNumber
        {
            get { return GetValue(RandomNumberProperty); }
            set { SetValue(RandomNumberProperty, value); }
        }

        public ICommand ActionClickedCommand
        {
            get { return _actionClickedCommand; }
            set { SetAndRaise(ActionClickedCommandProperty, ref _actionClickedCommand, value); }
        }

        public bool IsHotkeyTooltipVisible
        {
            get { return _isHotkeyTooltipVisible; }
            set { SetAndRaise(IsHotkeyTooltipVisibleProperty, ref _isHotkeyTooltipVisible, value); }
        }

        /// <summary>
        /// This is copied from the model's StraddleState on each model notification.
        /// </summary>
        public StraddleType StraddleState
        {
            get { return _straddleState; }
            set { SetAndRaise(StraddleStateProperty, ref _straddleState, value); }
        }

        #endregion

        #region Table Size/Layout (Inner)

            public Stretch TableStretch
            {
                get { return GetValue(TableStretchProperty); }
                set { SetValue(TableStretchProperty, value); }
            }

            /// <summary>
            /// Changes go to OnOrientationStrategyChanged. Only AspectRatio, Landscape and Portrait
            /// cause a layout change.
            /// </summary>
            public OrientationStrategy OrientationStrategy
            {
                get { return GetValue(OrientationStrategyProperty); }
                set { SetValue(OrientationStrategyProperty, value); }
            }

        #endregion

        #region Sit out checkbox (inner)

        public bool ShouldShowSitOutBox
        {
            get { return GetValue(ShouldShowSitOutBoxProperty); }
            set { SetValue(ShouldShowSitOutBoxProperty, value); }
        }

        /// <summary>
        /// IsSittingOutNextHand and IsSittingOut are separate styled values, and neither is set
        /// from the model in this class.
        /// </summary>
        public bool IsSittingOutNextHand
        {
            get { return GetValue(IsSittingOutNextHandProperty); }
            set { SetValue(IsSittingOutNextHandProperty, value); }
        }

        public bool IsSittingOut
        {
            get { return GetValue(IsSittingOutProperty); }
            set { SetValue(IsSittingOutProperty, value); }
        }

        #endregion

        #endregion
    }

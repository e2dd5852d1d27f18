/*
 * A user control that shows a poker player's first two cards and a timer stroke drawn by a path
 * named TimerPath. Assigning Player unsubscribes from the previous player's card collection and
 * property changes, subscribes to the new player's, and copies its first two cards into Card1 and
 * Card2. When the control loads, it measures the timer path to size a two-entry dash array. Later
 * changes to the player's TimerProgress shorten the first dash, so less of the stroke is visible
 * as progress grows.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Markup.Xaml;
using Avalonia.Interactivity;

using System.Linq;
using System.Windows.Input;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using Avalonia.Collections;

namespace Belrirel.AvaloniaControls;
public partial class PlayerPod : UserControl
{
    /// <summary>
    /// Path length in dash units; it stays zero until OnLoaded finds the path, so any timer update
    /// before loading produces a zero-length dash.
    /// </summary>
    private double _timerPerimeter;
    private Path _timerPath;
    public int StrokeThickness => 4;

    public static readonly StyledProperty<PokerTablePlayer> PlayerProperty =
        AvaloniaProperty.Register<PlayerPod, PokerTablePlayer>(nameof(Player));

    public static readonly StyledProperty<string> Card1Property =
        AvaloniaProperty.Register<PlayerPod, string>(nameof(Card1));

    public static readonly StyledProperty<string> Card2Property =
        AvaloniaProperty.Register<PlayerPod, string>(nameof(Card2));

    public static readonly DirectProperty<PlayerPod, ICommand> CardsClickedCommandProperty =
        AvaloniaProperty.RegisterDirect<PlayerPod, ICommand>(
            nameof(CardsClickedCommand),
            o => o.CardsClickedCommand,
            (o, v) => o.CardsClickedCommand = v);
          
    public static readonly StyledProperty<double> TimerProgressProperty =
        AvaloniaProperty.Register<PlayerPod, double>(nameof(TimerProgress));

    public static readonly StyledProperty<AvaloniaList<double>> TimerDashArrayProperty =
        AvaloniaProperty.Register<PlayerPod, AvaloniaList<double>>(nameof(TimerDashArray));

    private ICommand _cardsClickedCommand;
    static PlayerPod()
    {
        // The class handler runs for every PlayerPod on each Player change, including the
        // assignment made in the constructor.
        PlayerProperty.Changed.AddClassHandler<PlayerPod>(HandlePlayerChanged);
    }
    public PlayerPod()
    {
        if (Avalonia.Controls.Design.IsDesignMode)
        {
            Player = new PokerTablePlayer
            {
                Username = "Belrirel Poker",
                CurrentStack = 999.99f,
                Cards = new ObservableCollection<string> { "As", "Qd" }
            };
        }
        Player = new PokerTablePlayer();
        // These are placeholder entries until OnLoaded overwrites both with the measured length.
        TimerDashArray = new AvaloniaList<double> { 106, 106 };
        InitializeComponent();
        this.Loaded += OnLoaded;
    }
    private static void HandlePlayerChanged(PlayerPod pod, AvaloniaPropertyChangedEventArgs e)
    {
        if (e.OldValue is PokerTablePlayer oldPlayer)
        {
            // Detaching here stops a replaced player from still pushing card and timer updates
            // into this pod.
            oldPlayer.Cards.CollectionChanged -= pod.HandleCardsChanged;
            oldPlayer.PropertyChanged -= pod.HandlePlayerPropertyChanged;
        }

        if (e.NewValue is PokerTablePlayer newPlayer)
        {
            newPlayer.Cards.CollectionChanged += pod.HandleCardsChanged;
            newPlayer.PropertyChanged += pod.HandlePlayerPropertyChanged;
            // ElementAtOrDefault yields null past the end, so a player holding one card gets an
            // empty Card2.
            pod.Card1 = newPlayer.Cards.ElementAtOrDefault(0) ?? "";
            pod.Card2 = newPlayer.Cards.ElementAtOrDefault(1) ?? "";
            // The constructor sets Player before TimerDashArray exists, so this guard skips the
            // timer update on that first call.
            if (pod.TimerDashArray is not null)
            {
                pod.UpdateTimerDashArray(newPlayer.TimerProgress);
            }
        }
    }
    private void HandlePlayerPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(PokerTablePlayer.TimerProgress))
        {
            UpdateTimerDashArray(Player.TimerProgress);
        }
    }
    private void HandleCardsChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // Only changes that carry new items refresh the cards; a removal or Reset, where NewItems
        // is null, leaves Card1 and Card2 unchanged.
        if (e.NewItems != null)
        {
            Card1 = Player.Cards.ElementAtOrDefault(0) ?? "";
            Card2 = Player.Cards.ElementAtOrDefault(1) ?? "";
        }
    }
    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        _timerPath = this.FindControl<Path>("TimerPath");

        if (_timerPath?.Data != null)
        {
            // Avalonia scales dash entries by stroke thickness, so dividing converts path length
            // into dash units; a contour of 200 with thickness 4 gives 50.
            _timerPerimeter = _timerPath.Data.ContourLength / StrokeThickness;
            // Setting both the dash and the gap to the full length makes one dash cover the whole
            // path.
            TimerDashArray[0] = _timerPerimeter;
            TimerDashArray[1] = _timerPerimeter;
        }
    }
    private void UpdateTimerDashArray(double progress)
    {
        // With progress 0.25 and perimeter 50, the dash becomes 37.5 and the gap stays 50, so
        // three quarters of the stroke shows.
        double dashLength = (1 - progress) * _timerPerimeter;
        TimerDashArray[0] = dashLength;
    }

    public PokerTablePlayer Player
    {
        get => GetValue(PlayerProperty);
        set => SetValue(PlayerProperty, value);
    }
    public string Card1
    {
        get => GetValue(Card1Property);
        set => SetValue(Card1Property, value);
    }
    public string Card2
    {
        get => GetValue(Card2Property);
        set => SetValue(Card2Property, value);
    }
    public ICommand CardsClickedCommand
    {
        get => _cardsClickedCommand;
        // SetAndRaise notifies listeners only when the new command differs from the stored one.
        set => SetAndRaise(CardsClickedCommandProperty, ref _cardsClickedCommand, value);
    }
    public double TimerProgress
    {
        get => GetValue(TimerProgressProperty);
        set => SetValue(TimerProgressProperty, value);
    }
    public AvaloniaList<double> TimerDashArray
    {
        get => GetValue(TimerDashArrayProperty);
        set => SetValue(TimerDashArrayProperty, value);
    }
}

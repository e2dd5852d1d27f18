/*
 * Shows one poker player's two cards and a countdown outline drawn around the control's plate.
 * Setting Player hooks that player's card collection and property notifications, copies the first
 * two cards into Card1 and Card2, and feeds TimerProgress into the timer. Once loaded, the plate's
 * size and corner radius give a rounded outline path, and that path's length sets the scale of the
 * dash pattern. The visible dash shrinks as progress rises. Card style changes are followed only
 * while the control is in the visual tree.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Interactivity;
using Avalonia.Media;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Shared.UserConfiguration.Options;

namespace Belrirel.AvaloniaControls;

public partial class PlayerPod : UserControl
{
    public static readonly StyledProperty<PokerTablePlayer> PlayerProperty =
        AvaloniaProperty.Register<PlayerPod, PokerTablePlayer>(nameof(Player));

    public static readonly StyledProperty<string> Card1Property =
        AvaloniaProperty.Register<PlayerPod, string>(nameof(Card1));

    public static readonly StyledProperty<string> Card2Property =
        AvaloniaProperty.Register<PlayerPod, string>(nameof(Card2));

    private ICommand? _cardsClickedCommand;

    public static readonly DirectProperty<PlayerPod, ICommand?> CardsClickedCommandProperty =
        AvaloniaProperty.RegisterDirect<PlayerPod, ICommand?>(
            nameof(CardsClickedCommand),
            o => o.CardsClickedCommand,
            (o, v) => o.CardsClickedCommand = v);

    public static readonly StyledProperty<double> TimerProgressProperty =
        AvaloniaProperty.Register<PlayerPod, double>(nameof(TimerProgress));

    /// <summary>
    /// Holds the dash pattern as visible length then gap, in stroke-thickness units. Index 1 is set
    /// to the full perimeter so the pattern never repeats along the path, and index 0 carries the
    /// remaining time.
    /// </summary>
    public static readonly StyledProperty<AvaloniaList<double>> TimerDashArrayProperty =
        AvaloniaProperty.Register<PlayerPod, AvaloniaList<double>>(nameof(TimerDashArray));

    /// <summary>
    /// The geometry inset and the conversion of path length into dash units both read this fixed
    /// width, so they agree.
    /// </summary>
    public int StrokeThickness => 3;

    /// <summary>
    /// Outline length divided by StrokeThickness. It stays 0 until RebuildTimerPath succeeds, so
    /// any progress update before then writes a dash of 0.
    /// </summary>
    private double _timerPerimeter;
    private Avalonia.Controls.Shapes.Path? _timerPath;
    private Border? _plate;

    private bool _isCardStyleTucked;

    /// <summary>
    /// Registered with a getter only, so bindings can read it but not set it; the private setter
    /// raises the change.
    /// </summary>
    public static readonly DirectProperty<PlayerPod, bool> IsCardStyleTuckedProperty =
        AvaloniaProperty.RegisterDirect<PlayerPod, bool>(
            nameof(IsCardStyleTucked),
            o => o.IsCardStyleTucked);

    static PlayerPod()
    {
        // The class handler runs for every PlayerPod whenever PlayerProperty changes, including
        // the constructor's own assignment.
        AvaloniaObjectExtensions.AddClassHandler<PlayerPod>(PlayerProperty.Changed, HandlePlayerChanged);
    }

    public PlayerPod()
    {
        if (Avalonia.Controls.Design.IsDesignMode)
        {
            var designPlayer = new PokerTablePlayer { Username = "Belrirel Poker", CurrentStack = 999.99f };
            designPlayer.Cards = ["As", "Qd"];
            Player = designPlayer;
        }

        // Player is assigned before TimerDashArray exists, which is why HandlePlayerChanged checks
        // TimerDashArray for null.
        Player = new PokerTablePlayer();
        TimerDashArray = new AvaloniaList<double> { 106, 106 };
        InitializeComponent();
        Loaded += OnLoaded;
    }

    private static void HandlePlayerChanged(PlayerPod pod, AvaloniaPropertyChangedEventArgs e)
    {
        if (e.OldValue is PokerTablePlayer oldPlayer)
        {
            // Detaching from the old player first stops its card and timer events from still
            // updating this pod.
            oldPlayer.Cards.CollectionChanged -= pod.HandleCardsChanged;
            oldPlayer.PropertyChanged -= pod.HandlePlayerPropertyChanged;
        }

        if (e.NewValue is PokerTablePlayer newPlayer)
        {
            newPlayer.Cards.CollectionChanged += pod.HandleCardsChanged;
            newPlayer.PropertyChanged += pod.HandlePlayerPropertyChanged;
            // Missing cards become empty strings, so a player with zero or one card shows blanks
            // rather than null.
            pod.Card1 = newPlayer.Cards.ElementAtOrDefault(0) ?? "";
            pod.Card2 = newPlayer.Cards.ElementAtOrDefault(1) ?? "";
            if (pod.TimerDashArray is not null)
            {
                pod.UpdateTimerDashArray(newPlayer.TimerProgress);
            }
        }
    }

    private void HandlePlayerPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(PokerTablePlayer.TimerProgress))
        {
            // Reads the current Player rather than sender; only the current player stays
            // subscribed, so they match.
            UpdateTimerDashArray(Player.TimerProgress);
        }
    }

    private void HandleCardsChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        // Only changes that carry new items refresh the cards; a removal or reset on its own
        // leaves Card1 and Card2 as they were.
        if (e.NewItems is not null)
        {
            Card1 = Player.Cards.ElementAtOrDefault(0) ?? "";
            Card2 = Player.Cards.ElementAtOrDefault(1) ?? "";
        }
    }

    protected override void OnAttachedToVisualTree(Avalonia.VisualTreeAttachmentEventArgs e)
    {
        base.OnAttachedToVisualTree(e);
        GlobalCardRenderer.Changed += OnGlobalCardRendererChanged;
        UpdateCardStyleTuck();
    }

    protected override void OnDetachedFromVisualTree(Avalonia.VisualTreeAttachmentEventArgs e)
    {
        // Unsubscribing on detach keeps the Changed event from reaching a pod that has left the
        // tree; re-attaching subscribes again and refreshes the flag.
        GlobalCardRenderer.Changed -= OnGlobalCardRendererChanged;
        base.OnDetachedFromVisualTree(e);
    }

    private void OnGlobalCardRendererChanged(object? sender, EventArgs e) => UpdateCardStyleTuck();

    private void UpdateCardStyleTuck()
    {
        // None of the card styles (Classic, TwoColor, FourColor) tucks the cards.
        IsCardStyleTucked = false;
    }

    private void OnLoaded(object? sender, RoutedEventArgs e)
    {
        _timerPath = this.FindControl<Avalonia.Controls.Shapes.Path>("TimerPath");
        _plate = this.FindControl<Border>("Plate");

        if (_plate is not null)
        {
            // Removing the handler before adding it keeps a single subscription if Loaded fires
            // again.
            _plate.SizeChanged -= OnPlateSizeChanged;
            _plate.SizeChanged += OnPlateSizeChanged;
        }

        RebuildTimerPath();
    }

    private void OnPlateSizeChanged(object? sender, SizeChangedEventArgs e) => RebuildTimerPath();

    private void RebuildTimerPath()
    {
        // The negated comparisons also reject NaN sizes. Before layout the plate measures 0 by 0,
        // and the next SizeChanged rebuilds the path.
        if (_timerPath is null || _plate is null || !(_plate.Bounds.Width > 0) || !(_plate.Bounds.Height > 0))
        {
            return;
        }

        var geometry = CreateTimerGeometry(
            _plate.Bounds.Width,
            _plate.Bounds.Height,
            _plate.CornerRadius.TopLeft,
            StrokeThickness);

        _timerPath.Data = geometry;
        // Avalonia measures dash lengths in multiples of the stroke thickness, so the pixel length
        // is divided by it: a 300-pixel outline at thickness 3 gives 100.
        _timerPerimeter = geometry.ContourLength / StrokeThickness;
        TimerDashArray[1] = _timerPerimeter;
        // Re-applies the current progress against the new perimeter; a null Player counts as 0,
        // which draws the full outline.
        UpdateTimerDashArray(Player?.TimerProgress ?? 0);
    }

    private static Geometry CreateTimerGeometry(double width, double height, double cornerRadius, double strokeThickness)
    {
        // Insetting by half the stroke keeps the whole stroke inside the plate bounds.
        var inset = strokeThickness / 2;
        var left = inset;
        var top = inset;
        var right = width - inset;
        var bottom = height - inset;
        // Example: width 100, height 60, corner 10 and stroke 3 give an inset of 1.5, sides of 97
        // by 57, and a radius of clamp(8.5, 0, 28.5) = 8.5. A corner radius below the inset clamps
        // to 0 and gives sharp corners.
        var radius = Math.Clamp(
            cornerRadius - inset,
            0,
            Math.Max(0, Math.Min(right - left, bottom - top) / 2));
        var centerX = width / 2;
        var geometry = new StreamGeometry();

        using var context = geometry.Open();
        // This is an unfilled figure that starts at top centre and runs clockwise on screen, so
        // the visible dash begins there and shrinks back toward it. Each corner is a quadratic
        // curve with the corner point as its control.
        context.BeginFigure(new Point(centerX, top), false);
        context.LineTo(new Point(right - radius, top));
        context.QuadraticBezierTo(new Point(right, top), new Point(right, top + radius));
        context.LineTo(new Point(right, bottom - radius));
        context.QuadraticBezierTo(new Point(right, bottom), new Point(right - radius, bottom));
        context.LineTo(new Point(left + radius, bottom));
        context.QuadraticBezierTo(new Point(left, bottom), new Point(left, bottom - radius));
        context.LineTo(new Point(left, top + radius));
        context.QuadraticBezierTo(new Point(left, top), new Point(left + radius, top));
        context.LineTo(new Point(centerX, top));
        context.EndFigure(false);

        return geometry;
    }

    private void UpdateTimerDashArray(double progress)
    {
        // Progress 0 shows the whole outline and 1 shows none; with a perimeter of 100 and
        // progress 0.25, the dash is 75.
        var visible = (1 - progress) * _timerPerimeter;
        TimerDashArray[0] = visible;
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

    /// <summary>
    /// SetAndRaise stores the value in the field and raises the property change only when the value
    /// differs.
    /// </summary>
    public ICommand? CardsClickedCommand
    {
        get => _cardsClickedCommand;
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

    public bool IsCardStyleTucked
    {
        get => _isCardStyleTucked;
        private set => SetAndRaise(IsCardStyleTuckedProperty, ref _isCardStyleTucked, value);
    }
}

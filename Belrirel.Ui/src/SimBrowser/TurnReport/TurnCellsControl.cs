using System.Windows.Input;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Media;

namespace Belrirel.Ui.Features.SimBrowser.TurnReport;

/// <summary>
/// A drawn set of turn/river card cells. A subclass draws the cells and registers each one's hit slot;
/// this base hit-tests the pointer, shows the hovered cell's tip, moves keyboard focus across the cells
/// and picks a cell through <see cref="PickCommand"/>.
/// </summary>
public abstract class TurnCellsControl : Control
{
    public static readonly StyledProperty<IReadOnlyList<TurnHeatmapCell>?> CellsProperty =
        AvaloniaProperty.Register<TurnCellsControl, IReadOnlyList<TurnHeatmapCell>?>(nameof(Cells));

    /// <summary>Runs with the picked cell's card.</summary>
    public static readonly StyledProperty<ICommand?> PickCommandProperty =
        AvaloniaProperty.Register<TurnCellsControl, ICommand?>(nameof(PickCommand));

    protected static readonly IBrush RingBrush = new SolidColorBrush(Color.Parse("#F0F0F4")).ToImmutable();
    protected static readonly IBrush RingInsetBrush = new SolidColorBrush(Color.Parse("#030304")).ToImmutable();

    private static readonly IBrush HeartBrush = new SolidColorBrush(Color.Parse("#E5484D")).ToImmutable();
    private static readonly IBrush DiamondBrush = new SolidColorBrush(Color.Parse("#3E8AF7")).ToImmutable();
    private static readonly IBrush ClubBrush = new SolidColorBrush(Color.Parse("#30A46C")).ToImmutable();
    private static readonly IPen FocusPen = new Pen(RingBrush, 1, DashStyle.Dash).ToImmutable();

    private readonly List<(Rect Slot, TurnHeatmapCell Cell)> _hitTargets = [];
    private TurnCellsAutomationPeer? _peer;

    static TurnCellsControl()
    {
        FocusableProperty.OverrideDefaultValue<TurnCellsControl>(true);
        AffectsRender<TurnCellsControl>(CellsProperty);
        AffectsMeasure<TurnCellsControl>(CellsProperty);
    }

    public IReadOnlyList<TurnHeatmapCell>? Cells
    {
        get => GetValue(CellsProperty);
        set => SetValue(CellsProperty, value);
    }

    public ICommand? PickCommand
    {
        get => GetValue(PickCommandProperty);
        set => SetValue(PickCommandProperty, value);
    }

    /// <summary>The card keyboard focus is on; null before any is focused.</summary>
    public string? FocusedCard { get; private set; }

    /// <summary>Whether the hovered cell's tip opens below it rather than above.</summary>
    protected virtual bool PlacesTipBelow => false;

    /// <summary>The focused card while the control has focus, for the subclass to ring.</summary>
    protected string? VisibleFocusCard => IsFocused ? FocusedCard : null;

    protected void ClearHitTargets() => _hitTargets.Clear();

    protected void AddHitTarget(Rect slot, TurnHeatmapCell cell) => _hitTargets.Add((slot, cell));

    /// <summary>Where a card's cell was last drawn; null when it wasn't.</summary>
    public Rect? SlotOf(string card) =>
        _hitTargets.FirstOrDefault(target => target.Cell.Card == card) is { Cell: not null } target ? target.Slot : null;

    /// <summary>A card label's colour: hearts, diamonds and clubs have their own; spades take the given brush.</summary>
    protected static IBrush SuitBrush(char suit, IBrush? spades) => suit switch
    {
        'h' => HeartBrush,
        'd' => DiamondBrush,
        'c' => ClubBrush,
        _ => spades ?? RingBrush,
    };

    protected static void DrawFocusRing(DrawingContext context, Rect rect) =>
        context.DrawRectangle(null, FocusPen, rect.Deflate(0.5), 2, 2);

    /// <summary>Picks a cell; dealt cards can't be picked.</summary>
    public void Pick(TurnHeatmapCell cell)
    {
        if (!cell.IsPickable || PickCommand is not { } command || !command.CanExecute(cell.Card))
            return;

        command.Execute(cell.Card);
    }

    public void FocusCard(string card)
    {
        FocusedCard = card;
        Focus(NavigationMethod.Directional);
        _peer?.OnFocusedCardChanged();
        if (SlotOf(card) is { } slot)
            BringIntoView(slot);
        InvalidateVisual();
    }

    /// <summary>Asks the enclosing scroll viewer to show a cell's slot.</summary>
    public void BringIntoView(Rect slot) =>
        RaiseEvent(new RequestBringIntoViewEventArgs { RoutedEvent = RequestBringIntoViewEvent, TargetObject = this, TargetRect = slot });

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);
        if (change.Property == CellsProperty)
            _peer?.OnCellsChanged();
        else if (change.Property == IsFocusedProperty)
            InvalidateVisual();
    }

    protected override void OnPointerMoved(PointerEventArgs e)
    {
        base.OnPointerMoved(e);
        var cell = HitTest(e.GetPosition(this));
        ToolTip.SetPlacement(this, PlacesTipBelow ? PlacementMode.Bottom : PlacementMode.Top);
        ToolTip.SetTip(this, cell);
        ToolTip.SetIsOpen(this, cell is not null);
    }

    protected override void OnPointerExited(PointerEventArgs e)
    {
        base.OnPointerExited(e);
        ToolTip.SetIsOpen(this, false);
    }

    protected override void OnPointerPressed(PointerPressedEventArgs e)
    {
        base.OnPointerPressed(e);
        if (HitTest(e.GetPosition(this)) is { } cell)
        {
            Pick(cell);
            e.Handled = true;
        }
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);
        var cells = Cells;
        if (cells is null || cells.Count == 0)
            return;

        var index = FocusedCard is { } focused ? IndexOf(cells, focused) : -1;
        switch (e.Key)
        {
            case Key.Left or Key.Up:
                FocusCard(cells[Math.Max(index - 1, 0)].Card);
                break;
            case Key.Right or Key.Down:
                FocusCard(cells[Math.Min(index + 1, cells.Count - 1)].Card);
                break;
            case Key.Enter or Key.Space when index >= 0:
                Pick(cells[index]);
                break;
            default:
                return;
        }

        e.Handled = true;
    }

    protected override AutomationPeer OnCreateAutomationPeer() => _peer = new TurnCellsAutomationPeer(this);

    private TurnHeatmapCell? HitTest(Point point) =>
        _hitTargets.FirstOrDefault(target => target.Slot.Contains(point)).Cell;

    private static int IndexOf(IReadOnlyList<TurnHeatmapCell> cells, string card)
    {
        for (var i = 0; i < cells.Count; i++)
        {
            if (cells[i].Card == card)
                return i;
        }

        return -1;
    }
}

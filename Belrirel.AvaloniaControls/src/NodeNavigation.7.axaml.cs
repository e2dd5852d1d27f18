/*
 * This part of the control exposes its Avalonia properties as CLR wrappers, turns mouse-wheel
 * input into horizontal scrolling across the per-street strip, maps a street to its node lists,
 * and provides commands that jump back to a street's start or copy a node id. Wheel notches step
 * to the nearest item clipped at either edge, using the ordered list of visible containers and
 * street borders. Street commands cut `_fullNodeId` just before a board card and hand the shorter
 * id to `NodeSelectedCommand`, so the host does the actual navigation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Markup.Xaml;
using Avalonia.VisualTree;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls.RangeViews;
using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.AvaloniaControls;

public partial class NodeNavigation : UserControl
{
    // Property to indicate if the range is currently updating
    public bool IsRangeDisplayUpdating
    {
        get => _isRangeDisplayUpdating;
        // `SetAndRaise` writes the backing field and raises the change notification for the direct
        // property only when the value actually differs.
        set => SetAndRaise(IsRangeDisplayUpdatingProperty, ref _isRangeDisplayUpdating, value);
    }

    // Property to show tooltip
    public bool ShowTooltip
    {
        get => _showTooltip;
        set => SetAndRaise(ShowTooltipProperty, ref _showTooltip, value);
    }

    public bool ShowGeometricBetSizes
    {
        get => _showGeometricBetSizes;
        set => SetAndRaise(ShowGeometricBetSizesProperty, ref _showGeometricBetSizes, value);
    }

    public bool MarkDeadNode
    {
        get => _markDeadNode;
        set => SetAndRaise(MarkDeadNodeProperty, ref _markDeadNode, value);
    }

    public string CurrentNodeId
    {
        // Styled properties keep their value in Avalonia's property store rather than a field, so
        // they can be bound and styled; the wrappers below all follow this pattern.
        get => GetValue(CurrentNodeIdProperty);
        set => SetValue(CurrentNodeIdProperty, value);
    }

    public ICommand? NodeSelectedCommand
    {
        get => _nodeSelectedCommand;
        set => SetAndRaise(NodeSelectedCommandProperty, ref _nodeSelectedCommand, value);
    }

    public IEnumerable<string> PostflopStartingNodeIds
    {
        get => GetValue(PostflopStartingNodeIdsProperty);
        set => SetValue(PostflopStartingNodeIdsProperty, value);
    }

    public IEnumerable<NodeNavigationNode> PreflopNodes
    {
        get => GetValue(PreflopNodesProperty);
        set => SetValue(PreflopNodesProperty, value);
    }

    public IEnumerable<NodeNavigationNode> FlopNodes
    {
        get => GetValue(FlopNodesProperty);
        set => SetValue(FlopNodesProperty, value);
    }

    public IEnumerable<NodeNavigationNode> TurnNodes
    {
        get => GetValue(TurnNodesProperty);
        set => SetValue(TurnNodesProperty, value);
    }

    public IEnumerable<NodeNavigationNode> RiverNodes
    {
        get => GetValue(RiverNodesProperty);
        set => SetValue(RiverNodesProperty, value);
    }

    public bool ShowingCards
    {
        get => GetValue(ShowingCardsProperty);
        set => SetValue(ShowingCardsProperty, value);
    }

    /// <summary>
    /// Although private, the board-card properties are still backed by Avalonia properties, so XAML
    /// bindings and change handlers can observe them.
    /// </summary>
    private ICollection<string> FlopCards
    {
        get => GetValue(FlopCardsProperty);
        set => SetValue(FlopCardsProperty, value);
    }

    private string TurnCard
    {
        get => GetValue(TurnCardProperty);
        set => SetValue(TurnCardProperty, value);
    }

    private string RiverCard
    {
        get => GetValue(RiverCardProperty);
        set => SetValue(RiverCardProperty, value);
    }

    public bool DisableDeadNodes
    {
        get => GetValue(DisableDeadNodesProperty);
        set => SetValue(DisableDeadNodesProperty, value);
    }

    public bool IsLoading
    {
        get => GetValue(IsLoadingProperty);
        set => SetValue(IsLoadingProperty, value);
    }

    public PlayerRangeDisplayModel? RangeDisplay
    {
        get => GetValue(RangeDisplayProperty);
        set => SetValue(RangeDisplayProperty, value);
    }

    public float FlopPotSize
    {
        get => GetValue(FlopPotSizeProperty);
        set => SetValue(FlopPotSizeProperty, value);
    }

    public double FlopStackSize 
    {
        get => GetValue(FlopStackSizeProperty);
        set => SetValue(FlopStackSizeProperty, value);
    }

    public float TurnPotSize
    {
        get => GetValue(TurnPotSizeProperty);
        set => SetValue(TurnPotSizeProperty, value);
    }

    public double TurnStackSize 
    {
        get => GetValue(TurnStackSizeProperty);
        set => SetValue(TurnStackSizeProperty, value);
    }

    public float RiverPotSize
    {
        get => GetValue(RiverPotSizeProperty);
        set => SetValue(RiverPotSizeProperty, value);
    }

    public double RiverStackSize 
    {
        get => GetValue(RiverStackSizeProperty);
        set => SetValue(RiverStackSizeProperty, value);
    }

    public double FlopSpr
    {
        get => GetValue(FlopSprProperty);
        set => SetValue(FlopSprProperty, value);
    }

    public double TurnSpr 
    {
        get => GetValue(TurnSprProperty);
        set => SetValue(TurnSprProperty, value);
    }

    public double RiverSpr 
    {
        get => GetValue(RiverSprProperty);
        set => SetValue(RiverSprProperty, value);
    }

    private void NodeNavigation_PointerWheelChanged(object sender, PointerWheelEventArgs e)
    {
        // An exact delta of 1 or -1 is treated as one discrete wheel notch and steps a whole item;
        // other values, such as fractional touchpad deltas, fall through to pixel scrolling.
        if (e.Delta.Y == 1)
        {
            ScrollToPreviousItem();
            e.Handled = true;
            return;
        }
    
        if (e.Delta.Y == -1)
        {
            ScrollToNextItem();
            e.Handled = true;
            return;
        }
        
        // Any other non-zero vertical delta scrolls horizontally: a delta of 0.5 gives 60 pixels,
        // so an X offset of 300 becomes 240. A delta of 0 leaves the event unhandled so it can
        // bubble.
        if (e.Delta.Y != 0)
        {
            var scrollAmount = e.Delta.Y * 120;
            
            var newOffset = PART_ScrollViewer.Offset.X - scrollAmount;
            
            PART_ScrollViewer.Offset = PART_ScrollViewer.Offset.WithX(newOffset);
            e.Handled = true;
        }
    }

    /// <summary>
    /// Finds the first item clipped on the right, i.e. the one whose right edge lies furthest left
    /// while still past the viewer's right edge plus 1 pixel of tolerance, and brings it into view.
    /// Returns whether such an item existed.
    /// </summary>
    private bool ScrollToNextItem()
    {
        Control? largestOverflowElement = null;
        var smallestValue = double.MaxValue;
        
        var items = GetVisibleScrollItems();
        foreach (var item in items)
        {
            // The transform is null when the item and the viewer share no common visual ancestor,
            // so such items are skipped.
            var matrix = item.TransformToVisual(PART_ScrollViewer);
            if (matrix == null) continue;

            // Starting from the item's own size at the origin gives a rectangle in local
            // coordinates; transforming it and taking the axis-aligned box yields its extent in
            // the viewer's coordinates. The variable `itemTopLeft` holds the right edge here.
            var itemBounds = new Rect(item.Bounds.Size);
            var itemTopLeft = itemBounds.TransformToAABB(matrix.Value).Right;
            
            if (itemTopLeft > PART_ScrollViewer.Bounds.Right + 1 && 
                itemTopLeft < smallestValue)
            {
                smallestValue = itemTopLeft;
                largestOverflowElement = item;
            }
        }
        
        if (largestOverflowElement != null)
        {
            largestOverflowElement.BringIntoView();
        }

        return largestOverflowElement != null;
    }
    
    /// <summary>
    /// Mirror of `ScrollToNextItem`: picks the item whose left edge is furthest right among those
    /// starting more than 1 pixel left of the viewer, i.e. the nearest item clipped on the left.
    /// </summary>
    private bool ScrollToPreviousItem()
    {
        Control? largestOverflowElement = null;
        var smallestValue = double.MinValue;
        
        var items = GetVisibleScrollItems();
        foreach (var item in items)
        {
            var matrix = item.TransformToVisual(PART_ScrollViewer);
            if (matrix == null) continue;

            var itemBounds = new Rect(item.Bounds.Size);
            var itemTopLeft = itemBounds.TransformToAABB(matrix.Value).Left;
            
            if (itemTopLeft < PART_ScrollViewer.Bounds.Left - 1 && 
                itemTopLeft > smallestValue)
            {
                smallestValue = itemTopLeft;
                largestOverflowElement = item;
            }
        }
        
        if (largestOverflowElement != null)
        {
            largestOverflowElement.BringIntoView();
        }

        return largestOverflowElement != null;
    }
    
    private IEnumerable<Control> GetVisibleScrollItems()
    {
        // The sequence follows on-screen order: preflop containers, then each street's border
        // followed by that street's containers. Only realized containers appear, so virtualized
        // items that are not created yet are ignored. The query is lazy and is re-evaluated on
        // each enumeration.
        var items = PreflopItemsControl.GetRealizedContainers()
            .Append(FlopBorder)
            .Concat(FlopItemsControl.GetRealizedContainers())
            .Append(TurnBorder)
            .Concat(TurnItemsControl.GetRealizedContainers())
            .Append(RiverBorder)
            .Concat(RiverItemsControl.GetRealizedContainers())
            .Where(x => x.IsVisible);

        return items;
    }

    /// <summary>
    /// `Street.None` shares the preflop collection; any street outside the listed values throws.
    /// </summary>
    private ObservableCollection<ParentNodeDisplay> GetParentNodesForStreet(Street street)
    {
        return street switch
        {
            Street.Preflop or Street.None => PreflopParentDisplayNodes,
            Street.Flop => FlopParentDisplayNodes,
            Street.Turn => TurnParentDisplayNodes,
            Street.River => RiverParentDisplayNodes,
            _ => throw new ArgumentOutOfRangeException(nameof(street))
        };
    }
    
    /// <summary>
    /// `ToList` returns a new list, so callers can modify it without touching the bound property.
    /// If the property is null, `ToList` throws.
    /// </summary>
    private List<NodeNavigationNode> GetBaseNodesForStreet(Street street)
    {
        return street switch
        {
            Street.Preflop or Street.None => PreflopNodes.ToList(),
            Street.Flop => FlopNodes.ToList(),
            Street.Turn => TurnNodes.ToList(),
            Street.River => RiverNodes.ToList(),
            _ => throw new ArgumentOutOfRangeException(nameof(street))
        };
    }

    private float GetBetAmount(NodeNavigationNode node)
    {
        // Returns the chips added at this node beyond the parent's amount: a parent at 20 and a
        // node at 60 give 40. A null node, or a chip amount that is null or not positive, gives 0,
        // and a parent with no amount counts as 0.
        return node is { ChipAmount: > 0 } ? node.ChipAmount.Value - (node.Parent?.ChipAmount ?? 0) : 0;
    }

    /// <summary>
    /// The toolkit generates a `FlopClickedCommand` property from this method for XAML to bind to.
    /// </summary>
    [RelayCommand]
    private void FlopClicked()
    {
        var boardCards = NodeId.GetBoardCards(_fullNodeId);
        // The slice ends one character before the first flop card, dropping that preceding
        // character and everything after it. For example, if the card starts at index 10, the new
        // id is characters 0 to 8.
        var newNodeId = _fullNodeId[0..(_fullNodeId.IndexOf(boardCards[0], StringComparison.Ordinal) - 1)];
        NodeSelectedCommand?.Execute(newNodeId);
    }
    
    [RelayCommand]
    private void TurnClicked()
    {
        var boardCards = NodeId.GetBoardCards(_fullNodeId);
        // Index 3 is the card after the three flop cards, so this requires the id to hold at least
        // four board cards.
        var newNodeId = _fullNodeId[0..(_fullNodeId.IndexOf(boardCards[3], StringComparison.Ordinal) - 1)];
        NodeSelectedCommand?.Execute(newNodeId);
    }
    
    [RelayCommand]
    private void RiverClicked()
    {
        var boardCards = NodeId.GetBoardCards(_fullNodeId);
        // Index 4 is the fifth board card, so this requires a full five-card board in
        // `_fullNodeId`.
        var newNodeId = _fullNodeId[0..(_fullNodeId.IndexOf(boardCards[4], StringComparison.Ordinal) - 1)];
        NodeSelectedCommand?.Execute(newNodeId);
    }

    [RelayCommand]
    private async Task CopyNodeId(ParentNodeDisplay parentNode)
    {
        // A null node or a null id makes the command do nothing.
        if (parentNode?.NodeId != null)
        {
            // The clipboard comes from the hosting top level, which is null while the control is
            // not attached to one; in that case nothing is copied.
            var clipboard = TopLevel.GetTopLevel(this)?.Clipboard;
            if (clipboard != null)
            {
                await clipboard.SetTextAsync(parentNode.NodeId);
            }
        }
    }
}

/*
 * Turns per-street lists of navigation nodes (preflop, flop, turn, river) into observable
 * collections of parent displays, each holding child displays for the user to pick, and reports
 * picks outward through NodeSelectedCommand. Two IDs drive everything: _fullNodeId is the
 * committed line and _internalCurrentNodeId is the node being viewed, which can be an ancestor of
 * that line. Replacing PreflopNodes resets to the root. Replacing a postflop list rebuilds that
 * street from its parent-less node. A selection builds a parent display from the matching base
 * node, activates it into its street collection while pruning unrelated branches, and then
 * SetSelectionState recomputes every flag, the board cards and the action frequencies. Preflop
 * frequencies for inactive parents come from an asynchronous source and are cached per parent,
 * with a version counter that discards results from a replaced tree.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.ComponentModel.DataAnnotations;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls.RangeViews;
using Belrirel.AvaloniaControls.Utilities;
using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;
using Svg.Skia;

namespace Belrirel.AvaloniaControls;

public partial class NodeNavigationModel : ObservableObject
{
    /// <summary>
    /// Moved by reset, by a street list being replaced, or by a non-preview activation of a node
    /// that is not already on this line. Board cards, chance node IDs and the IsSelected and
    /// IsOnChosenLine flags are all derived from it.
    /// </summary>
    private string _fullNodeId = "r:0"; // Tracks the full path (e.g., "r:0", "r:0:a", "r:0:a:check")
    /// <summary>
    /// Differs from _fullNodeId after the user navigates back to an ancestor.
    /// OnCurrentNodeIdChanged compares incoming values against it so that echoes of local
    /// selections are ignored.
    /// </summary>
    private string _internalCurrentNodeId = "r:0";
    /// <summary>
    /// Keyed by preflop parent node ID. Cleared whenever PreflopNodes is replaced, because the
    /// cached entries belong to the old tree.
    /// </summary>
    private readonly Dictionary<string, IReadOnlyDictionary<string, float>> _preflopFrequenciesByParent = [];
    /// <summary>
    /// Holds parent IDs whose load is pending, so overlapping runs of UpdatePreflopFrequenciesAsync
    /// do not request the same parent twice.
    /// </summary>
    private readonly HashSet<string> _preflopFrequenciesInFlight = [];

    /// <summary>
    /// One display collection per street. RemoveDetachedBranch prunes them so that, after a
    /// committed selection, only the selected node's ancestors and descendants remain.
    /// </summary>
    public ObservableCollection<ParentNodeDisplay> PreflopParentDisplayNodes { get; } = [];
    public ObservableCollection<ParentNodeDisplay> FlopParentDisplayNodes { get; } = [];
    public ObservableCollection<ParentNodeDisplay> TurnParentDisplayNodes { get; } = [];
    public ObservableCollection<ParentNodeDisplay> RiverParentDisplayNodes { get; } = [];

    /// <summary>The node the user is currently selecting — may be an ancestor of the chosen line when the user has navigated back. Never updated by preview hovers.</summary>
    public ParentNodeDisplay? ActiveParentNode => GetAllParentDisplayNodesList().FirstOrDefault(node => node.IsActiveParentNode);

    /// <summary>
    /// Assigning this triggers HandlePreflopNodesListChanged, which clears the frequency caches and
    /// rebuilds the whole tree from the root.
    /// </summary>
    [ObservableProperty]
    public partial IReadOnlyList<NodeNavigationNode> PreflopNodes { get; set; } = [];
    
    /// <summary>
    /// Assigning this rebuilds the flop display from its parent-less node, except while
    /// AddChildNodes is appending lazily loaded children.
    /// </summary>
    [ObservableProperty]
    public partial IReadOnlyList<NodeNavigationNode> FlopNodes { get; set; } = [];
    
    [ObservableProperty]
    public partial IReadOnlyList<NodeNavigationNode> TurnNodes { get; set; } = [];
    
    [ObservableProperty]
    public partial IReadOnlyList<NodeNavigationNode> RiverNodes { get; set; } = [];
    
    /// <summary>
    /// Set from outside, usually in answer to NodeSelectedCommand. The change handler syncs the
    /// displayed selection unless the value already matches _internalCurrentNodeId.
    /// </summary>
    [ObservableProperty]
    public partial string CurrentNodeId { get; set; } = "r:0";

    /// <summary>Node IDs at which the postflop solve begins.</summary>
    [ObservableProperty]
    public partial IReadOnlyList<string> PostflopStartingNodeIds { get; set; } = [];

    /// <summary>Fires when the user picks a node. Argument is the selected node's ID.</summary>
    public ICommand? NodeSelectedCommand { get; set; }

    /// <summary>Receives a <see cref="NodeNavigationSelectionAlert"/> when a flagged node is picked.</summary>
    public ICommand? SelectionAlertCommand { get; set; }

    /// <summary>Supplies display names for seats, keyed by absolute table position.</summary>
    public IReadOnlyDictionary<AbsolutePosition, string>? SeatNames { get; set; }

    /// <summary>Resolves a seat to its display name, falling back to the raw position for anything unmapped.</summary>
    public string? GetPlayerName(AbsolutePosition? position)
    {
        // A null position yields null. A seat missing from SeatNames, or a null SeatNames, falls
        // back to the enum name.
        if (position is not { } seat)
            return null;
        return SeatNames?.GetValueOrDefault(seat) ?? seat.ToString();
    }

    /// <summary>
    /// Unlike GetPlayerName, this has no fallback: an unmapped seat, a missing position or a null
    /// SeatNames all yield null.
    /// </summary>
    private string? GetSeatName(NodeNavigationNode node)
        => node.PlayerPosition is { } seat ? SeatNames?.GetValueOrDefault(seat) : null;

    /// <summary>Fires after the selection state of the displayed nodes has been reapplied.</summary>
    public event EventHandler? SelectionStateChanged;

    /// <summary>Optional full node ID of the review path; children on it are marked.</summary>
    [ObservableProperty]
    public partial string? ReviewPathNodeId { get; set; }

    /// <summary>Optional root subtree lock. Children outside the root's subtree are marked locked.</summary>
    [ObservableProperty]
    public partial string? LockedRootNodeId { get; set; }

    [ObservableProperty]
    public partial bool IsPreflopHidden { get; set; }

    // MARK: Custom solve start

    /// <summary>The street at which a custom solve starts.</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsFlopCustomSolveStart), nameof(IsTurnCustomSolveStart), nameof(IsRiverCustomSolveStart))]
    public partial Street? CustomSolveStartStreet { get; set; }

    /// <summary>
    /// These are re-raised through NotifyPropertyChangedFor whenever CustomSolveStartStreet
    /// changes.
    /// </summary>
    public bool IsFlopCustomSolveStart => CustomSolveStartStreet == Street.Flop;
    public bool IsTurnCustomSolveStart => CustomSolveStartStreet == Street.Turn;
    public bool IsRiverCustomSolveStart => CustomSolveStartStreet == Street.River;
    /// <summary>
    /// Both are read only when displays are built, so changing either affects displays created
    /// afterwards, not those already shown.
    /// </summary>
    public bool ShowTooltip { get; set; }
    public bool ShowGeometricBetSizes { get; set; }

    /// <summary>Whether Teltetec decision points and their toggles are shown.</summary>
    [ObservableProperty]
    public partial bool IsTeltetecAuthoringActive { get; set; }

    /// <summary>Existing Teltetec decision nodes highlighted in the navigation tree.</summary>
    [ObservableProperty]
    public partial IReadOnlyList<string> TeltetecDecisionNodeIds { get; set; } = [];

    /// <summary>
    /// The hero seat whose nodes show the Teltetec decision toggle while
    /// authoring is active.
    /// </summary>
    [ObservableProperty]
    public partial AbsolutePosition? TeltetecHeroPosition { get; set; }

    /// <summary>The command that toggles a node as a Teltetec decision point.</summary>
    public ICommand? ToggleTeltetecDecisionNodeCommand { get; set; }

    /// <summary>The range displayed in the region for the node's player.</summary>
    [ObservableProperty]
    public partial PlayerRangeDisplayModel RangeDisplay { get; set; } = null!;

    /// <summary>Whether the displayed range is currently updating; the activated postflop node is marked as updating meanwhile.</summary>
    [ObservableProperty]
    public partial bool IsRangeDisplayUpdating { get; set; }

    /// <summary>Loads aggregate preflop action frequencies for a parent node.</summary>
    public PreflopFrequencySource? PreflopFrequencySource { get; set; }

    /// <summary>
    /// The one parent display currently flagged IsUpdating. It is cleared when
    /// IsRangeDisplayUpdating turns false, and a later activation replaces the reference.
    /// </summary>
    private ParentNodeDisplay? _updatingNode;
    /// <summary>
    /// Suppresses HandleTurnOrRiverNodesChanged while AddChildNodes reassigns a street list, so the
    /// display is not cleared and reset to the street root.
    /// </summary>
    private bool _isAddingChildren;
    /// <summary>
    /// Bumped on every preflop tree replacement. Frequency loads capture it and drop results when
    /// it has changed.
    /// </summary>
    private int _preflopTreeVersion;

    #region Pot size / SPR

    /// <summary>
    /// Each pot or stack change recomputes that street's SPR from both current values, treating a
    /// null as zero.
    /// </summary>
    [ObservableProperty]
    public partial float? FlopPotSize { get; set; }
    [ObservableProperty]
    public partial double? FlopStackSize { get; set; }
    [ObservableProperty]
    public partial float? TurnPotSize { get; set; }
    [ObservableProperty]
    public partial double? TurnStackSize { get; set; }
    [ObservableProperty]
    public partial float? RiverPotSize { get; set; }
    [ObservableProperty]
    public partial double? RiverStackSize { get; set; }
    [ObservableProperty]
    public partial double FlopSpr { get; set; }
    [ObservableProperty]
    public partial double TurnSpr { get; set; }
    [ObservableProperty]
    public partial double RiverSpr { get; set; }
    #endregion

    [ObservableProperty]
    public partial ICollection<string> FlopCards { get; set; } = [];
    
    [ObservableProperty]
    public partial string TurnCard { get; set; } = "";
    
    [ObservableProperty]
    public partial string RiverCard { get; set; } = "";

    /// <summary>
    /// The flop chance node precedes board card 0 and the turn chance node precedes board card 3.
    /// Each is null while the committed line has fewer cards than that.
    /// </summary>
    public string? FlopChanceNodeId => ChanceNodeIdBefore(0);
    public string? TurnChanceNodeId => ChanceNodeIdBefore(3);

    // The chance node that precedes the card at cardIndex.
    private string? ChanceNodeIdBefore(int cardIndex)
    {
        // Cuts _fullNodeId just before the card's first occurrence and also drops the separator.
        // For example, with a path "a:b:C:d" and card "C", IndexOf returns 4 and [..3] yields
        // "a:b".
        var cards = NodeId.GetBoardCards(_fullNodeId);
        if (cards.Length <= cardIndex)
            return null;

        return _fullNodeId[..(_fullNodeId.IndexOf(cards[cardIndex], StringComparison.Ordinal) - 1)];
    }

    /// <summary>Whether the node is a reached flop/turn/river node with no child nodes yet.</summary>
    public bool IsMissingChildren(string nodeId)
    {
        // Returns false for unknown IDs and for preflop IDs, which search an empty list. It is
        // true only for a found postflop node whose Children list is empty.
        var node = FindPostflopNode(nodeId);
        return node?.Children is { Count: 0 };
    }

    private NodeNavigationNode? FindPostflopNode(string nodeId)
    {
        // The street is read from the ID itself, so any non-postflop ID searches an empty list and
        // yields null.
        IReadOnlyList<NodeNavigationNode> nodes = NodeId.GetStreet(nodeId.AsSpan()) switch
        {
            Street.Flop => FlopNodes,
            Street.Turn => TurnNodes,
            Street.River => RiverNodes,
            _ => []
        };

        return nodes.FirstOrDefault(node => node.NodeId == nodeId);
    }

    /// <summary>
    /// Attaches lazily loaded branches beneath a reached flop/turn/river node
    /// whose tree artifact did not include them. When that node is the
    /// current node, it is re-selected as a preview so the new children show.
    /// </summary>
    public void AddChildNodes(string parentNodeId, IReadOnlyList<NodeNavigationNode> children)
    {
        // Does nothing when the parent is unknown, already has children or nothing is supplied.
        // Because of this, a second load of the same branch cannot duplicate nodes.
        var parentNode = FindPostflopNode(parentNodeId);
        if (parentNode is null || parentNode.Children.Count > 0 || children.Count == 0)
            return;

        foreach (var child in children)
        {
            // Parent links are needed by GetBetAmount and by HandleTurnOrRiverNodesChanged, which
            // treats the parent-less node as the street root.
            child.Parent = parentNode;
            parentNode.Children.Add(child);
        }

        // Must be set before SetNodesForStreet, because that assignment runs the street's change
        // handler, which would otherwise clear the display and reselect the street root.
        _isAddingChildren = true;

        var street = parentNode.Street;
        var baseNodes = GetBaseNodesForStreet(street);
        // Sized as the existing nodes plus the new children; for example, 12 base nodes and 3
        // children give 15 slots. A new list is assigned so the property setter fires.
        var updatedNodes = new NodeNavigationNode[baseNodes.Count + children.Count];
        var nodeIndex = 0;
        // GetBaseNodesForStreet returns a fresh List, so the span copy reads that copy and not the
        // property's own list.
        CollectionsMarshal.AsSpan(baseNodes).CopyTo(updatedNodes.AsSpan(nodeIndex, baseNodes.Count));
        nodeIndex += baseNodes.Count;

        foreach (var child in children)
        {
            updatedNodes[nodeIndex] = child;
            nodeIndex++;
        }

        // FindPostflopNode only returns nodes from the flop, turn or river lists, so the street
        // here is one that SetNodesForStreet accepts.
        SetNodesForStreet(street, updatedNodes);
        _isAddingChildren = false;

        // The view is refreshed only when the parent that received children is the node currently
        // viewed.
        if (parentNodeId != _internalCurrentNodeId)
            return;

        // Finds the parent shown as a selectable option on its own parent's display.
        ChildNodeDisplay? selectedChild = GetParentNodesForStreet(parentNode.Street)
            .SelectMany(node => node.Children)
            .FirstOrDefault(child => child.NodeId == parentNodeId);

        // A street root never appears as a child option, so it is wrapped in a standalone child
        // display with its own parent display, the same way HandleTurnOrRiverNodesChanged wraps
        // it.
        if (selectedChild is null && parentNode.Parent is null)
        {
            selectedChild = parentNode.ToChildNodeDisplay(ShowTooltip);
            selectedChild.ParentNode = parentNode.ToParentNodeDisplay(GetSeatName(parentNode));
        }

        // Running it as a preview leaves _internalCurrentNodeId and _fullNodeId alone and does not
        // execute NodeSelectedCommand again.
        if (selectedChild is not null)
            SelectChildNodeInternal(selectedChild, isPreview: true);
    }

    #region Expected landing SPR calculation

    /// <summary>
    /// Computes the effective stack divided by the pot, rounded to two decimals; for example, 100 /
    /// 30 gives 3.33. A zero pot returns 0 instead of dividing by zero.
    /// </summary>
    private static double CalculateSpr(double potSize, double effectiveStack)
    {
        if (potSize == 0)
            return 0.0;

        return Math.Round(effectiveStack / potSize, 2);
    }

    #endregion

    #region Parent node management

    /// <summary>
    /// The caches are cleared and the version bumped before ResetToRoot, because ResetToRoot starts
    /// a new frequency load that must neither reuse stale entries nor be cancelled by the version
    /// check.
    /// </summary>
    private void HandlePreflopNodesListChanged()
    {
        _preflopFrequenciesByParent.Clear();
        _preflopFrequenciesInFlight.Clear();
        _preflopTreeVersion++;
        ResetToRoot();
    }
    
    /// <summary>Rebuilds the navigation tree from scratch and selects the preflop root.</summary>
    public void ResetToRoot()
    {
        // Clear all street nodes and parent nodes
        FlopNodes = [];
        TurnNodes = [];
        RiverNodes = [];
        PreflopParentDisplayNodes.Clear();
        
        // Reset internal state
        _fullNodeId = "r:0";
        // Both IDs return to the root even if no root node exists below, so the state never points
        // into the replaced tree.
        _internalCurrentNodeId = "r:0";
        FlopCards = [];
        TurnCard = "";
        RiverCard = "";
        
        // Find the root node
        var rootNode = PreflopNodes.FirstOrDefault(n => n.NodeId == "r:0");
        // Without a root the preflop display stays empty and no selection state is applied.
        if (rootNode == null)
            return;
            
        // Create root parent display node
        var parentDisplayNode = rootNode.ToParentNodeDisplay(GetSeatName(rootNode));
        var childDisplayNodes = rootNode.Children
            .Select(baseNode =>
            {
                var childNode = baseNode.ToChildNodeDisplay(ShowTooltip);
                childNode.ParentNode = parentDisplayNode;
                // Marks a leaf that is not a hand-ending node as dead. SetSelectionState later
                // clears this for leaves that lead into a postflop start.
                childNode.IsDeadNode = baseNode.Children.Count == 0 && !childNode.IsEndNode;

                return childNode;
            })
            .ToList();

        parentDisplayNode.Children = [.. childDisplayNodes];

        // Activate root node
        ActivateParentNodeInternal(parentDisplayNode);
        
        // Reset visual state
        GetAllParentDisplayNodesList().ForEach(n => n.IsActiveParentNode = false);
        // Set after activation so the root ends up as the only active parent, whatever the preview
        // walk in ShowWeakestChildren left behind.
        parentDisplayNode.IsActiveParentNode = true;

        // Load aggregate frequencies for the displayed preflop parents.
        UpdatePreflopFrequenciesAsync();
    }

    /// <summary>
    /// Also serves the flop. It rebuilds one street's display from scratch, taking the node with no
    /// Parent as the street root, and leaves the display empty if no such node exists.
    /// </summary>
    private void HandleTurnOrRiverNodesChanged(ObservableCollection<ParentNodeDisplay> parentDisplayNodes,
        IEnumerable<NodeNavigationNode> streetNodes)
    {
        // Appending children through AddChildNodes must not reset the street's display.
        if (_isAddingChildren)
            return;

        parentDisplayNodes.Clear();
        var baseNode = streetNodes.FirstOrDefault(n => n.Parent == null);
        if (baseNode == null)
            return;
            
        // A new turn list clears the turn card, and any new list clears the river card.
        // SetSelectionState later recomputes all cards from _fullNodeId.
        var streetJustPlayed = NodeId.GetStreet(baseNode.NodeId);
        if (streetJustPlayed == Street.Turn)
            TurnCard = "";
            
        RiverCard = "";
        // A new street list means a new board path, so the committed line jumps to its root.
        _fullNodeId = baseNode.NodeId;
            
        // The root is wrapped as a child option so that SelectChildNodeInternal can treat it like
        // a clicked node.
        var childNode = baseNode.ToChildNodeDisplay(ShowTooltip);
        childNode.ParentNode = baseNode.ToParentNodeDisplay(GetSeatName(baseNode));

        // The remaining count is the number of betting streets left including this one: 3 from the
        // flop, 1 from the river.
        if (baseNode is { TotalPot: not null } and { PlayerStacks.Count: > 0 })
        {
            var remainingCards = streetJustPlayed switch
            {
                Street.Flop => 3,
                Street.Turn => 2,
                Street.River => 1,
                _ => 0
            };
        
            if (remainingCards > 0 && ShowGeometricBetSizes)
            {
                if (baseNode.PlayerPosition is not null)
                    childNode.ParentNode.GeometricBetSize = baseNode.TotalPot!.Value.CalculateGeometricBetSize(
                        baseNode.PlayerStacks![baseNode.PlayerPosition.Value],
                        remainingCards, 
                        GetBetAmount(baseNode));
            }
        }

        // As a non-preview selection it makes the root the current node and executes
        // NodeSelectedCommand.
        SelectChildNodeInternal(childNode, isPreview: false);
    }

    /// <summary>
    /// Runs when CurrentNodeId is set from outside. A matching displayed child option is selected
    /// as if clicked, which executes NodeSelectedCommand again. Otherwise a matching displayed
    /// parent is only marked active, which is how navigating back to an ancestor keeps the deeper
    /// line in _fullNodeId. An ID that matches neither changes nothing but the current ID.
    /// </summary>
    private void UpdateStateFromExternalSource(string nodeId)
    {
        _internalCurrentNodeId = nodeId;

        // Find and activate the corresponding parent node
        var street = NodeId.GetStreet(nodeId);
        var parentNodes = GetParentNodesForStreet(street);
        var correspondingChild = parentNodes.SelectMany(n => n.Children).FirstOrDefault(c => c.NodeId == nodeId);

        if (correspondingChild != null)
        {
            SelectChildNodeInternal(correspondingChild, isPreview: false);
        }
        else
        {
            // Try to find the parent node directly
            var parentDisplayNode = parentNodes.FirstOrDefault(n => n.NodeId == nodeId);
            if (parentDisplayNode != null)
            {
                GetAllParentDisplayNodesList().ForEach(n => n.IsActiveParentNode = false);
                parentDisplayNode.IsActiveParentNode = true;
                // SetSelectionState recomputes the active flag from _internalCurrentNodeId, which
                // is already nodeId, so the flags set just above stay consistent.
                SetSelectionState();
            }
        }
    }

    /// <summary>
    /// Writes live strategy frequencies onto the active parent's child displays. It needs an active
    /// parent and a range display that has both a strategy and combo weights.
    /// </summary>
    private void HandleActiveNodeStrategiesChanged()
    {
        if (ActiveParentNode is null || RangeDisplay is not { Strategy: not null, ComboRangeWeights: not null })
            return;

        var actions = RangeDisplay.Strategy;
        var frequencies = PokerCalculator.CalculateActionFrequencies(actions, RangeDisplay.ComboRangeWeights);
        Dictionary<string, float>? frequencyByChildNodeId = null;

        // Preflop frequencies are matched to the children by node ID rather than by position.
        if (ActiveParentNode.Street == Street.Preflop)
        {
            // Entries are paired up to the shorter of the actions and frequencies lists. A preflop
            // child with no entry keeps whatever frequency it already had.
            frequencyByChildNodeId = [];
            var frequencyCount = Math.Min(actions.Count, frequencies.Count);
            for (var index = 0; index < frequencyCount; index++)
                frequencyByChildNodeId[actions[index].NodeId] = frequencies[index];
        }

        // Postflop children take frequencies by index, so child i gets frequency i, and the loop
        // stops once the frequencies run out.
        for (var index = 0; index < ActiveParentNode.Children.Count; index++)
        {
            var child = ActiveParentNode.Children[index];
            float frequency;
            if (frequencyByChildNodeId is not null)
            {
                if (!frequencyByChildNodeId.TryGetValue(child.NodeId, out frequency))
                    continue;
            }
            else if (index < frequencies.Count)
            {
                frequency = frequencies[index];
            }
            else
            {
                break;
            }

            child.Frequency = frequency;
            // A frequency of 0.02 is only low, while 0.0005 is both low and never taken. The same
            // thresholds are used in ApplyFrequencyFlags.
            child.IsLowFrequency = frequency <= 0.03;
            child.IsLineNeverTaken = frequency <= 0.001;
        }
    }

    /// <summary>
    /// Loads frequencies for each displayed preflop parent that has children, one await at a time,
    /// skipping parents that are cached or already in flight. Callers do not await it.
    /// </summary>
    private async Task UpdatePreflopFrequenciesAsync()
    {
        var source = PreflopFrequencySource;
        if (source is null)
            return;

        // The version is captured before any await. A changed value after an await means the
        // preflop tree was replaced, so the pass stops without storing anything.
        var treeVersion = _preflopTreeVersion;
        // The IDs are copied up front because the display collection can change during the awaits.
        var parentNodeIds = PreflopParentDisplayNodes
            .Where(parent => parent.Children.Count > 0)
            .Select(parent => parent.NodeId)
            .ToList();

        foreach (var parentNodeId in parentNodeIds)
        {
            // A false result from Add means an overlapping run is already loading this parent.
            if (_preflopFrequenciesByParent.ContainsKey(parentNodeId) ||
                !_preflopFrequenciesInFlight.Add(parentNodeId))
                continue;

            // A failure while the tree is unchanged ends the pass and leaves that parent uncached,
            // so a later pass requests it again.
            try
            {
                var frequencies = await source(parentNodeId);
                if (treeVersion != _preflopTreeVersion)
                    return;

                SetPreflopActionFrequencies(parentNodeId, frequencies);
            }
            catch (Exception) when (treeVersion == _preflopTreeVersion)
            {
                return;
            }
            finally
            {
                // The in-flight mark is removed on every exit, including early returns and
                // exceptions, so the parent can be retried.
                _preflopFrequenciesInFlight.Remove(parentNodeId);
            }
        }
    }

    /// <summary>
    /// The frequencies are always cached, but they are applied only to an inactive parent.
    /// </summary>
    private void SetPreflopActionFrequencies(
        string parentNodeId,
        IReadOnlyDictionary<string, float> frequencyByChildNodeId)
    {
        _preflopFrequenciesByParent[parentNodeId] = frequencyByChildNodeId;
        var parent = PreflopParentDisplayNodes.FirstOrDefault(p => p.NodeId == parentNodeId);

        // The live strategy, when present, supersedes the aggregate frequencies.
        if (parent is not null && !parent.IsActiveParentNode)
            ApplyFrequencyFlags(parent, frequencyByChildNodeId);
    }

    /// <summary>
    /// Child displays are rebuilt whenever a parent is reselected, so cached frequencies are
    /// reapplied to every inactive preflop parent after each selection-state pass.
    /// </summary>
    private void ApplyCachedPreflopFrequencies()
    {
        foreach (var parent in PreflopParentDisplayNodes)
        {
            if (parent.Street != Street.Preflop || parent.IsActiveParentNode || parent.Children.Count == 0)
                continue;

            if (_preflopFrequenciesByParent.TryGetValue(parent.NodeId, out var frequencies))
                ApplyFrequencyFlags(parent, frequencies);
        }
    }

    /// <summary>
    /// Children missing from the map keep their current values.
    /// </summary>
    private static void ApplyFrequencyFlags(
        ParentNodeDisplay parent,
        IReadOnlyDictionary<string, float> frequencyByChildNodeId)
    {
        foreach (var child in parent.Children)
        {
            if (!frequencyByChildNodeId.TryGetValue(child.NodeId, out var frequency))
                continue;

            child.Frequency = frequency;
            child.IsLowFrequency = frequency <= 0.03;
            child.IsLineNeverTaken = frequency <= 0.001;
        }
    }

    #endregion

    #region Commands

    /// <summary>
    /// Changes no local state. It forwards the ID to NodeSelectedCommand only when that command
    /// accepts it, and the state update arrives back through CurrentNodeId.
    /// </summary>
    [RelayCommand]
    private void ActivateParentNode(ParentNodeDisplay parentNodeDisplay)
    {
        if (NodeSelectedCommand?.CanExecute(parentNodeDisplay.NodeId) == true)
            NodeSelectedCommand.Execute(parentNodeDisplay.NodeId);
    }

    /// <summary>
    /// Puts the parent display into its street collection, prunes unrelated branches unless
    /// previewing, and expands first-child levels for a newly added preflop parent. It does not set
    /// IsActiveParentNode; callers or SetSelectionState do that.
    /// </summary>
    private void ActivateParentNodeInternal(ParentNodeDisplay parentNodeDisplay, bool isPreview = false)
    {
        // An ancestor of the user's committed path is a pure navigation
        // landmark; never let pointer travel rewrite the committed path.
        if (!IsAncestorNodeOrSelf(parentNodeDisplay.NodeId, _fullNodeId) && !isPreview)
            _fullNodeId = parentNodeDisplay.NodeId;

        // When a display with the same ID is already shown, that existing instance stays and the
        // one passed in is not added.
        var nodeCollection = GetParentNodesForStreet(parentNodeDisplay.Street);

        if (nodeCollection.All(n => n.NodeId != parentNodeDisplay.NodeId))
        {
            if (parentNodeDisplay.Children.Count == 0)
            {
                // A node without children shows nothing; stray nodes from
                // earlier hovers must still be purged, or they linger as
                // orphaned, unlinked entries in the tree.
                RemoveDetachedBranch(parentNodeDisplay);
                return;
            }

            // Appended at the end of the collection, after any deeper displays that are still
            // shown.
            nodeCollection.Add(parentNodeDisplay);

            // A preview only adds, so previewing does not collapse the branches that are already
            // shown.
            if (!isPreview)
                RemoveDetachedBranch(parentNodeDisplay);

            // The expansion runs only when a preflop parent is first added, not when it is
            // reselected.
            if (parentNodeDisplay.Street == Street.Preflop)
                ShowWeakestChildren(parentNodeDisplay);
        }
        else if (!isPreview)
        {
            RemoveDetachedBranch(parentNodeDisplay);
        }

        // Only postflop parents are marked as updating while the range display refreshes.
        if (IsRangeDisplayUpdating && parentNodeDisplay.Street >= Street.Flop)
        {
            parentNodeDisplay.IsUpdating = true;
            _updatingNode = parentNodeDisplay;
        }
    }

    /// <summary>
    /// Returns a new list flattened in street order, so callers can change flags while iterating
    /// over it.
    /// </summary>
    private List<ParentNodeDisplay> GetAllParentDisplayNodesList()
    {
        return new[] { PreflopParentDisplayNodes, FlopParentDisplayNodes, TurnParentDisplayNodes, RiverParentDisplayNodes }
            .SelectMany(l => l)
            .ToList();
    }

    /// <summary>
    /// Across all four collections it keeps the node, its ancestors and its descendants and removes
    /// everything else. For example, keeping "r:0:a" keeps "r:0" and "r:0:a:b" but removes "r:0:c".
    /// </summary>
    private void RemoveDetachedBranch(ParentNodeDisplay parentNodeDisplay)
    {
        var nodeId = parentNodeDisplay.NodeId;

        foreach (var collection in new[] { PreflopParentDisplayNodes, FlopParentDisplayNodes, TurnParentDisplayNodes, RiverParentDisplayNodes })
        {
            // The matches are materialized first so the collection is not modified while it is
            // being enumerated.
            var nodesToRemove = collection
                .Where(n =>
                    n.NodeId != nodeId &&
                    !IsAncestorNode(n.NodeId, nodeId) &&
                    !IsAncestorNode(nodeId, n.NodeId))
                .ToList();

            foreach (var nodeToRemove in nodesToRemove)
                collection.Remove(nodeToRemove);
        }
    }

    /// <summary>
    /// Walks down the chain of first children, previewing each level so that deeper preflop levels
    /// appear without a click. The walk stops at a missing first child, a first child whose
    /// children are all leaves, a first child without a player position, or a level that is not
    /// displayed.
    /// </summary>
    private void ShowWeakestChildren(ParentNodeDisplay parentNodeDisplay)
    {
        var nodeCollection = GetParentNodesForStreet(parentNodeDisplay.Street);
        var baseNodes = GetBaseNodesForStreet(parentNodeDisplay.Street);
        var currentParent = parentNodeDisplay;

        while (true)
        {
            // Follow the first child, looked up among this street's base nodes.
            ChildNodeDisplay? weakestChild = currentParent.Children.FirstOrDefault();
            if (weakestChild is null)
                return;

            // First requires every displayed child to exist in the street's base nodes.
            var weakestBase = baseNodes.First(n => n.NodeId == weakestChild.NodeId);
            if (!weakestBase.Children.Any())
                return;

            // Check if any child has children
            if (!weakestBase.Children.Any(c => c.Children.Any()))
                return;

            if (weakestChild.PlayerPosition == null)
                return;

            // Recursively show the next level
            SelectChildNodeInternal(weakestChild, true);
            // Uses the instance that is now displayed, which may be an existing display rather
            // than the one just built.
            currentParent = nodeCollection.FirstOrDefault(n => n.NodeId == weakestChild.NodeId)!;
            if (currentParent == null)
                return;
        }
    }

    /// <summary>
    /// A locked node skips local selection entirely and is only forwarded to NodeSelectedCommand.
    /// Low-frequency nodes raise an alert and are still selected.
    /// </summary>
    [RelayCommand]
    private void SelectChildNode(ChildNodeDisplay childNode)
    {
        if (childNode.IsLocked)
        {
            NodeSelectedCommand?.Execute(childNode.NodeId);
            return;
        }

        var selectionAlert = GetSelectionAlert(childNode);
        if (selectionAlert is not null)
            SelectionAlertCommand?.Execute(selectionAlert);

        // Never-taken, end and dead nodes only raise the alert.
        if (childNode.IsLineNeverTaken || childNode.IsEndNode || childNode.IsDeadNode)
            return;

        SelectChildNodeInternal(childNode);
    }

    /// <summary>
    /// The first matching pattern wins. A never-taken frequency is always also low (0.001 ≤ 0.03),
    /// so such nodes report NeverTaken and not RarelyTaken.
    /// </summary>
    private static NodeNavigationSelectionAlert? GetSelectionAlert(ChildNodeDisplay childNode) => childNode switch
    {
        { IsDeadNode: true } => new(NodeNavigationSelectionAlertKind.NeverReached, childNode.NodeId),
        { IsEndNode: true } => new(NodeNavigationSelectionAlertKind.EndsHand, childNode.NodeId),
        { IsLineNeverTaken: true } => new(NodeNavigationSelectionAlertKind.NeverTaken, childNode.NodeId, childNode.Frequency),
        { IsLowFrequency: true } => new(NodeNavigationSelectionAlertKind.RarelyTaken, childNode.NodeId, childNode.Frequency),
        _ => null
    };

    /// <summary>
    /// Builds a fresh parent display from the base node that has the child's ID, with fresh child
    /// displays. Unless previewing, it makes that node current and notifies outward; it then
    /// activates the display and recomputes all flags. First requires the ID to exist in the
    /// street's base nodes.
    /// </summary>
    private void SelectChildNodeInternal(ChildNodeDisplay childNode, bool isPreview = false)
    {
        var nodeCollection = GetBaseNodesForStreet(childNode.Street);
        var selectedNode = nodeCollection.First(n => n.NodeId == childNode.NodeId);
        var selectedParentDisplay = selectedNode.ToParentNodeDisplay(GetSeatName(selectedNode));

        // Calculate the geometric bet size over the remaining streets
        var remainingCards = childNode.Street switch
        {
            Street.Flop => 3,
            Street.Turn => 2,
            Street.River => 1,
            _ => 0
        };
        
        if (remainingCards > 0 && ShowGeometricBetSizes && selectedNode is not null &&
            selectedNode.TotalPot is not null && selectedNode.PlayerStacks?.Count > 0 && selectedNode.PlayerPosition is not null)
        
        {
            selectedParentDisplay.GeometricBetSize = selectedNode.TotalPot.Value.CalculateGeometricBetSize(
                selectedNode.PlayerStacks[selectedNode.PlayerPosition.Value],
                remainingCards, 
                GetBetAmount(selectedNode));
        }

        // Update children to point to the parent display so they inherit parent's state
        var newChildDisplayNodes = selectedNode?.Children
            .Select(n => n.ToChildNodeDisplay(ShowTooltip))
            .ToList() ?? [];
        
        newChildDisplayNodes.ForEach(c => c.ParentNode = selectedParentDisplay);
        selectedParentDisplay.Children = [.. newChildDisplayNodes];
        
        // The current ID is set before the command runs, so if the handler echoes the same ID back
        // into CurrentNodeId, OnCurrentNodeIdChanged ignores it.
        if (!isPreview)
        {
            _internalCurrentNodeId = childNode.NodeId;
            
            // Notify external systems
            NodeSelectedCommand?.Execute(childNode.NodeId);
        }
        
        ActivateParentNodeInternal(selectedParentDisplay, isPreview);
        // Runs after activation so that displays added during activation also receive their flags.
        SetSelectionState();
    }

    /// <summary>
    /// Recomputes the flags of every displayed parent and child, then the board cards and
    /// frequencies, and finally raises SelectionStateChanged. It runs after each selection and
    /// whenever the review path, the lock root or the authoring inputs change.
    /// </summary>
    private void SetSelectionState()
    {
        var reviewPath = ReviewPathNodeId;
        var lockedRootId = LockedRootNodeId;
        // Only a non-empty selection changes presentation; an empty one is no selection.
        var teltetecDecisionNodeIds = IsTeltetecAuthoringActive
            ? TeltetecDecisionNodeIds.ToHashSet()
            : [];
        var teltetecHeroPosition = IsTeltetecAuthoringActive ? TeltetecHeroPosition : null;
        foreach (var parentNodeCollection in new[] { PreflopParentDisplayNodes, FlopParentDisplayNodes, TurnParentDisplayNodes, RiverParentDisplayNodes })
        foreach (var parentNode in parentNodeCollection)
        {
            // The active parent is the one whose ID matches the viewed node, which may be an
            // ancestor of the committed line.
            parentNode.IsActiveParentNode = parentNode.NodeId == _internalCurrentNodeId;
            parentNode.IsTeltetecDecisionPoint = teltetecDecisionNodeIds.Contains(parentNode.NodeId);
            // Only the hero may toggle, and only on nodes where the hero acts.
            parentNode.IsTeltetecDecisionToggleVisible = teltetecHeroPosition is { } heroPosition
                && parentNode.PlayerPosition is { } toggleableActor
                && toggleableActor == heroPosition;
            foreach (var childNode in parentNode.Children)
            {
                // With a line of "r:0:a:b", child "r:0:a" is selected and on the line, while child
                // "r:0:a:b" is on the line and the most recent selection but not selected.
                childNode.IsSelected = IsAncestorNode(_fullNodeId, childNode.NodeId);
                childNode.IsOnChosenLine = IsAncestorNodeOrSelf(childNode.NodeId, _fullNodeId);
                // A null or blank review path marks nothing.
                childNode.IsReviewPath = IsAncestorNodeOrSelf(childNode.NodeId, reviewPath);
                // With lock root "r:0:a", child "r:0:a:b" stays open, while "r:0:c" and the
                // ancestor "r:0" are both locked.
                childNode.IsLocked = lockedRootId != null && !IsAncestorNodeOrSelf(lockedRootId, childNode.NodeId);
                childNode.IsMostRecentSelection = childNode.NodeId == _fullNodeId;
                if (childNode.Street == Street.Preflop)
                {
                    // First requires every preflop child display to exist in PreflopNodes.
                    var baseNode = PreflopNodes.First(n => n.NodeId == childNode.NodeId);
                    // This is true when the child lies on no path to a postflop start, and also
                    // when the start list is empty. A preflop leaf that leads into a postflop
                    // start is therefore not dead.
                    var isEndValue = PostflopStartingNodeIds.All(id => !IsAncestorNodeOrSelf(childNode.NodeId, id));
                    childNode.IsDeadNode = !baseNode.Children.Any() && isEndValue && !childNode.IsEndNode;
                }
            }
        }

        // Update card buttons based on current path
        var currentCards = NodeId.GetBoardCards(_fullNodeId);
        // The first three board cards fill the flop, the fourth the turn and the fifth the river,
        // with an empty string where a card is absent.
        var flopCards = currentCards.Take(3).ToList();
        var turnCard = currentCards.Skip(3).Take(1).ToList();
        var riverCard = currentCards.Skip(4).Take(1).ToList();
        
        FlopCards = flopCards;
        TurnCard = turnCard.FirstOrDefault() ?? "";
        RiverCard = riverCard.FirstOrDefault() ?? "";

        // TurnChanceNodeId is computed from _fullNodeId, so its change is raised here by hand.
        OnPropertyChanged(nameof(TurnChanceNodeId));
        // Live frequencies for the active parent are applied first, then cached ones for inactive
        // parents, and finally a load is started for any that are missing.
        HandleActiveNodeStrategiesChanged();
        ApplyCachedPreflopFrequencies();
        UpdatePreflopFrequenciesAsync();
        SelectionStateChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>The actions along the current selection, or along the chosen line
    /// when <paramref name="throughChosenLine"/> is set.</summary>
    public IReadOnlyList<NodeLineAction> GetLineActions(
        bool throughChosenLine = false,
        bool collapseFolds = false)
        => NodeLineAction.FromTrail(
            GetAllParentDisplayNodesList(),
            throughChosenLine ? _fullNodeId : _internalCurrentNodeId,
            collapseFolds);

    /// <summary>
    /// True only when candidateAncestorId is a strict prefix of parentNodeId followed by ':'. For
    /// example, "r:0" is an ancestor of "r:0:a" but not of "r:01".
    /// </summary>
    private static bool IsAncestorNode(string parentNodeId, string candidateAncestorId)
    {
        if (candidateAncestorId.Length >= parentNodeId.Length)
            return false;
            
        if (!parentNodeId.StartsWith(candidateAncestorId))
            return false;

        // Ensure it's a proper ancestor (next char should be ':')
        return parentNodeId[candidateAncestorId.Length] == ':';
    }

    /// <summary>
    /// A null or blank fullNodeId yields false. Otherwise the result is true for equality or for a
    /// strict ancestor.
    /// </summary>
    internal static bool IsAncestorNodeOrSelf(string candidateNodeId, string? fullNodeId) =>
        !string.IsNullOrWhiteSpace(fullNodeId) && (candidateNodeId == fullNodeId || IsAncestorNode(fullNodeId, candidateNodeId));

    #endregion

    #region Helper Methods

    /// <summary>
    /// default(Street) maps to preflop, and any unlisted value throws.
    /// </summary>
    private ObservableCollection<ParentNodeDisplay> GetParentNodesForStreet(Street street) => street switch
    {
        default(Street) or Street.Preflop => PreflopParentDisplayNodes,
        Street.Flop => FlopParentDisplayNodes,
        Street.Turn => TurnParentDisplayNodes,
        Street.River => RiverParentDisplayNodes,
        _ => throw new ArgumentOutOfRangeException(nameof(street))
    };

    /// <summary>
    /// Returns a new List copy on every call, so callers may index into it or copy it.
    /// </summary>
    private List<NodeNavigationNode> GetBaseNodesForStreet(Street street) => street switch
    {
        default(Street) or Street.Preflop => [.. PreflopNodes],
        Street.Flop => [.. FlopNodes],
        Street.Turn => [.. TurnNodes],
        Street.River => [.. RiverNodes],
        _ => throw new ArgumentOutOfRangeException(nameof(street))
    };

    /// <summary>
    /// Accepts only postflop streets. Preflop throws, because replacing PreflopNodes resets the
    /// whole tree.
    /// </summary>
    private void SetNodesForStreet(Street street, IReadOnlyList<NodeNavigationNode> nodes)
    {
        switch (street)
        {
            case Street.Flop:
                FlopNodes = nodes;
                break;
            case Street.Turn:
                TurnNodes = nodes;
                break;
            case Street.River:
                RiverNodes = nodes;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(street));
        }
    }

    /// <summary>
    /// The chips added at this node relative to its parent. For example, 30 against a parent's 10
    /// gives 20, and a null or non-positive amount gives 0.
    /// </summary>
    private float GetBetAmount(NodeNavigationNode node) => node.ChipAmount is > 0 ? node.ChipAmount.Value - (node.Parent?.ChipAmount ?? 0) : 0;

    #endregion

    #region Property change handlers

    partial void OnPreflopNodesChanged(IReadOnlyList<NodeNavigationNode> value) => HandlePreflopNodesListChanged();

    partial void OnFlopNodesChanged(IReadOnlyList<NodeNavigationNode> value) => HandleTurnOrRiverNodesChanged(FlopParentDisplayNodes, value);

    partial void OnTurnNodesChanged(IReadOnlyList<NodeNavigationNode> value) => HandleTurnOrRiverNodesChanged(TurnParentDisplayNodes, value);

    partial void OnRiverNodesChanged(IReadOnlyList<NodeNavigationNode> value) => HandleTurnOrRiverNodesChanged(RiverParentDisplayNodes, value);

    partial void OnCurrentNodeIdChanged(string value)
    {
        // Ignores echoes of selections that were made locally.
        if (value == _internalCurrentNodeId)
            return;

        _internalCurrentNodeId = value;
        UpdateStateFromExternalSource(value);
    }

    partial void OnReviewPathNodeIdChanged(string? value) => SetSelectionState();

    partial void OnLockedRootNodeIdChanged(string? value) => SetSelectionState();

    partial void OnIsTeltetecAuthoringActiveChanged(bool value) => SetSelectionState();

    partial void OnTeltetecDecisionNodeIdsChanged(IReadOnlyList<string> value) => SetSelectionState();

    partial void OnTeltetecHeroPositionChanged(AbsolutePosition? value) => SetSelectionState();

    partial void OnRangeDisplayChanged(PlayerRangeDisplayModel value) => HandleActiveNodeStrategiesChanged();

    partial void OnIsRangeDisplayUpdatingChanged(bool value)
    {
        // Cleanup happens only when updating turns off and a node is still marked as updating.
        if (value || _updatingNode is null)
            return;

        _updatingNode.IsUpdating = false;
        _updatingNode = null;
    }

    /// <summary>
    /// The pot and stack handlers both recompute from the two current values, so either change
    /// keeps the SPR in step.
    /// </summary>
    partial void OnFlopPotSizeChanged(float? value) => FlopSpr = CalculateSpr(FlopPotSize ?? 0, FlopStackSize ?? 0);

    partial void OnFlopStackSizeChanged(double? value) => FlopSpr = CalculateSpr(FlopPotSize ?? 0, FlopStackSize ?? 0);

    partial void OnTurnPotSizeChanged(float? value) => TurnSpr = CalculateSpr(TurnPotSize ?? 0, TurnStackSize ?? 0);

    partial void OnTurnStackSizeChanged(double? value) => TurnSpr = CalculateSpr(TurnPotSize ?? 0, TurnStackSize ?? 0);

    partial void OnRiverPotSizeChanged(float? value) => RiverSpr = CalculateSpr(RiverPotSize ?? 0, RiverStackSize ?? 0);

    partial void OnRiverStackSizeChanged(double? value) => RiverSpr = CalculateSpr(RiverPotSize ?? 0, RiverStackSize ?? 0);

    #endregion

    #region Card commands

    [RelayCommand]
    private void FlopClicked()
    {
        // With no board cards on the line, the argument is null.
        NodeSelectedCommand?.Execute(FlopChanceNodeId);
    }
    
    [RelayCommand]
    private void TurnClicked()
    {
        NodeSelectedCommand?.Execute(TurnChanceNodeId);
    }
    
    [RelayCommand]
    private void RiverClicked()
    {
        // Computes the chance node before the fifth card the same way ChanceNodeIdBefore does, and
        // expects five board cards on the committed line.
        var cards = NodeId.GetBoardCards(_fullNodeId);
        var targetNodeId = _fullNodeId[..(_fullNodeId.IndexOf(cards[4], StringComparison.Ordinal) - 1)];
        NodeSelectedCommand?.Execute(targetNodeId);
    }

    #endregion
}

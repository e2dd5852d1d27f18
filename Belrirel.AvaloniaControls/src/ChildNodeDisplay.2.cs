using System.Diagnostics;
using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.Core.Shared;
using Poker.Enums;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// This is used to display a child node in the UI
/// </summary>
[DebuggerDisplay("{" + nameof(PlayerPosition) + "} {" + nameof(Street) + "} {" + 
                nameof(ActionType) + "} {" + nameof(ChipAmount) + "}")]
public partial class ChildNodeDisplay : ObservableObject
{
    [ObservableProperty] private bool _isSelected;
    [ObservableProperty] private bool _isMostRecentSelection;
    [ObservableProperty] private bool _isDeadNode;
    [ObservableProperty] private bool _isReviewPath;
    [ObservableProperty] private bool _isOnChosenLine;
    [ObservableProperty] private bool _isLocked;
    
    /// <summary>
    /// These values feed the tooltip, so a change also raises change notifications for TooltipText
    /// and TooltipOrNull.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(TooltipText))]
    [NotifyPropertyChangedFor(nameof(TooltipOrNull))] 
    private bool _isLowFrequency;
    
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(TooltipText))]
    [NotifyPropertyChangedFor(nameof(TooltipOrNull))] 
    private bool _isLineNeverTaken;
    
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(TooltipText))]
    [NotifyPropertyChangedFor(nameof(TooltipOrNull))] 
    private float _frequency;

    /// <summary>
    /// The id of the node (index within the child nodes in the range solution node)
    /// </summary>
    public required string NodeId { get; init; }
    
    /// <summary>
    /// The string representation of this child node. Should never be null
    /// </summary>
    public string Text => ToString() ;

    /// <summary>
    /// The ID of the parent node of this child node
    /// </summary>
    public required string ParentNodeId { get; init; }
    
    /// <summary>
    /// If known, the parent node of this child node. This may be null, for example, for the root node
    /// </summary>
    public ParentNodeDisplay ParentNode { get; set; }

    /// <summary>
    /// The street of this node from Preflop -> Turn
    /// </summary>
    public required Street Street { get; init; }
    
    /// <summary>
    /// How to display the bet size. As a multiplier of the BB, or a percent of the pot
    /// </summary>
    public required BetSizeDisplayMode BetSizeDisplayMode { get; init; }
    
    /// <summary>
    /// Either null, or a known player position (UTG -> BB). The acting player for this node
    /// </summary>
    public required AbsolutePosition? PlayerPosition { get; init; }
    
    /// <summary>
    /// Either null, or a known action type (Fold -> AllIn)
    /// </summary>
    public required ActionType? ActionType { get; init; }
    
    /// <summary>
    /// Either null, or a known amount
    /// </summary>
    public required float? ChipAmount { get; init; }
    
    /// <summary>
    /// Either null, or a known amount of the BB
    /// </summary>
    public required float? BbInChips { get; init; }
    
    /// <summary>
    /// Either null, or a percentage of the pot, eg. 0.33, or 1.0
    /// </summary>
    public required float? PercentOfPot { get; init; }
    
    /// <summary>
    /// Whether this node ends the hand
    /// </summary>
    public bool IsEndNode { get; set; }

    public bool IsAllIn { get; init; }
    
    /// <summary>
    /// Whether this node ends the hand via a fold
    /// </summary>
    public bool IsEndNodeFold => IsEndNode && ActionType == Poker.Enums.ActionType.Fold;
    
    /// <summary>
    /// True if it's possible to show the tooltip, false otherwise
    /// </summary>
    public bool ShowTooltip { get; init; }
    
    /// <summary>
    /// If true, this child node should show the tooltips
    /// </summary>
    private bool _showTooltip => 
        Street != Street.Preflop ||
        IsDeadNode ||
        IsEndNode;

    /// <summary>
    /// The frequency text
    /// </summary>
    public string TooltipText
    {
        get
        {
            if (!ShowTooltip)
            {
                return null;
            }

            // A never-taken line overrides the frequency, end and dead wording.
            if (IsLineNeverTaken)
            {
                return "This action is never taken";
            }

            var frequencyText = GetFrequencyText();
            
            // End-of-hand text takes precedence when a node is both an end node and a dead node.
            if (IsEndNode)
            {
                return AppendEndNodeText(frequencyText);
            }
        
            if (IsDeadNode)
            {
                return AppendDeadNodeText(frequencyText);
            }

            return $"{frequencyText}.";
        }
    }

    private string GetFrequencyText()
    {
        if (IsLowFrequency)
        {
            // Three decimals keep small shares visible: 0.00042 shows as "0.042 %", where P0 would
            // round it to zero.
            return $"This action is taken only {Frequency:P3} of the time";
        }
        
        // A zero frequency gives empty text, so the end and dead branches switch to a standalone
        // sentence.
        return Frequency > 0 ? $"This action is taken {Frequency:P0} of the time" : "";
    }

    private string AppendEndNodeText(string baseText)
    {
        if (string.IsNullOrEmpty(baseText))
        {
            return "This action ends the hand";
        }
        
        return $"{baseText} and ends the hand";
    }

    private string AppendDeadNodeText(string baseText)
    {
        if (string.IsNullOrEmpty(baseText))
        {
            return "There are no solutions calculated past this node for this action. Please " +
                "contact support for special requests.";
        }
        
        return $"{baseText}. There are no solutions calculated past this node for this action. Please " +
               "contact support for special requests.";
    }

    /// <summary>
    /// Only nodes past preflop, dead nodes or end nodes get a tooltip, and TooltipText also needs
    /// ShowTooltip. Anything else binds to null.
    /// </summary>
    public object TooltipOrNull => !_showTooltip ? null : TooltipText;

    public override string ToString()
    {
        // A null ActionType compares false here, so it falls through to the bet-size text. Actions
        // ordered up to Check show only their name.
        if (ActionType <= Poker.Enums.ActionType.Check)
        {
            return $"{ActionType}";
        }

        // Lifted float division gives null when ChipAmount or BbInChips is null. For example, 25
        // chips with a 10-chip BB gives 2.5.
        var result = BetSizeDisplayMode == BetSizeDisplayMode.Bbs
            ? ChipAmount / BbInChips
            : null;
        
        // The pot share is used whenever no BB multiple was computed, so 0.33 shows as "33 %"
        // (spacing depends on culture).
        return result != null 
            ? $"{ActionType} {result:0.##}" 
            : $"{ActionType} {PercentOfPot:P0}";
    }
}

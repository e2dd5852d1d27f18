namespace Belrirel.AvaloniaControls;

/// <summary>Why selecting a node in node navigation raises an alert.</summary>
public enum NodeNavigationSelectionAlertKind
{
    /// <summary>No solution has been calculated past this node.</summary>
    NeverReached,

    /// <summary>The action ends the hand.</summary>
    EndsHand,

    /// <summary>The solver never takes the action.</summary>
    NeverTaken,

    /// <summary>The solver rarely takes the action.</summary>
    RarelyTaken
}

namespace Belrirel.AvaloniaControls;

/// <summary>
/// Describes an alert from node navigation about a user action, such as selecting a node or toggling hand lock status.
/// </summary>
public sealed record NodeNavigationSelectionAlert(NodeNavigationSelectionAlertKind Kind, string NodeId, float? Frequency = null);

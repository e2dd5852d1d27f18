/*
 * View-model for one parent node. Generated observable properties carry its active state, player
 * name, toggle flags, node id, geometric bet size, updating flag and children, each raising
 * PropertyChanged.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Belrirel.AvaloniaControls;

public partial class ParentNodeDisplay : ObservableObject
{
    [ObservableProperty]
    private bool _isActiveParentNode;

    [ObservableProperty]
    private string? _playerName;

    [ObservableProperty]
    private bool _isTeltetecDecisionToggleVisible;

    [ObservableProperty]
    private bool _isTeltetecDecisionPoint;

    [ObservableProperty]
    private string? _nodeId;

    [ObservableProperty]
    private bool _isGeometricBetSizeVisible;

    [ObservableProperty]
    private double? _geometricBetSize;

    [ObservableProperty]
    private bool _isUpdating;

    /// <summary>
    /// Starts empty. Replacing the collection raises PropertyChanged, while adding items raises
    /// only the collection's own change events.
    /// </summary>
    [ObservableProperty]
    private ObservableCollection<ChildNodeDisplay> _children = [];
}

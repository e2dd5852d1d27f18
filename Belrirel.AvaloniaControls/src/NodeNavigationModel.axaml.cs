/*
 * Holds the state a node navigation view binds to: the preflop and flop parent node collections,
 * per-street board data such as flop cards, turn card, pot sizes and Spr values, and commands for
 * choosing children, activating parents and clicking streets. The plain auto-properties raise no
 * PropertyChanged, so a bound view does not see their later changes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Belrirel.AvaloniaControls;

public partial class NodeNavigationModel : ObservableObject
{
    public IRelayCommand<ChildNodeDisplay> SelectChildNodeCommand { get; }

    public IRelayCommand<ParentNodeDisplay> ActivateParentNodeCommand { get; }

    /// <summary>
    /// Unlike the other commands, this one is settable and nullable, so it can be assigned later or
    /// left absent.
    /// </summary>
    public ICommand? ToggleTeltetecDecisionNodeCommand { get; set; }

    /// <summary>
    /// The collection is get-only and created once, so views keep the same instance and track its
    /// contents through collection notifications.
    /// </summary>
    public ObservableCollection<ParentNodeDisplay> PreflopParentDisplayNodes { get; } = new();

    public bool IsPreflopHidden { get; set; }
    public bool IsFlopCustomSolveStart { get; set; }
    public ICollection<string> FlopCards { get; set; }
    public float? FlopPotSize { get; set; }

    public IRelayCommand FlopClickedCommand { get; }

    public double FlopSpr { get; set; }

    public ObservableCollection<ParentNodeDisplay> FlopParentDisplayNodes { get; } = new();

    public bool IsTurnCustomSolveStart { get; set; }
    public string? TurnCard { get; set; }
    public float? TurnPotSize { get; set; }

    public IRelayCommand TurnClickedCommand { get; }

    public double TurnSpr { get; set; }
}

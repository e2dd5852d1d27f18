/*
 * Holds one flop board card: its fixed slot and label, a selection flag and its own rank range.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.Core.Drills;
using Belrirel.AvaloniaControls;

namespace Belrirel.Ui.Features.Drills.CustomDrills;


public partial class FlopBoardCard : ObservableObject
{
    public required FlopCardSlot Slot { get; init; }
    public required string Label { get; init; }

    /// <summary>
    /// Generates an observable IsSelected property for binding.
    /// </summary>
    [ObservableProperty]
    private bool _isSelected;
    
    public RankRangeModel Ranks { get; } = new RankRangeModel();
    
}

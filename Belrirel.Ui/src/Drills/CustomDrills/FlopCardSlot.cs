namespace Belrirel.Ui.Features.Drills.CustomDrills;

/// <summary>
/// The three flop cards the flop filter sets a rank range for, highest first.
/// </summary>
public enum FlopCardSlot
{
    Top,
    Mid,
    Low
}

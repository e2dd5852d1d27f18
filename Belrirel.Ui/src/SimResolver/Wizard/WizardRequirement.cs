/*
 * Enumerates seven wizard requirements: positions, pot, stack, two ranges, board and sizes.
 */
namespace Belrirel.Ui.Features.SimResolver.Wizard;

public enum WizardRequirement
{
    Positions,
    Pot,
    Stack,
    FirstRange,
    SecondRange,
    Board,
    Sizes
}

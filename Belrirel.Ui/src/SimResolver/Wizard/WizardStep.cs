/*
 * Lists the four wizard steps in order: players, board, sizing, review.
 */
namespace Belrirel.Ui.Features.SimResolver.Wizard;

public enum WizardStep
{
    Players,
    Board,
    Sizing,
    Review
}

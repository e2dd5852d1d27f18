/*
 * Outcome of PromptAsync: the user accepted, rejected or canceled.
 */
namespace Belrirel.Ui.Shared.Dialogs;

public enum PromptResult
{
    Accepted,
    Rejected,
    Canceled
}

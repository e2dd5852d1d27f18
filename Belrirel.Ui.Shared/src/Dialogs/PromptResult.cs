/*
 * Outcome that PromptAsync returns for a yes/no question.
 */
namespace Belrirel.Ui.Shared.Dialogs;

public enum PromptResult
{
    Accepted,
    Rejected,
    Canceled
}

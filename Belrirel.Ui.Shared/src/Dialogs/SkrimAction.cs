/*
 * Value of IRequestMediator.SkrimAction: none, close or cancel.
 */
namespace Belrirel.Ui.Shared.Dialogs;

public enum SkrimAction
{
    None,
    Close,
    Cancel
}

/*
 * Normal is the default priority for AlertAsync and PromptAsync.
 */
namespace Belrirel.Ui.Shared.Dialogs;

public enum RequestPriority
{
    Normal,
    Critical
}

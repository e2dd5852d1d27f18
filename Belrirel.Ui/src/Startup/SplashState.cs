/*
 * Enumerates four splash states, including a fatal state and an automatic-update prompt.
 */
namespace Belrirel.Ui.Features.Startup;

public enum SplashState
{
    Loading,
    Complete,
    Fatal,
    AskingForAutomaticUpdate
}

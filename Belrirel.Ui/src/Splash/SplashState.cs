/*
 * Lists the splash screen's states, including a fatal failure and a prompt about automatic
 * updates.
 */
namespace Belrirel.Ui.Features.Splash;
public enum SplashState
{
    Loading,
    Complete,
    Fatal,
    AskingForAutomaticUpdate
}

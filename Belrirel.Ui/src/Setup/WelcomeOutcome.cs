namespace Belrirel.Ui.Features.Setup;

/// <summary>
/// What the person chose on the welcome step.
/// </summary>
public enum WelcomeOutcome
{
    Browse,
    Login
}

namespace Belrirel.Ui.Features.Teltetec;

/// <summary>
/// The step the quiz home page shows; the route state carries it.
/// </summary>
public enum TeltetecHomePageSteps
{
    Home,
    Review
}

/// <summary>
/// How a quiz game starts: a new quiz, resuming one in progress, or replaying a finished quiz
/// whole or one hand of it.
/// </summary>
public enum TeltetecPlayMode
{
    New,
    Resume,
    FullReplay,
    SingleHandReplay
}

namespace Belrirel.Ui.Shared.Teltetec;

/// <summary>
/// Progress of a Teltetec quiz.
/// </summary>
public enum TeltetecQuizStatus
{
    NotStarted,
    Incomplete,
    Completed
}

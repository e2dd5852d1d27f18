/*
 * Progress of a Teltetec quiz: not started, incomplete or completed.
 */
namespace Belrirel.Ui.Shared.Teltetec;

public enum TeltetecQuizStatus
{
    NotStarted,
    Incomplete,
    Completed
}

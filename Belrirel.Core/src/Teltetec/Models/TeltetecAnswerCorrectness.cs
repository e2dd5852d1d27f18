/*
 * Grades for an answer, with IncorrectMix as its own incorrect case.
 */
namespace Belrirel.Core.Teltetec.Models;

public enum TeltetecAnswerCorrectness
{
    Correct,
    Incorrect,
    IncorrectMix,
}

/*
 * Incorrect and IncorrectMix swap numbers compared with AnswerCorrectness, so convert between them
 * by name.
 */
namespace Belrirel.Core.Models.Teltetec;

public enum TeltetecAnswerCorrectness
{
    Correct = 0,
    Incorrect = 1,
    IncorrectMix = 2
}

/*
 * Teltetec status values and three answer-correctness values.
 */
namespace Belrirel.Api.Contracts.Teltetec.Models;

public enum TeltetecStatus
{
    Draft,
    Scheduled,
    Published,
    Live,
}

public enum TeltetecAnswerCorrectness
{
    Correct,
    Incorrect,
    IncorrectMix,
}

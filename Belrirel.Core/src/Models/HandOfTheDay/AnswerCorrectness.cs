namespace Belrirel.Core.Models.HandOfTheDay;

/// <summary>
/// The numbers differ from TeltetecAnswerCorrectness, where Incorrect is 1, so map between them by
/// name.
/// </summary>
public enum AnswerCorrectness
{
    Correct = 0,
    IncorrectMix = 1,
    Incorrect = 2,
}

/*
 * An immutable positional record that compares a chosen action with the correct one and adds a
 * score and explanation.
 */
namespace Belrirel.Core.Models.Teltetec;

public record TeltetecAnswerEvaluation(string ChosenAction, string CorrectAction, double Score, string Explanation);

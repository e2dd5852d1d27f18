/*
 * Records a judged answer: the chosen and correct action, a score, an explanation and concept
 * links keyed by string.
 */
namespace Belrirel.Core.Teltetec.Models;

public record TeltetecAnswerEvaluation(
    string ChosenAction,
    string CorrectAction,
    double Score,
    string Explanation,
    Dictionary<string, string> ConceptUrls);

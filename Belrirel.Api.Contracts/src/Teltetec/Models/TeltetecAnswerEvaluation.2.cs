/*
 * Compares the chosen and correct actions, with a score, an explanation and named concept URLs.
 */
namespace Belrirel.Api.Contracts.Teltetec.Models;

public record TeltetecAnswerEvaluation(
    string ChosenAction,
    string CorrectAction,
    double Score,
    string Explanation,
    Dictionary<string, string> ConceptUrls);

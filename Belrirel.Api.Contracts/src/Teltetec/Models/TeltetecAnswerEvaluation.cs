namespace Belrirel.Api.Contracts.Teltetec.Models;

/// <summary>
/// Evaluation of a user's answer to a Teltetec decision scenario.
/// </summary>
public record TeltetecAnswerEvaluation(
    string ChosenAction,
    string CorrectAction,
    double Score,
    string Explanation,
    Dictionary<string, string> ConceptUrls
);

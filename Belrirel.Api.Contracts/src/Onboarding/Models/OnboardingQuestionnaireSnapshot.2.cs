using System;

namespace Belrirel.Api.Contracts.Onboarding.Models;

/// <summary>
/// Wire shape for the GET endpoint. Nullable header/progress fields allow the client to render
/// a "no in-progress row" branch (header/ids null) and the not-found-answer branch
/// (page question nullable) without a separate sentinel.
/// </summary>
public class OnboardingQuestionnaireSnapshot
{
    /// <summary>
    /// Init-only setters still bind during deserialization; after that the snapshot cannot be
    /// changed.
    /// </summary>
    public Guid? QuestionnaireId { get; init; }
    public Guid? QuestionSetId { get; init; }
    public Guid? CorrelationId { get; init; }
    /// <summary>
    /// Not nullable, so even the no-in-progress branch carries a state; AnsweredCount and
    /// TotalCount read 0 there unless set.
    /// </summary>
    public OnboardingCompletionState CompletionState { get; init; }
    public Guid? CurrentQuestionId { get; init; }
    public int AnsweredCount { get; init; }
    public int TotalCount { get; init; }
    public OnboardingQuestionSnapshot? CurrentQuestion { get; init; }
    // Optional metadata for the questionnaire as a whole. Null when the personalized set
    // is empty (tenant rules produced no questions) or the requested ID couldn't be resolved.
    public OnboardingBisQuestionMetadata? QuestionnaireMetadata { get; init; }
}

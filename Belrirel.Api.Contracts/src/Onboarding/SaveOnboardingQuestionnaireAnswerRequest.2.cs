using System;

namespace Belrirel.Api.Contracts.Onboarding;

/// <summary>
/// Request body for POST /onboarding/questionnaire/answer.
/// </summary>
public class SaveOnboardingQuestionnaireAnswerRequest
{
    /// <summary>
    /// An omitted questionId binds as Guid.Empty; only AnswerId can arrive as null.
    /// </summary>
    public Guid QuestionId { get; set; }
    public Guid? AnswerId { get; set; }
}

/*
 * Onboarding questionnaire bodies: start has no fields, a saved answer carries a slide number, a
 * stable key and a raw JsonElement of any shape, and submit requires a self level.
 */
using Belrirel.Api.Contracts.Onboarding.Models;

namespace Belrirel.Api.Contracts.Onboarding;

public class StartOnboardingQuestionnaireRequest
{
}

public class SaveOnboardingQuestionnaireAnswerRequest
{
    public required int SlideNumber { get; init; }

    public required string StableKey { get; init; }

    public required System.Text.Json.JsonElement Value { get; init; }
}

public class SubmitOnboardingQuestionnaireRequest
{
    public required OnboardingQuestionnaireSelfLevel SelfLevel { get; init; }

    public OnboardingQuestionnaireRecommendedDrill? RecommendedDrill { get; init; }
}

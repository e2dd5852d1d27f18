namespace Belrirel.Api.Contracts.Onboarding;

/// <summary>
/// Request body for POST /onboarding/questionnaire/submit.
/// </summary>
public class SubmitOnboardingQuestionnaireRequest
{
}

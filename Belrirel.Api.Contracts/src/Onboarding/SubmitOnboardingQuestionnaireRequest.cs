using Belrirel.Api.Contracts.Common;

namespace Belrirel.Api.Contracts.Onboarding;

/// <summary>
/// Represents a request to submit and complete the onboarding questionnaire flow.
/// </summary>
public sealed class SubmitOnboardingQuestionnaireRequest : RequestBase;

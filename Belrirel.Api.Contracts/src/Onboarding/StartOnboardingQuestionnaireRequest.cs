using Belrirel.Api.Contracts.Common;

namespace Belrirel.Api.Contracts.Onboarding;

/// <summary>
/// Represents a request to start or resume the onboarding questionnaire flow.
/// </summary>
public sealed class StartOnboardingQuestionnaireRequest : RequestBase;

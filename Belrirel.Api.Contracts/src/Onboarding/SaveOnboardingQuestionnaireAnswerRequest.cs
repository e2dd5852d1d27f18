using System;
using System.ComponentModel.DataAnnotations;
using Belrirel.Api.Contracts.Common;
using Belrirel.Api.Contracts.Onboarding.Models;

namespace Belrirel.Api.Contracts.Onboarding;

/// <summary>
/// Represents a request to save an onboarding questionnaire answer for a specific unit question.
/// </summary>
public sealed record SaveOnboardingQuestionnaireAnswerRequest(
    [property: Required]
    Guid UnitQuestionId,
    [property: Required]
    OnboardingQuestionnareAnswerDto Answer
)
    : RequestBase;

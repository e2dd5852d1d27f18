/*
 * Submits an onboarding questionnaire for a Required location id.
 */
using System.ComponentModel.DataAnnotations;

namespace Belrirel.Api.Contracts.Onboarding;

public class SubmitOnboardingQuestionnaireRequest
{
    [Required]
    public string LocationId { get; set; } = default!;
}

/*
 * Saves one onboarding answer for a Required location and question; the answer defaults to an
 * empty string and opting out to false.
 */
using System.ComponentModel.DataAnnotations;

namespace Belrirel.Api.Contracts.Onboarding;

public class SaveOnboardingQuestionnaireAnswerRequest
{
    [Required]
    public string LocationId { get; set; } = default!;

    [Required]
    public string QuestionId { get; set; } = default!;

    public string AnswerValue { get; set; } = string.Empty;

    public bool OptedOut { get; set; } = false;
}

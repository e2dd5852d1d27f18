using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Belrirel.Api.Contracts.Common;

namespace Belrirel.Api.Contracts.Onboarding.Models;

/// <summary>
/// Represents the full onboarding questionnaire state returned to clients.
/// </summary>
public sealed class OnboardingQuestionnaireSnapshot : ResponseBase
{
    /// <summary>
    /// TotalActiveQuestions is a ushort, so counts above 65535 cannot be represented in this
    /// summary.
    /// </summary>
    public sealed class DeveloperQuestionnaireSync
    {
        /// <summary>
        /// Timestamp of when the developer questionnaire sync was last completed.
        /// </summary>
        public DateTimeOffset LastCompletedAtUtc { get; init; }

        /// <summary>
        /// The total number of active questions during the last completed sync.
        /// </summary>
        public ushort TotalActiveQuestions { get; init; }

        /// <summary>
        /// Whether the last completed sync reported invalid configuration diagnostics.
        /// </summary>
        public bool HadInvalidConfiguration { get; init; }
    }

    /// <summary>
    /// Type of the questionnaire associated with this onboarding flow.
    /// </summary>
    [Required]
    public OnboardingQuestionnaireTypeDto DeveloperQuestionnaireType { get; init; } =
        OnboardingQuestionnaireTypeDto.None;

    /// <summary>
    /// Whether the onboarding flow is locked due to missing developer questionnaire configuration and the user has not yet complete onboarding before.
    /// </summary>
    [Required]
    public bool IsDeveloperQuestionnaireMisconfigured { get; init; }

    /// <summary>
    /// The most recent successful developer questionnaire sync, if one has ever completed.
    /// </summary>
    public DeveloperQuestionnaireSync? DeveloperQuestionnaireLastSync { get; init; }

    /// <summary>
    /// Optional deprecated questionnare types (unit ids) that may still be returned by the user's
    /// progress snapshot even though they are missing from the developer questionnaire registry.
    /// Clients should hide these when the Developer questionnaire is selected.
    /// </summary>
    public IReadOnlyList<Guid>? DeveloperDeprecatedQuestionnareIds { get; init; }

    /// <summary>
    /// These are separate flags, and this type does not enforce that IsComplete implies HasStarted.
    /// </summary>
    public bool HasStarted { get; init; }

    public bool IsComplete { get; init; }

    /// <summary>
    /// Nullable; DateTimeOffset values compare by instant, so timestamps sent with different
    /// offsets still order correctly.
    /// </summary>
    public DateTimeOffset? StartedAtUtc { get; init; }

    public DateTimeOffset? CompletedAtUtc { get; init; }

    /// <summary>
    /// Non-nullable Guid, so an unset value serializes as Guid.Empty rather than being omitted.
    /// </summary>
    public Guid WorkshopId { get; init; }

    /// <summary>
    /// When true, free survey is still running and should be presented to the user. 
    /// If false, subsequent questions are in place.
    /// </summary>
    public bool ShowFreeSurvey { get; init; }

    /// <summary>
    /// Defaults to an empty list so clients can iterate it without a null check.
    /// </summary>
    [Required]
    public List<OnboardingQuestionProgressDto> FreeSurveyCompletions { get; init; } = [];

    /// <summary>
    /// Holds a full OnboardingQuestionProgressDto rather than a bare id, and may be null.
    /// </summary>
    public OnboardingQuestionProgressDto? NextFreeQuestionId { get; init; }

    public OnboardingQuestionProgressDto? LastAnsweredQuestionId { get; init; }

    /// <summary>
    /// Nullable int, so null is a distinct state from zero progress.
    /// </summary>
    public int? BreakpointsRetiredProgress { get; init; }

    public bool RetiredOrHighlyReducedRunningDrill { get; init; }

    public bool HasHighlyReducedBreakpoints { get; init; }

    /// <summary>
    /// Three states: null must be handled separately from false.
    /// </summary>
    public bool? CanConvertToDrill { get; init; }

    /// <summary>
    /// Defaults to an empty list, so it is never null when the payload omits it.
    /// </summary>
    [Required]
    public List<OnboardingQuestionProgressDto> QuestionCompletions { get; init; } = [];
}

/*
 * Onboarding questionnaire requests. A session is started with a source tag, which defaults to
 * "mobile". Each answer is then saved against that session and question, and the session is
 * finally submitted by id. The snapshot response inherits the snapshot model and adds nothing.
 */
namespace Belrirel.Api.Contracts.Onboarding;

public class OnboardingQuestionnaireSnapshotResponse : Models.OnboardingQuestionnaireSnapshot
{
}

public class StartOnboardingQuestionnaireRequest
{
    public string Source { get; set; } = "mobile";
}

public class SaveOnboardingQuestionnaireAnswerRequest
{
    public Guid QuestionId { get; set; }
    public Guid SessionId { get; set; }
    public string QuestionCode { get; set; } = null!;
    public Core.Onboarding.OnboardingAnswerType AnswerType { get; set; }
    public string? TextValue { get; set; }
    public decimal? NumberValue { get; set; }
    /// <summary>
    /// The three value fields are all nullable, so a single request can carry text, a number or a
    /// set of option ids alongside AnswerType.
    /// </summary>
    public List<Guid>? OptionIds { get; set; }
}

public class SubmitOnboardingQuestionnaireRequest
{
    public Guid SessionId { get; set; }
}

public class SubmitOnboardingQuestionnaireResponse
{
    public string Version { get; set; } = null!;
    public bool Success { get; set; }
    public string Message { get; set; } = null!;
}

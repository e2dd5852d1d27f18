namespace Belrirel.Api.Contracts.Onboarding;

/// <summary>
/// Request body for POST /onboarding/questionnaire/start.
/// SelfDeclaredLevel drives the vocab branch (NewToPoker vs. Advanced); skip the request when the user explicitly declines to self-report.
/// SelfDeclaredLevel is UNAUTHENTICATED display-vocab — useful for pre-auth onboarding flows. The response EFC field is the AUTHENTICATED trusted path; the flow filter relies on it for consistency.
/// </summary>
public class StartOnboardingQuestionnaireRequest
{
    /// <summary>
    /// Kept as a string, not an enum, so any value binds; null when omitted.
    /// </summary>
    public string? SelfDeclaredLevel { get; set; }
}

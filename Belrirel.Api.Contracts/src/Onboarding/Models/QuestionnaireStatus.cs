/*
 * Questionnaire progress and selection modes, numbered from zero by declaration order.
 */
namespace Belrirel.Api.Contracts.Onboarding.Models;

public enum QuestionnaireStatus
{
    NotStarted,
    InProgress,
    Completed,
}

public enum QuestionnaireSelectionMode
{
    SingleSelect,
    Multiple
}

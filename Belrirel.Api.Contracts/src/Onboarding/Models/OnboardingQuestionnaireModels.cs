/*
 * Records describing an onboarding questionnaire, its questions and options, and a snapshot of
 * progress through it, with answers linked to questions and options by Id.
 */
using System;
using System.Collections.Generic;

namespace Belrirel.Api.Contracts.Onboarding.Models;

public record OnboardingQuestionnaire(Guid Id, int Version, List<QuestionnaireQuestion> Questions);

/// <summary>
/// The nullable fields let a snapshot omit a current question, start time or completion time.
/// </summary>
public record OnboardingQuestionnaireSnapshot(
    OnboardingQuestionnaire Questionnaire,
    QuestionnaireStatus Status,
    Guid? CurrentQuestionId,
    List<QuestionnaireAnswer> Answers,
    DateTimeOffset? StartedOn,
    DateTimeOffset? CompletedOn);

/// <summary>
/// The list allows more than one selected option per question.
/// </summary>
public record QuestionnaireAnswer(Guid QuestionId, List<Guid> SelectedOptionIds);

public record QuestionnaireQuestion(
    Guid Id,
    string Prompt,
    QuestionnaireSelectionMode SelectionMode,
    IReadOnlyList<QuestionnaireQuestionOption> Options);

public record QuestionnaireQuestionOption(Guid Id, string Value, string Label);

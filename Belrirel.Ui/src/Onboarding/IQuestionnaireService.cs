/*
 * Contract for the onboarding questionnaire. Every call returns an updated snapshot or an
 * ApiError, and CurrentSnapshot exposes the snapshot the service holds, which may be null. A flow
 * reads the status, starts a questionnaire by id and version, and saves the options selected for
 * each question. It then submits the full answer list.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Belrirel.Api.Contracts.Onboarding.Models;
using Belrirel.Results;

namespace Belrirel.Ui.Features.Onboarding;

public interface IQuestionnaireService
{
	OnboardingQuestionnaireSnapshot? CurrentSnapshot { get; }

	Task<Result<OnboardingQuestionnaireSnapshot, ApiError>> GetStatusAsync(CancellationToken token = default);

	Task<Result<OnboardingQuestionnaireSnapshot, ApiError>> StartQuestionnaireAsync(
		Guid questionnaireId,
		int version,
		CancellationToken token = default);

	Task<Result<OnboardingQuestionnaireSnapshot, ApiError>> SaveAnswerAsync(
		Guid questionId,
		IReadOnlyList<Guid> selectedOptionIds,
		CancellationToken cancellationToken = default);

	Task<Result<OnboardingQuestionnaireSnapshot, ApiError>> SubmitAsync(
		IReadOnlyList<QuestionnaireAnswer> answers,
		CancellationToken cancellationToken = default);
}
